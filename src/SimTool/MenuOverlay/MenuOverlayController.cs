/*
 * Sets up and switches the sim tool screen. Start applies debug overrides to Globals, creates
 * either the simulations or the calendar tool controller from a Resources prefab (or takes one
 * from the debug settings), gives it a back reference and calls Init, then applies the current
 * mission. Mission and simulation-mode changes write Globals, refresh the menu's image, texts and
 * toggles, log an analytics event and notify the active controller. Switching tool or going home
 * sets Globals and reloads through the loader scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using PRIVIVEX.SimTool.Simulation;
using PRIVIVEX.SimTool.CalendarTool;
using PRIVIVEX.Interactions;
using PRIVIVEX.Utils;
using DG.Tweening;

namespace PRIVIVEX.SimTool.MenuOverlay {
	public class MenuOverlayController : MonoBehaviour {
		public DebugSettings debugSettings;
		public ToggleButton dayToggle;
		public ToggleButton monthToggle;
		public ToggleButton yearToggle;
		public AudioSequencer audioSequencer;
		public AudioClip simulationClip;
		public AudioClip calendarClip;
		public AudioClip buttonClip;
		public Sprite simulationDay;
		public Sprite simulationMonth;
		public Sprite simulationYear;
		public Sprite calendarToolDay;
		public Sprite calendarToolMonth;
		public Sprite calendarToolYear;
		public Image simToolImage;
		public Text simulationPlayText;
		public Text simulationLearnText;
		public Text simulationQuizText;
		public Color simulationModeOn;
		public Color simulationModeOff;
		public Text toolText;
		public string toolStringSimulation;
		public string toolStringCalendar;

		// MENU
		public RectTransform layoutItemsRectTransform;
		public RectTransform arrowButtonRectTransform;
		public float layoutItemsRectOutPositionX;
		private SimulationsController simulations;
		private PRIVIVEX.SimTool.CalendarTool.CalendarTool calendarTool;

		void Start() {
			// Sanitize runs first, so when debugging is off the override fields below are all NONE
			// and nullTest is false.
			debugSettings.Sanitize();

			// With nullTest set, no controller is created and no mission is applied.
			if (debugSettings.nullTest) {
				return;
			}

			if (debugSettings.mode != SIMTOOLMODE.NONE) {
				Globals.currentSimToolMode = debugSettings.mode;
			}
			if (debugSettings.mission != MISSION.NONE) {
				Globals.currentMission = debugSettings.mission;
			}
			if (debugSettings.simulationMode != SIMULATIONMODE.NONE) {
				Globals.currentSimulationMode = debugSettings.simulationMode;
			}

			// If the mode is neither value, no controller is created, and ChangeMission later
			// notifies neither.
			switch (Globals.currentSimToolMode) {
			case SIMTOOLMODE.SIMULATIONS: {
					GameObject simsFab;
					if (debugSettings.simulationsControllerFromGameObject != null) {
						simulations = debugSettings.simulationsControllerFromGameObject;
						Debug.Log("Using simulatinos from debug gameobject");
					}
					else {
						simsFab = (GameObject)GameObject.Instantiate(Resources.Load("Ji/SimTool/SimulationsPrefab"));
						simulations = simsFab.GetComponent<SimulationsController>();
					}
					simulations.menuOverlay = this;
					simulations.Init();
					break;
				}
			case SIMTOOLMODE.CALENDARTOOL: {
					if (debugSettings.calendarToolFromGameObject != null) {
						calendarTool = debugSettings.calendarToolFromGameObject;
						Debug.Log("Using calendar tool from debug gameobject");
					}
					else {
						GameObject calFab = (GameObject)GameObject.Instantiate(Resources.Load("Ji/SimTool/CalendarToolPrefab"));
						calendarTool = calFab.GetComponent<PRIVIVEX.SimTool.CalendarTool.CalendarTool>();
					}
					calendarTool.menuOverlay = this;
					calendarTool.Init();
					break;
				}
			}
			// Runs the full mission change, so the menu's toggles and image match the starting
			// mission and the new controller is told of it.
			ChangeMission(Globals.currentMission);
		}

		private bool _visibility = true;

		public void ToggleVisibility() {
			visibility = !visibility;
		}

		/// <summary>
		/// Hiding rotates the arrow to -180 degrees and slides the menu items to
		/// layoutItemsRectOutPositionX; showing returns both to 0. Each tween lasts 2 seconds and
		/// keeps the vertical position. Setting the same value again starts new tweens.
		/// </summary>
		public bool visibility {
			get {
				return _visibility;
			}
			set {
				_visibility = value;
				if (!_visibility) {
					arrowButtonRectTransform.DOLocalRotate(new Vector3(0, 0, -180), 2f);
					layoutItemsRectTransform.DOAnchorPos(new Vector2(layoutItemsRectOutPositionX, layoutItemsRectTransform.anchoredPosition.y), 2f).SetEase(Ease.OutExpo).OnComplete(() => {
					});
				}
				else {
					arrowButtonRectTransform.DOLocalRotate(new Vector3(0, 0, 0), 2f);
					layoutItemsRectTransform.DOAnchorPos(new Vector2(0, layoutItemsRectTransform.anchoredPosition.y), 2f).SetEase(Ease.OutExpo).OnComplete(() => {
					});
				}
			}
		}

		void Update() {

		}

		public void ToggleSimToolMode() {
			// Flips between the two tools. Any mode other than CALENDARTOOL, including NONE, goes
			// to CALENDARTOOL.
			SIMTOOLMODE newMode = (Globals.currentSimToolMode == SIMTOOLMODE.CALENDARTOOL) ? SIMTOOLMODE.SIMULATIONS : SIMTOOLMODE.CALENDARTOOL;
			switch (newMode) {
			case SIMTOOLMODE.CALENDARTOOL: {
					audioSequencer.PlaySequence(calendarClip);
					break; 
				}
			case SIMTOOLMODE.SIMULATIONS: {
					audioSequencer.PlaySequence(simulationClip);
					break;
				}
			}
			ChangeSimToolMode(newMode);
		}

		/// <summary>
		/// The globals are written before the load because loading a scene in single mode destroys
		/// this object.
		/// </summary>
		public void ChangeSimToolMode(SIMTOOLMODE newMode) {
			Globals.currentSimToolMode = newMode;
			Globals.currentScene = CALENDARSCENE.SIMTOOL;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		/// <summary>
		/// The string overloads play the button click and then parse the name; the enum overloads
		/// play no sound.
		/// </summary>
		public void ChangeMission(string missionName) {
			audioSequencer.PlaySequence(buttonClip);
			ChangeMission(Mission.fromString(missionName));
		}

		/// <summary>
		/// Analytics and the controller call depend on the current tool mode. In NONE mode only
		/// Globals and the menu view change.
		/// </summary>
		public void ChangeMission(MISSION newMission) {
			Globals.currentMission = newMission;
			updateVis();
			if (Globals.currentSimToolMode == SIMTOOLMODE.SIMULATIONS) {
				Analytics.CustomEvent("SIMULATIONS_MISSION_CHANGED", new Dictionary<string, object>() {
					{ "mission", Globals.currentMission.ToString() }
				});
				simulations.MissionOrModeChanged();
			}
			else if (Globals.currentSimToolMode == SIMTOOLMODE.CALENDARTOOL) {
				Analytics.CustomEvent("CALENDAR_TOOL_MISSION_CHANGED", new Dictionary<string, object>() {
					{ "mission", Globals.currentMission.ToString() }
				});
				calendarTool.MissionChanged();
			}
		}

		public void ChangeSimulationMode(string newMode) {
			audioSequencer.PlaySequence(buttonClip);
			ChangeSimulationMode(SimulationMode.fromString(newMode));
		}

		/// <summary>
		/// Always notifies the simulations controller, so it expects that controller to exist.
		/// </summary>
		public void ChangeSimulationMode(SIMULATIONMODE newMode) {
			Globals.currentSimulationMode = newMode;
			Analytics.CustomEvent("SIMULATION_MODE_CHANGED", new Dictionary<string, object>() {
				{ "mode", Globals.currentSimulationMode.ToString() }});
			updateVis();
			simulations.MissionOrModeChanged();
		}

		public void GoToHomeScene() {
			Globals.currentScene = CALENDARSCENE.HOME;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		public void OpenJiTap() {
			Analytics.CustomEvent("SIMTOOL_JITAP");
			Application.OpenURL("https://app.example/tap");
		}

		/// <summary>
		/// Hides the three mode labels first. It shows them again only outside calendar mode, when
		/// the simulation mode is PLAY, LEARN or QUIZ, and colors the current one with
		/// simulationModeOn. In calendar mode the simulation sprites and toolStringSimulation are
		/// used; otherwise the calendarTool ones are. A mission other than DAY, MONTH or YEAR
		/// leaves the sprite unchanged and clears all three toggles.
		/// </summary>
		private void updateVis() {
			simulationPlayText.gameObject.SetActive(false);
			simulationLearnText.gameObject.SetActive(false);
			simulationQuizText.gameObject.SetActive(false);
			if (Globals.currentSimToolMode == SIMTOOLMODE.CALENDARTOOL) {
				switch (Globals.currentMission) {
				case MISSION.DAY:
					simToolImage.sprite = simulationDay;
					break;
				case MISSION.MONTH:
					simToolImage.sprite = simulationMonth;
					break;
				case MISSION.YEAR:
					simToolImage.sprite = simulationYear;
					break;
				}
				toolText.text = toolStringSimulation;
			}
			else {
				switch (Globals.currentMission) {
				case MISSION.DAY:
					simToolImage.sprite = calendarToolDay;
					break;
				case MISSION.MONTH:
					simToolImage.sprite = calendarToolMonth;
					break;
				case MISSION.YEAR:
					simToolImage.sprite = calendarToolYear;
					break;
				}
				if (Globals.currentSimulationMode == SIMULATIONMODE.LEARN ||
					Globals.currentSimulationMode == SIMULATIONMODE.PLAY ||
					Globals.currentSimulationMode == SIMULATIONMODE.QUIZ) {
					simulationPlayText.gameObject.SetActive(true);
					simulationLearnText.gameObject.SetActive(true);
					simulationQuizText.gameObject.SetActive(true);
					simulationPlayText.color = (Globals.currentSimulationMode == SIMULATIONMODE.PLAY) ? simulationModeOn : simulationModeOff;
					simulationLearnText.color = (Globals.currentSimulationMode == SIMULATIONMODE.LEARN) ? simulationModeOn : simulationModeOff;
					simulationQuizText.color = (Globals.currentSimulationMode == SIMULATIONMODE.QUIZ) ? simulationModeOn : simulationModeOff;
				}
				toolText.text = toolStringCalendar;
			}
			dayToggle.selected = (Globals.currentMission == MISSION.DAY);
			monthToggle.selected = (Globals.currentMission == MISSION.MONTH);
			yearToggle.selected = (Globals.currentMission == MISSION.YEAR);
		}
	}

	[System.Serializable]
	public class DebugSettings {
		public bool globalOff;
		public bool nullTest;
		public MISSION mission;
		public SIMTOOLMODE mode;
		public SIMULATIONMODE simulationMode;
		public SimulationsController simulationsControllerFromGameObject;
		public PRIVIVEX.SimTool.CalendarTool.CalendarTool calendarToolFromGameObject;

		/// <summary>
		/// Clears nullTest and the three overrides when debugging is switched off globally or
		/// locally. The two controller references are not cleared and still replace the prefabs.
		/// </summary>
		public void Sanitize() {
			if (Globals.DEBUG_OFF || globalOff) {
				nullTest = false;
				mission = MISSION.NONE;
				mode = SIMTOOLMODE.NONE;
				simulationMode = SIMULATIONMODE.NONE;
			}
		}
	}
}
