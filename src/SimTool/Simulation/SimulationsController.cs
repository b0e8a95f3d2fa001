#if UNITY_5_4_OR_NEWER
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using PRIVIVEX;
using PRIVIVEX.SimTool.Simulation.Day;
using PRIVIVEX.SimTool.Simulation.Week;
using PRIVIVEX.SimTool.Simulation.Month;
using PRIVIVEX.SimTool.Simulation.Year;
using PRIVIVEX.SimTool.MenuOverlay;
using PRIVIVEX.SimTool.Simulation.Quiz;
using PRIVIVEX.Utils;
using PRIVIVEX.Character;
using Zmanim.Utilities;

namespace PRIVIVEX.SimTool.Simulation {
	[Serializable]
	public class TransformInfo {
		public Transform transform;

		[HideInInspector]
		public Vector3 position;
		[HideInInspector]
		public Quaternion rotation;
		public void Init() {
			position = transform.position;
			rotation = transform.rotation;
		}
		public void Reset() {
			transform.position = position;
			transform.rotation = rotation;
		}
	}


	[Serializable]
	public class DebugSettings {
		public bool globalOff;
		public bool skipCameraAnimation;
		[Tooltip("-1 is off")]
		public int startPhase;
		[Tooltip("-1 is off")]
		public int startQuestionIndex;
		[Tooltip("will take priority over start question index")]
		public bool startQuestionIndexLast;
		public bool questionAlwaysCorrect;
		public bool windowAlwaysActive;

		public void Sanitize() {

			if(Globals.DEBUG_OFF || globalOff) {
                skipCameraAnimation = false;
				questionAlwaysCorrect = false;
				startQuestionIndexLast = false;
                windowAlwaysActive = false;

				startPhase = -1;
				startQuestionIndex = -1;
			}
		}
	}

	public class SimulationsController : MonoBehaviour {

		public DebugSettings debugSettings;

		public QuizUI quizUI;
		public MenuOverlayController menuOverlay;

		public GameObject[] stuffToHideIfQuest;
		public GameObject[] stuffToHideIfNotQuest;

		public AudioEffectsController effectsController;

		public DaySimulation daySimulation;
		public WeekSimulation weekSimulation;
		public MonthSimulation monthSimulation;
		public YearSimulation yearSimulation;

		public Animator cameraAnimator;
		public UniverseSoundController universeSoundController;

		public Animator moonCameraAnimator;
		public Camera sceneCamera;

		public Animator earthOrbitAnimator;

		public TransformInfo earthPivotSun;
		public TransformInfo earthMoonGroup;
		public TransformInfo sunLight;
		public TransformInfo earthTiltGroup;


		public GameObject EllipticalOrbitMarker;
		public GameObject EarthAxisMarker;
		public GameObject MoonOrbitMarker;
		public GameObject MoonObject;

		public GameObject axisDeco;
		public GameObject monthOrbitLabel;
		public GameObject monthLunarLabel;
		public GameObject yearOrbitLabel;
		public GameObject IsraelFlag;

		public DayAxis dayAxis;
		public MonthOrbit monthOrbit;
		public YearOrbit yearOrbit;
		
		public WindowController window;

		public GameObject yearIsraelFlag;

		public AudioSequencer audioSequencer;

		public SpaceKid spaceKid;

		[HideInInspector]
		public int cameraMask;

		private BaseSimulation currentSimulation;


		void Awake() {
			debugSettings.Sanitize();
		}

		public void Init() {

			earthPivotSun.Init();
			earthMoonGroup.Init();
			sunLight.Init();
			earthTiltGroup.Init();

			daySimulation.gameObject.SetActive(false);
			weekSimulation.gameObject.SetActive(false);
			monthSimulation.gameObject.SetActive(false);
			yearSimulation.gameObject.SetActive(false);

			cameraMask = sceneCamera.cullingMask;

            ResetUniverse();
		}

		void OnEnable() {
			CharacterStateMachine.OnClipAnyString += HandleClipEventSimpleString;
		}

		void OnDisable() {
			CharacterStateMachine.OnClipAnyString -= HandleClipEventSimpleString;
		}

		private void HandleClipEventSimpleString(CharacterType characterType, string dataString) {

			Debug.LogFormat("GOT CLIP EVENT: {0}", dataString);

			switch(characterType) {
				case CharacterType.SPACEKID:
					switch(dataString) {
						case "sadFinished":
							if(Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER) {
								Globals.currentScene = CALENDARSCENE.RUNNER;
								SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
							}else{
								menuOverlay.ChangeSimulationMode(SIMULATIONMODE.PLAY);
							}
						break;
					}
				break;
			}
		}

