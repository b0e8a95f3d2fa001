/*
 * Makes a circular object draggable around its own screen center. startRotation records the offset
 * between the pointer's angle and the current rotation, and while the button is held Update turns
 * the wheel so that offset stays fixed. A release with no more than half a degree of pointer
 * travel counts as a tap and fires onTap. onRotateState is raised on every assignment of the
 * rotating flag.
 */
using UnityEngine;
using UnityEngine.Events;
using PRIVIVEX.Events;

namespace PRIVIVEX.SimTool.CalendarTool.Year {
	public class YearWheel : MonoBehaviour {
		public UnityEventBool onRotateState;
		public UnityEvent onTap;
		[HideInInspector]
		public Camera targetCamera;
		private float baseAngle;
		private float startTouchAngle;
		private bool _isRotating;
		private Vector3 screenPosition;
		private Vector3 eulerAngles;
		private bool mightBeTap;
		private CircleCollider2D circleCollider;

		void Awake() {
			circleCollider = GetComponent<CircleCollider2D>();
		}

		public bool isHovered() {
			Vector3 p = targetCamera.ScreenToWorldPoint(Input.mousePosition);
			return circleCollider.OverlapPoint(p);
		}

		private bool isRotating {
			get {
				return _isRotating;
			}
			set {
				_isRotating = value;
				onRotateState.Invoke(_isRotating);
			}
		}

		void Update() {
			if (isRotating) {
				updateScreenPosition();
				if (Input.GetMouseButtonUp(0)) { // ended rotation
					isRotating = false;
					if (mightBeTap && onTap != null) {
						onTap.Invoke();
					}
				}
				else if (Input.GetMouseButton(0)) { // keep rotating
					float _angle = getMouseAngle();
					rotationAngle = _angle - baseAngle;

					// DeltaAngle keeps a jitter across 0 degrees small (359.9 to 0.1 is 0.2).
					if (mightBeTap && Mathf.Abs(Mathf.DeltaAngle(startTouchAngle, _angle)) > 0.5f) {
						mightBeTap = false;
					}
				}
			}
		}

		/// <summary>
		/// Example: with the wheel at 30 degrees and the pointer at 100, baseAngle is 70; moving
		/// the pointer to 130 sets the wheel to 60.
		/// </summary>
		public void startRotation() {
			updateScreenPosition();
			eulerAngles = transform.localEulerAngles;
			startTouchAngle = getMouseAngle();
			baseAngle = startTouchAngle - eulerAngles.z;
			isRotating = true;
			mightBeTap = true;
		}

		public float rotationAngle {
			get {
				return transform.localEulerAngles.z;
			}
			set {
				eulerAngles.z = value;
				transform.localEulerAngles = eulerAngles;
			}
		}

		private void updateScreenPosition() {
			screenPosition = targetCamera.WorldToScreenPoint(transform.position);
		}

		/// <summary>
		/// Angle of the pointer around the wheel's screen center, shifted from Atan2's -180..180
		/// range into 0..360.
		/// </summary>
		private float getMouseAngle() {
			Vector3 dif = Input.mousePosition - screenPosition;
			float a = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
			if (a < 0) {
				a += 360;
			}
			return a;
		}
	}
}
