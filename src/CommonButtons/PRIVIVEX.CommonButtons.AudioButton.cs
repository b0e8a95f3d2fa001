/*
 * Plays a sound each time the Button on the same GameObject is clicked: Start hooks playSound to
 * onClick, and playSound sends the assigned clip through this object's AudioSource with
 * PlayOneShot, doing nothing when no clip is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using PRIVIVEX.Settings_Helper;
using PRIVIVEX.Utils;

namespace PRIVIVEX.CommonButtons
{
	public class AudioButton : MonoBehaviour 
	{

		public AudioClip sound;
		private AudioSource _audioSource;
		AudioSource audioSource
		{
			get{
				if (_audioSource == null) {
					_audioSource = GetComponent<AudioSource>();
				}
				return _audioSource;
			}
		}
		private Button _button;
		Button button
		{
			get{
				if (_button == null) {
					_button = GetComponent<Button>();
				}
				return _button;
			}
		}

		void Start()
		{
			button.onClick.AddListener(playSound);	
		}

		void playSound()
		{
			if(sound != null)
			{
				audioSource.PlayOneShot (sound);
			}
		}
	}
}
