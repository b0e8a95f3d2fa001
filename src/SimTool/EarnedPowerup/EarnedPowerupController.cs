/*
 * Runs the scene where a powerup is awarded. Start resolves the powerup from the current mission
 * or a debug override, unlocks it and refreshes the character. It then saves preferences through
 * the API and plays the animation named after the powerup once the save calls back. Animation clip
 * events from CharacterStateMachine arrive as strings and either start the matching intro sound or
 * switch on equipment on the character. GoToRunner returns to the runner through the scene loader
 * unless a debug flag keeps this scene.
 */
#region Imports

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using PRIVIVEX.Character;
using PRIVIVEX.Utils;
using PRIVIVEX.Api;

#endregion


namespace PRIVIVEX.SimTool.EarnedPowerup
{
	public class EarnedPowerupController : MonoBehaviour
	{
#region Debug Settings
		[System.Serializable]
		public class DebugSettings 
		{
			public bool globalOff;
			public POWERUP powerup;
			public bool stayInScene;

			public DebugSettings() {}
			/// <summary>
			/// When debug is off, the forced powerup and the stay-in-scene flag are cleared, so
			/// Start uses the mission's powerup.
			/// </summary>
			public void Sanitize()
			{
				if (Globals.DEBUG_OFF || globalOff)
				{
					powerup = POWERUP.NONE;
					stayInScene = false;
				}
			}
		}
#endregion

		public DebugSettings debugSettings;

		public SpaceKid spaceKid;
		public AudioClip flashlightIntroSound;
		public AudioClip bootsIntroSound;
		public AudioClip jetpackIntroSound;
		public AudioClip shieldIntroSound;
		public AudioClip goproIntroSound;
		
		public SimpleApiWindow JiApi;

		POWERUP targetPowerup;
		AudioSequencer audioSequencer;

		void Start()
		{
			debugSettings.Sanitize();
			// NONE means no override, so the powerup comes from the current mission.
			targetPowerup = debugSettings.powerup == POWERUP.NONE ? Mission.getAssociatedPowerup(Globals.currentMission) : debugSettings.powerup;
			Analytics.CustomEvent("POWERUP_SCENE_START");
			// POWERUP_EARNED is logged only for mission awards, not for debug-forced ones.
			if (debugSettings.powerup == POWERUP.NONE)
			{
				Analytics.CustomEvent("POWERUP_EARNED", new Dictionary<string, object>()
				{
					{"powerup", targetPowerup.ToString()}
				});
			}
			Settings.Powerups.UnlockPowerup(targetPowerup);
			spaceKid.RefreshEarnedPowerups();


			// The animation waits for this callback, so it starts only after the save call
			// answers.
			JiApi.SaveAllPreferences(OnPreferencesSaved);
		}

		void OnPreferencesSaved(SimpleJSON.JSONNode data)
		{
		    // The animator state is named after the enum value; for example, JETPACK plays the
		    // state "JETPACK".
		    spaceKid.modelAnimator.Play(targetPowerup.ToString());
		}


		void Update()
		{
		    // Do nothing
		}

		void OnEnable()
		{
			// The static event is unsubscribed in OnDisable, so a disabled or destroyed controller
			// no longer receives clip events.
			CharacterStateMachine.OnClipAnyString += HandleClipEventSimpleString;
		}

		void OnDisable()
		{
			CharacterStateMachine.OnClipAnyString -= HandleClipEventSimpleString;
		}

		public void HandleClipEventSimpleString(string dataString)
		{
			// Always passes SPACEKID, so the type check in the private overload never filters on
			// this path.
			HandleClipEventSimpleString(CharacterType.SPACEKID, dataString);
		}

		void HandleClipEventSimpleString(CharacterType characterType, string dataString)
		{
			if (characterType != CharacterType.SPACEKID) return;
			switch(dataString)
			{
				case "StartTalking":
					// The AudioSequencer must be on this same GameObject. A powerup with no
					// matching case leaves targetSound null, and null is passed to the sequencer.
					audioSequencer = GetComponent<AudioSequencer>();
					AudioClip targetSound = null;
					switch (targetPowerup)
					{
						case POWERUP.FLASHLIGHT:
							targetSound = flashlightIntroSound;
						break;
						case POWERUP.SHOES:
							targetSound = bootsIntroSound;
						break;
						case POWERUP.JETPACK:
							targetSound = jetpackIntroSound;
						break;
						case POWERUP.SHIELD:
							targetSound = shieldIntroSound;
						break;
						case POWERUP.GOPRO:
							targetSound = goproIntroSound;
						break;
					}
					audioSequencer.PlaySequence(targetSound);
				break;
				
				
				case "doEnableShield":
					spaceKid.ToggleShield(true);
				break;

				case "doEnableJetpack":
					spaceKid.ToggleJetpack(true);
				break;

				case "doEnableFlashlight":
					spaceKid.ToggleFlashlight(true);
				break;
			}
		}

		public void GoToRunner()
		{
			// The IDLE trigger is always set; with stayInScene on, it is the only effect.
			spaceKid.modelAnimator.SetTrigger("IDLE");
			if (!debugSettings.stayInScene)
			{
				Globals.currentScene = CALENDARSCENE.RUNNER;
				SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
			}
		}

	}
}
