/*
 * Plays short sound effects through the AudioSource on the same object, fetched lazily on first
 * use. PlayOneShot lets a new effect overlap one still playing.
 */
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation {
	public class AudioEffectsController : MonoBehaviour {
		public enum EffectName {
			MISSION
		}
		public AudioClip changeMission;

		private AudioSource _audioSource;

		private AudioSource audioSource {
			get {
				if (_audioSource == null) {
					_audioSource = GetComponent<AudioSource>();
				}
				return _audioSource;
			}
		}

		public void playEffect(EffectName name) {
			switch (name) {
			case EffectName.MISSION: {
					audioSource.PlayOneShot(changeMission);
					break;
				}
			}
		}

	}
}
