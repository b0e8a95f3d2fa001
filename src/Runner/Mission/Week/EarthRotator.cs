/*
 * Spins its object about its local Z axis at speed degrees per second.
 */
using UnityEngine;

namespace PRIVIVEX.Runner.Mission.Week {
	public class EarthRotator : MonoBehaviour {

		public float speed;
		
		void Update () {
			transform.Rotate (new Vector3 (0, 0, speed * Time.deltaTime));
		}
	}
}
