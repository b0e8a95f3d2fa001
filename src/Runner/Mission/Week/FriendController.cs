using UnityEngine;
using PRIVIVEX.Character;
using PRIVIVEX.Utils;

// Script to manage the friend kid: his appearance, his speech, and his animations.
namespace PRIVIVEX.Runner.Mission.Week {
	/// <summary>
	/// The friend kid in the week mission.
	/// </summary>
	public class FriendController : MonoBehaviour {

		public AudioClip shabbosAudio;
		public AudioSequencer audioSequencer;
		public FriendKid friendSpaceKidController;
		private StyleController myStyleController;

		// Give the friend a random appearance.
		public void updateStyle (SpaceKid realAvatar) {
			myStyleController = GetComponent<StyleController> ();

			StyleIndexes myStyle = myStyleController.GetRandomStyleIndexes ();

			Debug.Log (myStyle.skin);

			myStyleController.ApplyStyle (myStyle);
		}

		public void startTalking () {
			friendSpaceKidController.modelAnimator.SetTrigger ("TALK");
			audioSequencer.PlaySequence (shabbosAudio);
		}
	}
}
