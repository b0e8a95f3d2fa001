#if UNITY_5_4_OR_NEWER
using PRIVIVEX;
using PRIVIVEX.Utils;
using UnityEngine;


namespace PRIVIVEX.SimTool.Simulation {
	public class UniverseSoundController : MonoBehaviour {
        public AudioSequencer sequencer;

        public AudioClip EARTH_SPIN;
        public AudioClip MOON_ORBIT;
        public AudioClip EARTH_ORBIT;

		public void PlayEarthSpin() {
            sequencer.PlaySequence(EARTH_SPIN);
        }


        public void PlayMoonOrbit() {
            sequencer.PlaySequence(MOON_ORBIT);
        }

        public void PlayEarthOrbit() {
            sequencer.PlaySequence(EARTH_ORBIT);
        }

        public void StopAll() {
            sequencer.StopSequence();
        }
		
	}
	
}
#endif
