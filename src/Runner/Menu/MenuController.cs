/*
 * Drives the runner's powerup board. Each of the four powerup buttons is shown as locked,
 * unlocked-active or unlocked-inactive from Settings and Globals, and picking a button toggles
 * that powerup. The quest button's texture and hint audio come from whichever powerup is paired
 * with the current mission. Opening plays the animator's Open state, while closing plays Close and
 * deactivates the screen two seconds later through a delayed tween that a later Show cancels.
 * Choosing the quest stores the run position, switches Globals to the quiz simulation and loads
 * the loader scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using PRIVIVEX;
using PRIVIVEX.Events;
using Analytics = UnityEngine.Analytics.Analytics;

namespace PRIVIVEX.Runner.Menu {
	public class MenuController : MonoBehaviour {

		public Animator screenAnimator;

		public GameController gameController;

		public GameObject menuUI;

		public MenuButton powerupFlashlightButton;
		public MenuButton powerupJetpackButton;
		public MenuButton powerupShoesButton;
		public MenuButton powerupShieldButton;

		/// <summary>
		/// Per-mission quest art: the texture shown depends on whether the mission's paired powerup
		/// is locked, and audioLocked is the hint clip, used only while that powerup is locked.
		/// </summary>
		[System.Serializable]
		public class StateMedia {
			public Texture2D textureLocked;
			public Texture2D textureUnlocked;
			public AudioClip audioLocked;
		}

		public StateMedia dayMedia;
		public StateMedia weekMedia;
		public StateMedia monthMedia;
		public StateMedia yearMedia;

		public MeshRenderer questButtonRenderer;
		public UnityEngine.UI.Image toggleButtonImage;

		private bool isActive;
		private bool inTransition;

		private bool hasHinted;

		/// <summary>
		/// Pending delayed HideAll from Hide; Show and Hide kill it first so only the latest
		/// request applies.
		/// </summary>
		private DG.Tweening.Tween tween;

		void Start () {
			HideAll ();

			updateButtonStates ();
		}

		private void updateButtonStates () {
			// Locked takes precedence over the activation flag; only an unlocked powerup reads
			// Globals.runnerActivatedPowerups to choose active or inactive.
			powerupFlashlightButton.state = Settings.Powerups.IsLocked (POWERUP.FLASHLIGHT) ? MenuButton.STATE.LOCKED : Globals.runnerActivatedPowerups[POWERUP.FLASHLIGHT] ? MenuButton.STATE.UNLOCKED_ACTIVE : MenuButton.STATE.UNLOCKED_INACTIVE;
			powerupJetpackButton.state = Settings.Powerups.IsLocked (POWERUP.JETPACK) ? MenuButton.STATE.LOCKED : Globals.runnerActivatedPowerups[POWERUP.JETPACK] ? MenuButton.STATE.UNLOCKED_ACTIVE : MenuButton.STATE.UNLOCKED_INACTIVE;
			powerupShoesButton.state = Settings.Powerups.IsLocked (POWERUP.SHOES) ? MenuButton.STATE.LOCKED : Globals.runnerActivatedPowerups[POWERUP.SHOES] ? MenuButton.STATE.UNLOCKED_ACTIVE : MenuButton.STATE.UNLOCKED_INACTIVE;
			powerupShieldButton.state = Settings.Powerups.IsLocked (POWERUP.SHIELD) ? MenuButton.STATE.LOCKED : Globals.runnerActivatedPowerups[POWERUP.SHIELD] ? MenuButton.STATE.UNLOCKED_ACTIVE : MenuButton.STATE.UNLOCKED_INACTIVE;

			// Each mission is paired with one powerup: day with flashlight, week with shoes, month
			// with jetpack, year with shield. Writing sharedMaterial changes the material for
			// every renderer that shares it.
			switch (Globals.currentMission) {
				case MISSION.DAY:
					questButtonRenderer.sharedMaterial.mainTexture = powerupFlashlightButton.state == MenuButton.STATE.LOCKED ? dayMedia.textureLocked : dayMedia.textureUnlocked;
					break;
				case MISSION.WEEK:
					questButtonRenderer.sharedMaterial.mainTexture = powerupShoesButton.state == MenuButton.STATE.LOCKED ? weekMedia.textureLocked : weekMedia.textureUnlocked;
					break;
				case MISSION.MONTH:
					questButtonRenderer.sharedMaterial.mainTexture = powerupJetpackButton.state == MenuButton.STATE.LOCKED ? monthMedia.textureLocked : monthMedia.textureUnlocked;
					break;
				case MISSION.YEAR:
					questButtonRenderer.sharedMaterial.mainTexture = powerupShieldButton.state == MenuButton.STATE.LOCKED ? yearMedia.textureLocked : yearMedia.textureUnlocked;
					break;
			}
		}


		public bool active {
			get { return isActive; }
			set {
				// While inTransition is set, assignments are dropped and isActive keeps its old
				// value.
				if (inTransition)
					return;
				
				isActive = value;
				if (isActive) {
					Show ();
				} else {
					Hide ();
				}
			}
		}

		public void Hint () {
			AudioClip audio = null;
			switch (Globals.currentMission) {
				case MISSION.DAY:
					audio = powerupFlashlightButton.state == MenuButton.STATE.LOCKED ? dayMedia.audioLocked : null;
					break;
				case MISSION.WEEK:
					audio = powerupShoesButton.state == MenuButton.STATE.LOCKED ? weekMedia.audioLocked : null;
					break;
				case MISSION.MONTH:
					audio = powerupJetpackButton.state == MenuButton.STATE.LOCKED ? monthMedia.audioLocked : null;
					break;
				case MISSION.YEAR:
					audio = powerupShieldButton.state == MenuButton.STATE.LOCKED ? yearMedia.audioLocked : null;
					break;
			}

			Debug.Log (powerupFlashlightButton.state == MenuButton.STATE.LOCKED);
			Debug.Log (audio);

			// The hint runs at most once per controller and only when the mission's powerup is
			// locked, since audio stays null otherwise.
			if (hasHinted || audio == null)
				return;

			hasHinted = true;

			Vector2 originalScale = toggleButtonImage.rectTransform.sizeDelta;
			// Fifteen yoyo loops of 0.5 s is an odd count, so the button ends at 1.5 times its
			// size; the completion tween brings it back to originalScale over one second.
			toggleButtonImage.rectTransform.DOSizeDelta (originalScale * 1.5f, 0.5f).SetEase (DG.Tweening.Ease.Linear).SetLoops (15, DG.Tweening.LoopType.Yoyo).OnComplete( delegate {
				toggleButtonImage.rectTransform.DOSizeDelta (originalScale, 1f);
			});

			gameController.soundController.Play (SoundController.QUESTION.HINT, audio);
		}

		public void Show () {
			if (tween != null) {
				tween.Kill ();
				tween = null;
			}

			// States are refreshed on every open so the board reflects unlocks made since Start.
			updateButtonStates ();

			screenAnimator.gameObject.SetActive (true);
			screenAnimator.Play ("Open");

			// Play board open sound
			gameController.soundController.Play (SoundController.FX.POWERUP_BOARD_OPEN);
		}
		public void Hide () {
			if (tween != null) {
				tween.Kill ();
				tween = null;
			}

			// The two-second delay lets the Close animation play before HideAll deactivates the
			// animator's object, while menuUI goes away at once.
			tween = DG.Tweening.DOVirtual.DelayedCall (2f, HideAll);

			menuUI.SetActive (false);
			screenAnimator.Play ("Close");
		}
		public void ShowScreen () {
			// Show does not turn menuUI on; this is the only method here that does.
			menuUI.SetActive (true);
		}
		public void HideAll () {
			menuUI.SetActive (false);

			screenAnimator.gameObject.SetActive (false);
		}

		public void PowerupSelected (string powerupName) {

			POWERUP powerupType = Powerup.fromString (powerupName);
			// The enum's default value is treated as an unrecognised name, so it cannot be
			// selected here.
			if (powerupType == default (POWERUP)) {
				Debug.Log ("Unknown powerup type " + powerupName);
				return;
			} 

			MenuButton btn = null;
			switch (powerupType) {
				case POWERUP.FLASHLIGHT:
					btn = powerupFlashlightButton;
					break;
				case POWERUP.JETPACK:
					btn = powerupJetpackButton;
					break;
				case POWERUP.SHOES:
					btn = powerupShoesButton;
					break;
				case POWERUP.SHIELD:
					btn = powerupShieldButton;
					break;
				default:
					break;
			}

			if (btn.state == MenuButton.STATE.LOCKED) {
				Debug.Log ("POWERUP IS LOCKED!");
				string eventMessage = "RUNNER_POWERUP_ATTEMPTED_LOCKED";
				Dictionary<string, object> eventDetails = new Dictionary<string, object> {
					{ "mission", Globals.currentMission.ToString() },
					{ "powerup", powerupType.ToString() }
				};
				Analytics.CustomEvent(eventMessage, eventDetails);
			} else {

				// Toggles the flag: an active button becomes false and an unlocked inactive one
				// becomes true. Only activations are sent to analytics.
				Globals.runnerActivatedPowerups[powerupType] = btn.state != MenuButton.STATE.UNLOCKED_ACTIVE;
				if (Globals.runnerActivatedPowerups[powerupType] == true) {
					string eventMessage = "RUNNER_POWERUP_ACTIVATED";
					Dictionary<string, object> eventDetails = new Dictionary<string, object> {
						{ "mission", Globals.currentMission.ToString() },
						{ "powerup", powerupType.ToString() }
					};
					Analytics.CustomEvent(eventMessage, eventDetails);
				}
				// Refreshes the buttons from the new flag, then lets the game controller apply the
				// change for this powerup.
				updateButtonStates ();

				gameController.updatePowerup (powerupType);

				// Play board button toggle sound
				gameController.soundController.Play (SoundController.FX.POWERUP_BOARD_BUTTON);
			}
		}

		public void QuestSelected () {
			string eventMessage = "RUNNER_QUEST_CHOSEN";

			Dictionary<string, object> eventDetails = new Dictionary<string, object> {
				{ "mission", Globals.currentMission.ToString() },
				{ "runLength", gameController.world.currentAnimationPerc}
			};
			Analytics.CustomEvent(eventMessage, eventDetails);

			// The world's current animation percentage is both reported as runLength and saved as
			// the runner start time before the loader scene loads.
			Globals.runnerStartTime = gameController.world.currentAnimationPerc;

			Globals.currentSimulationMode = SIMULATIONMODE.QUIZ_RUNNER;
			Globals.currentSimToolMode = SIMTOOLMODE.SIMULATIONS;
			Globals.currentScene = CALENDARSCENE.SIMTOOL;

			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}
	}
}
