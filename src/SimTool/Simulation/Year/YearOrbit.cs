/*
 * Turns mouse or touch drags over a box collider into an orbit angle. While the button is held,
 * each frame whose ray hits the collider reports the angle through onOrbitUpdate; a sound starts
 * on press and all sounds stop on release.
 */
namespace PRIVIVEX.SimTool.Simulation.Year {
	
	
	using PRIVIVEX.Events;
	using UnityEngine;
	using UnityEngine.Events;
	

	public class YearOrbit : MonoBehaviour {

		public UnityEventFloat onOrbitUpdate;
		public Camera touchCamera;
		public UniverseSoundController soundController;


		RaycastHit hitInfo;
		BoxCollider orbitCollider;

		void Awake() {

			orbitCollider = GetComponent<BoxCollider>();
		}

		public float GetAngle(Vector3 targetPoint) {
			var delta = targetPoint - orbitCollider.transform.position;
			// Vector3.Angle gives 0 to 180. Points on the local +x side are mirrored, so a point
			// straight out along local +x reads 270.
			var angle = Vector3.Angle(delta, orbitCollider.transform.forward);
			if (orbitCollider.transform.InverseTransformPoint(targetPoint).x > 0)
				angle = (360 - angle) % 360;
			return angle;
		}
		
		void Update() {

			if (Input.GetMouseButtonUp(0)) {
				soundController.StopAll();
			}

			if ( Input.GetMouseButton(0) ) {

				Ray ray = touchCamera.ScreenPointToRay(Input.mousePosition);
				if ( orbitCollider.Raycast(ray,out hitInfo,Mathf.Infinity) ) {

					if ( Input.GetMouseButtonDown(0) ) {
						soundController.PlayEarthOrbit();
					}

					if ( onOrbitUpdate != null ) {
						onOrbitUpdate.Invoke(GetAngle(hitInfo.point));
					}
				}
			}
		}
	}
}
