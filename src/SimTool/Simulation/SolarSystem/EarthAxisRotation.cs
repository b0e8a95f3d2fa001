#if UNITY_5_4_OR_NEWER
using UnityEngine;

using PRIVIVEX;

namespace PRIVIVEX.SimTool.Simulation.SolarSystem {
    public class EarthAxisRotation : MonoBehaviour {
    
		// Use this for initialization
		void Start () {
        
		}
    
		// Update is called once per frame
		void Update () {
        
		}
	}
}
#endif
