/*
 * Fires onTouchStart when a left-button press lands on this object's own collider. The ray comes
 * from the override camera, or from the main camera when no override is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PRIVIVEX
{
	namespace Interactions
	{
		public class Button3D : MonoBehaviour {
			public Camera cameraOverride;

			public UnityEvent onTouchStart;

			private Collider _collider;
			private Collider thisCollider{
				get{
					if(_collider == null){
						_collider = GetComponent<Collider>();
					}
					return _collider;
				}
			}
			
			void Awake() {
				
			}
			void Update () {	
				Camera workingCamera = (cameraOverride == null) ? Camera.main : cameraOverride;
				if(Input.GetMouseButtonDown(0)){		
					Ray ray = workingCamera.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					// Collider.Raycast tests only this collider, so other colliders in front of it
					// do not block the press.
					if(thisCollider.Raycast(ray, out hit, Mathf.Infinity)){
						if(onTouchStart != null){
							onTouchStart.Invoke();
						}	
					}
				}
			}
		}
	}
}