		public void ResetUniverse() {
            universeSoundController.StopAll();

			quizUI.gameObject.SetActive(false);

			earthOrbitAnimator.enabled = false;

			earthPivotSun.Reset();
			earthMoonGroup.Reset();
			earthTiltGroup.Reset();
			sunLight.Reset();

			EllipticalOrbitMarker.SetActive(false);
			EarthAxisMarker.SetActive(false);
			MoonOrbitMarker.SetActive(false);
			MoonObject.SetActive(false);

			dayAxis.enabled = false;
			monthOrbit.enabled = false;
            monthOrbit.allowTouch = false;
			yearOrbit.enabled = false;

			axisDeco.SetActive(false);
			monthOrbitLabel.SetActive(false);
            monthLunarLabel.SetActive(false);
            IsraelFlag.SetActive(false);
			yearOrbitLabel.SetActive(false);
			yearIsraelFlag.SetActive(false);

			audioSequencer.OnSequenceComplete.RemoveAllListeners();
			yearOrbit.onOrbitUpdate.RemoveAllListeners();

			dayAxis.onAxisChange.RemoveAllListeners();
			monthOrbit.onMonthMove.RemoveAllListeners();

			window.imageLabel.gameObject.SetActive(debugSettings.windowAlwaysActive);
			window.counterPanelContainer.SetActive(debugSettings.windowAlwaysActive);

			dayAxis.ignoreTouch = false;

			audioSequencer.OnPlaybackUpdate.RemoveAllListeners();
			audioSequencer.OnSequenceComplete.RemoveAllListeners();
			audioSequencer.OnSequenceStart.RemoveAllListeners();
			audioSequencer.OnClipComplete.RemoveAllListeners();
			audioSequencer.OnClipStart.RemoveAllListeners();
			audioSequencer.StopSequence();



			CharacterIdle();
		   
			yearSimulation.OnMonthUpdated.RemoveAllListeners();

			moonCameraAnimator.Play("Default");
            
			sceneCamera.cullingMask = cameraMask;
		}

        public void CharacterTalk(AudioClip clip)
        {
            CharacterTalk(new AudioClip[] { clip }, true);
        }

        public void CharacterTalk(AudioClip[] clips)
        {
            CharacterTalk(clips, true);
        }

        public void CharacterTalk(AudioClip clip, bool faceCamera)
        {
            CharacterTalk(new AudioClip[] { clip }, faceCamera);
        }

        public void CharacterTalk(AudioClip[] clips, bool faceCamera) {

			if(faceCamera) {
				AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.containerAnimator, "FaceCam");
				AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.modelAnimator, "Talk");
			}else{
				AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.containerAnimator, "FaceForward");
				AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.modelAnimator, "Idle");
			}
			
            audioSequencer.OnSequenceComplete.AddListener(CharacterIdle);
            audioSequencer.PlaySequence(clips);

        }

        public void CharacterIdle() {

			AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.containerAnimator, "FaceForward");
			AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.modelAnimator, "Idle");
            audioSequencer.OnSequenceComplete.RemoveAllListeners();
            audioSequencer.StopSequence();
        }

		public void CharacterSad() {
			
			audioSequencer.StopSequence();
			audioSequencer.OnSequenceComplete.RemoveAllListeners();

			AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.containerAnimator, "FaceForward");
			AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.modelAnimator, "Sad");
		}

		public void MissionOrModeChanged() {

			effectsController.playEffect(AudioEffectsController.EffectName.MISSION);

			if(currentSimulation != null) {
				currentSimulation.Cleanup();
			}

			daySimulation.gameObject.SetActive(Globals.currentMission == MISSION.DAY);
            weekSimulation.gameObject.SetActive(Globals.currentMission == MISSION.WEEK);
            monthSimulation.gameObject.SetActive(Globals.currentMission == MISSION.MONTH);
            yearSimulation.gameObject.SetActive(Globals.currentMission == MISSION.YEAR);

			string animationName = String.Empty;
			switch(Globals.currentMission) {
				case MISSION.DAY:
					currentSimulation = daySimulation;
					animationName = "Day";
					break;
	            case MISSION.WEEK:
					currentSimulation = weekSimulation;
					animationName = "Week";
	            break;
	            case MISSION.MONTH:
					currentSimulation = monthSimulation;
					animationName = "Month";
	            break;
	            case MISSION.YEAR:
	                currentSimulation = yearSimulation;
					animationName = "Year";
	            break;
			}
			
			if(Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER) {
				// hide stuff
				foreach(GameObject go in stuffToHideIfQuest) {
					go.SetActive(false);
				}
			}else{
				foreach(GameObject go in stuffToHideIfNotQuest) {
					go.SetActive(false);
				}
			}
			

			if(currentSimulation != null) {

				CharacterIdle();

				menuOverlay.gameObject.SetActive(true);
				quizUI.gameObject.SetActive(false);

                if(!debugSettings.skipCameraAnimation) {
					AnimatorUtils.SetAnimatorTriggerIfNotState(cameraAnimator, animationName);
				}else{
					cameraAnimator.Play(animationName);
				}

				if(debugSettings.startPhase > -1) {
					currentSimulation.ShowPhase(debugSettings.startPhase, true);
				}else{
					switch(Globals.currentSimulationMode) {
						case SIMULATIONMODE.NONE:
						case SIMULATIONMODE.PLAY:
							currentSimulation.ShowPhase(0, true);	
							break;
						case SIMULATIONMODE.LEARN:
							currentSimulation.ShowPhase(1, true);	// phase 1 learn after intro...
							break;
						case SIMULATIONMODE.QUIZ:
						case SIMULATIONMODE.QUIZ_RUNNER:
							currentSimulation.ShowPhase(currentSimulation.GetQuestionsPhase(), true);
							break;
					}
				}
			}

		}

		public void FinishedQuiz(bool[] quizResults) {
			foreach(bool result in quizResults) {
				if(result == false) {
					CharacterSad();
					return;
				}
			}

			if(Globals.currentSimulationMode == SIMULATIONMODE.QUIZ) {
				menuOverlay.ChangeSimulationMode(SIMULATIONMODE.PLAY);
			}else{
				Globals.currentScene = CALENDARSCENE.EARNED_POWERUP;
				SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
			}	

		}


		public void FinishedLearn() {
			menuOverlay.ChangeSimulationMode(SIMULATIONMODE.PLAY);
		}



	}

}
#endif
