// The SIMTOOL scene as the editor holds it: the menu overlay (mission toggles, play, learn and
// quiz, the tool, home, link and arrow buttons). Its Start instantiates the simulations or the
// calendar tool prefab from Resources.
using PRIVIVEX.Interactions;
using PRIVIVEX.SimTool.MenuOverlay;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class SimTool
	{
		public static void Build()
		{
			var overlayObject = Host.Build.UiNode("MenuOverlay");
			var canvas = overlayObject.transform;
			// The overlay's AudioSource is kept from playing on wake, and the overlay's
			// AudioSequencer plays its clips through it.
			var audio = Host.Build.Add<AudioSource>(overlayObject, a => a.playOnAwake = false);
			var overlay = Host.Build.Add<MenuOverlayController>(overlayObject);
			overlay.audioSequencer = Host.Build.Add<AudioSequencer>(overlayObject, s => s.audioSource = audio);
			overlay.simulationClip = Art.Clip("simulation_tool", 1.5f);
			overlay.calendarClip = Art.Clip("calendar_tool", 1.5f);
			overlay.buttonClip = Art.Clip("overlay_button", 0.3f);
			overlay.simulationDay = Art.Sprite("simulation_day");
			overlay.simulationMonth = Art.Sprite("simulation_month");
			overlay.simulationYear = Art.Sprite("simulation_year");
			overlay.calendarToolDay = Art.Sprite("calendar_day");
			overlay.calendarToolMonth = Art.Sprite("calendar_month");
			overlay.calendarToolYear = Art.Sprite("calendar_year");
			overlay.simulationModeOn = Color.white;
			overlay.simulationModeOff = Color.gray;
			overlay.toolStringSimulation = "Simulations";
			overlay.toolStringCalendar = "Calendar";
			overlay.layoutItemsRectOutPositionX = -300f;

			// MenuItems holds every menu control except the arrow button, and its RectTransform is
			// handed to the overlay as the layout items rect.
			var items = (RectTransform)Host.Build.UiNode("MenuItems", canvas).transform;
			overlay.layoutItemsRectTransform = items;
			// Each toggle passes its mission name, "day", "month" or "year", to ChangeMission.
			overlay.dayToggle = Host.Build.Toggle("DayToggle", items, () => overlay.ChangeMission("day"), "_selected", "");
			overlay.monthToggle = Host.Build.Toggle("MonthToggle", items, () => overlay.ChangeMission("month"), "_selected", "");
			overlay.yearToggle = Host.Build.Toggle("YearToggle", items, () => overlay.ChangeMission("year"), "_selected", "");
			// The three mode buttons pass "play", "learn" or "quiz" to ChangeSimulationMode, and
			// the overlay keeps only their child Text components.
			overlay.simulationPlayText = Host.Build.Button("PlayButton", items, () => overlay.ChangeSimulationMode("play"), "Play").GetComponentInChildren<Text>();
			overlay.simulationLearnText = Host.Build.Button("LearnButton", items, () => overlay.ChangeSimulationMode("learn"), "Learn").GetComponentInChildren<Text>();
			overlay.simulationQuizText = Host.Build.Button("QuizButton", items, () => overlay.ChangeSimulationMode("quiz"), "Quiz").GetComponentInChildren<Text>();
			// The tool button starts with an empty label. Its Image and Text go to the overlay,
			// which also holds the simulation and calendar sprites and the tool strings set above.
			var tool = Host.Build.Button("ToolButton", items, overlay.ToggleSimToolMode, "");
			overlay.simToolImage = tool.GetComponent<Image>();
			overlay.toolText = tool.GetComponentInChildren<Text>();
			// The home and link buttons are not stored on the overlay; only their click calls tie
			// them to it.
			Host.Build.Button("HomeButton", items, overlay.GoToHomeScene, "Home");
			Host.Build.Button("LinkButton", items, overlay.OpenJiTap, "Ji Tap");
			// The arrow button sits on the canvas itself, outside MenuItems, so it is not part of
			// the items rect the overlay is given.
			overlay.arrowButtonRectTransform = (RectTransform)Host.Build.Button("ArrowButton", canvas, overlay.ToggleVisibility).transform;
		}
	}
}
