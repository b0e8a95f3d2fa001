#if UNITY_5_4_OR_NEWER
using UnityEngine;

using PRIVIVEX;

namespace PRIVIVEX.SimTool.Simulation {
    public class EarthLines : MonoBehaviour {
    
		public float radius = 5.0f;
		public float latitude = 51.5072f;
		public float longitude = 0.1275f;

		// Use this for initialization
		void Start () {
			latitude = (float)Settings.Location.GetGeoLocation().Latitude;
            longitude = (float)Settings.Location.GetGeoLocation().Longitude;
            SetPosition(latitude, longitude);
			
		}
    
		// Update is called once per frame
		void Update () {
        
		}
    
		void SetPosition(float targetLatitude, float targetLongitude) {
			//force radians and re-center coords
			targetLatitude = (float)(targetLatitude * System.Math.PI / 180.0);
			targetLongitude = (float)(targetLongitude * System.Math.PI / 180.0);

			targetLatitude = (float)((System.Math.PI / 2.0) - targetLatitude);
			
			//calc the cartesian coords
			float x = radius * Mathf.Sin(targetLatitude) * Mathf.Cos(targetLongitude);
			float y = radius * Mathf.Sin(targetLatitude) * Mathf.Sin(targetLongitude);
			float z = radius * Mathf.Cos(targetLatitude);
			

			Vector3 targetPos = new Vector3(x, z, y);

            DebugLine.DrawLine(
				transform.position,
				targetPos,
				Color.red,
				Mathf.Infinity,
				2.0f
			);
			
		}
			
	}
}
#endif
