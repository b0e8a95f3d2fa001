/*
 * Spins an object about its forward axis when the user presses on a target collider and drags
 * horizontally. touchStartX holds the last viewport x, with -1 meaning no drag. Each frame, the
 * change since then times scrollSpeed is applied and reported through onAxisChange. START needs a
 * hit only at the press; CONSTANT ends the drag once the pointer leaves the collider.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System;

namespace PRIVIVEX.SimTool.Simulation.Day {
	public class DayAxis : MonoBehaviour {
		public enum RaycastRequireOptions {
			START,
			CONSTANT
		}
		public RaycastRequireOptions raycastRequire;
		private RaycastHit hitInfo;
		public SphereCollider targetCollider;
		public float scrollSpeed;
		public Camera touchCamera;
		public bool ignoreTouch;
		float touchStartX = -1;
		public UniverseSoundController soundController;
		[Serializable]
		public class UnityEventAxis : UnityEvent<float,float> {}
		[HideInInspector]
		public UnityEventAxis onAxisChange;

		void Start() {
		}

		bool isRaycastHit() {
			Ray ray = touchCamera.ScreenPointToRay(Input.mousePosition);
			return targetCollider.Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		/// <summary>
		/// Stops any running tween on this transform when the object is disabled.
		/// </summary>
		void OnDisable() {
			transform.DOKill();
		}

		void Update() {
			if (ignoreTouch) {
				touchStartX = -1;
				return;
			}
			if (Input.GetMouseButtonDown(0)) {
				if (isRaycastHit()) {
					transform.DOKill();
					touchStartX = touchCamera.ScreenToViewportPoint(Input.mousePosition).x;
					soundController.PlayEarthSpin();
				} else {
					touchStartX = -1;
				}
			}

			if (Input.GetMouseButton(0) && touchStartX != -1) {
				bool raycastHit = isRaycastHit();
				if (raycastRequire == RaycastRequireOptions.CONSTANT && !raycastHit) {
					touchStartX = -1;
					return;
				}
				float currentTouchX = touchCamera.ScreenToViewportPoint(Input.mousePosition).x;
				float amountTouchX = currentTouchX - touchStartX;
				touchStartX = currentTouchX;
				// Example: a scrollSpeed of 300 and a 0.1 viewport-width move in one frame rotate
				// the object by 30 degrees.
				transform.Rotate(Vector3.forward * scrollSpeed * amountTouchX);
				if (onAxisChange != null) {
					onAxisChange.Invoke(currentTouchX, amountTouchX);
				}
			} else if (Input.GetMouseButtonUp(0)) {
				touchStartX = -1;
				soundController.StopAll();
			}
		}
	}
}
