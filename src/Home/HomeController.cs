/*
 * Drives the home scene. Start applies the debug settings and can clear saved location or login
 * data. It then either opens a debug-chosen overlay or goes through the login check to the
 * location window. Every overlay switch first deactivates all overlay objects and logs an
 * analytics event, then activates only the chosen one, so at most one stays open. The string
 * overload lets UI events pick an overlay by name. The Start* methods write the target scene and
 * modes into Globals before loading the shared loader scene.
 */
#region Imports

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using PRIVIVEX.Settings_Helper;
using PRIVIVEX.Api;
using PRIVIVEX.Highscores;

#endregion

namespace PRIVIVEX.Home
{
	/// <summary>
	/// Editor-set debug options; Start calls Sanitize before reading any of them.
	/// </summary>
	[System.Serializable] public class DebugSettings
	{
		public bool globalOff;
		public bool deleteLocationSettingsFirst;
		public bool deleteLoginTokenFirst;
		public bool forceSystemMode;
		public HomeController.SYSTEM_MODE systemMode;
		public HomeController.OVERLAY settingsWindow;
		public Location.LocationSettingsWindow.SHOWMODE locationShowMode;

		public DebugSettings() {}
		/// <summary>
		/// When debug is off, either globally or here, deletions, forced mode and the debug overlay
		/// are turned off. systemMode falls back to DESKTOP whenever forcing is off, so MOBILE can
		/// only come from a forced setting.
		/// </summary>
		public void Sanitize()
		{
			if (Globals.DEBUG_OFF || globalOff)
			{
				deleteLocationSettingsFirst = false;
				deleteLoginTokenFirst = false;
				forceSystemMode = false;
				settingsWindow = HomeController.OVERLAY.NONE;
			}
			Debug.LogFormat("Home scene system mode: {0}", forceSystemMode);
			if (!forceSystemMode)
			{
				systemMode = HomeController.SYSTEM_MODE.DESKTOP;
			}
		}
	}

	public class HomeController : MonoBehaviour
	{
		public enum OVERLAY { NONE, CREDITS, LOCATION, RESET_GAME, ABOUT_JI, ABOUT_JI_CALENDAR, LOGIN, HIGHSCORES }
		public enum SYSTEM_MODE { MOBILE, DESKTOP }

		public DebugSettings debugSettings;

		public Location.LocationSettingsWindow locationSettings;

		public Credits credits;
		public ResetGame resetGame;
		public GameObject aboutJi;
		public GameObject aboutJiCalendar;
		public GameObject worldPicker;
		public GameObject avatar3d;

		public LoginController loginController;
		public GraphicRaycaster graphicRaycaster;

		public SimpleApiWindow JiApi;

		public Scrollbar homeScrollbar;
		public HighscoresController highscores;

		/// <summary>
		/// Copied from debugSettings in Start; DESKTOP unless the debug settings force a mode.
		/// </summary>
		[HideInInspector] public SYSTEM_MODE systemMode;

		void Start()
		{
			homeScrollbar.value = 0;   
			
			JiApi.Close();

			debugSettings.Sanitize();
			systemMode = debugSettings.systemMode;
			

			// These deletions come before the display name is read and before LoginComplete checks
			// the user id, so those reads see any cleared state.
			if (debugSettings.deleteLocationSettingsFirst)
			{
				Settings.Location.DeleteAll();
			}
			if (debugSettings.deleteLoginTokenFirst)
			{
				Settings.Api.LogOut();
			}

			loginController.AvatarNameText.text = Settings.UserInfo.DisplayName;

			// A debug overlay bypasses the login check entirely, and it is the only path that
			// passes the debug locationShowMode.
			if (debugSettings.settingsWindow != OVERLAY.NONE)
			{
				showSettingsWindow(debugSettings.settingsWindow, debugSettings.locationShowMode);
			}
			else
			{
				LoginComplete();
			}

			Analytics.CustomEvent("HOME_SCENE_START");
		}

		/// <summary>
		/// An empty user id opens the login overlay unless InstantPlay is set. Otherwise the
		/// location window opens in AUTO_CACHE_START mode, which reuses a saved location when one
		/// exists.
		/// </summary>
		public void LoginComplete()
		{
			if (Settings.UserInfo.Id == string.Empty && !Settings.InstantPlay)
			{
				Debug.LogFormat("No token, showing login screen...");
				showSettingsWindow(OVERLAY.LOGIN);
			}
			else
			{
				realStart();
			}
		}

		void realStart()
		{
			showSettingsWindow(OVERLAY.LOCATION, Location.LocationSettingsWindow.SHOWMODE.AUTO_CACHE_START);
		}

		public void QuitApplication()
		{
			Application.Quit();
		}

		/// <summary>
		/// Also hides the world picker and 3D avatar, which have no OVERLAY value of their own but
		/// must not stay visible under another overlay.
		/// </summary>
		void clearSettingsWindows()
		{
			locationSettings.gameObject.SetActive(false);
			credits.gameObject.SetActive(false);
			resetGame.gameObject.SetActive(false);
			aboutJi.SetActive(false);
			aboutJiCalendar.SetActive(false);
			worldPicker.SetActive(false);
			avatar3d.SetActive(false);
			loginController.gameObject.SetActive(false);
			highscores.gameObject.SetActive(false);
		}

		/// <summary>
		/// Names are matched case-insensitively through ToUpper, and an unknown name does nothing.
		/// LOGIN logs out first, so the login screen opens from a logged-out state.
		/// </summary>
		public void showSettingsWindow(string targetWindow)
		{
			switch (targetWindow.ToUpper())
			{
				case "NONE":
					showSettingsWindow(OVERLAY.NONE);
					break;

				case "CREDITS":
					showSettingsWindow(OVERLAY.CREDITS);
					break;

				case "LOCATION":
					showSettingsWindow(OVERLAY.LOCATION);
					break;

				case "RESET_GAME":
					showSettingsWindow(OVERLAY.RESET_GAME);
					break;

				case "ABOUT_JI":
					showSettingsWindow(OVERLAY.ABOUT_JI);
					break;

				case "ABOUT_JI_CALENDAR":
					showSettingsWindow(OVERLAY.ABOUT_JI_CALENDAR);
					break;

				case "LOGIN":
					Settings.Api.LogOut();
					showSettingsWindow(OVERLAY.LOGIN);
					break;
				
				case "HIGHSCORES":
					showSettingsWindow(OVERLAY.HIGHSCORES);
					break;
			}

		}

		/// <summary>
		/// Opens location windows in plain SHOW mode. The show window's reset with null runs after
		/// the switch and for every target, not only LOCATION.
		/// </summary>
		void showSettingsWindow(OVERLAY targetWindow)
		{
			showSettingsWindow(targetWindow, Location.LocationSettingsWindow.SHOWMODE.SHOW);
			locationSettings.showLocationWindow.reset(null);
		}

		/// <summary>
		/// NONE only clears and logs. LOGIN also puts the controller back at its INITIAL phase, and
		/// HIGHSCORES reloads its data each time it opens.
		/// </summary>
		void showSettingsWindow(OVERLAY targetWindow, Location.LocationSettingsWindow.SHOWMODE locationMode)
		{
			clearSettingsWindows();
			Analytics.CustomEvent("HOME_SETTINGS_CHOSEN", new Dictionary<string, object>()
			{
				{"window", targetWindow.ToString()}
			});
			switch (targetWindow)
			{
				case OVERLAY.CREDITS:
					credits.gameObject.SetActive(true);
					break;

				case OVERLAY.LOCATION:
					locationSettings.Show(locationMode);
					break;

				case OVERLAY.RESET_GAME:
					resetGame.gameObject.SetActive(true);
					break;

				case OVERLAY.ABOUT_JI:
					aboutJi.SetActive(true);
					break;

				case OVERLAY.ABOUT_JI_CALENDAR:
					aboutJiCalendar.SetActive(true);
					break;

				case OVERLAY.LOGIN:
					loginController.gameObject.SetActive(true);
					loginController.SetPhase(LoginController.LoginPhase.INITIAL);
					break;

				case OVERLAY.HIGHSCORES:
					highscores.gameObject.SetActive(true);
					highscores.LoadAll();
					break;
			}
		}

		void Update()
		{
			
		}

		/// <summary>
		/// All choices go into Globals before LoadScene, because a non-additive scene load destroys
		/// this object and its fields.
		/// </summary>
		public void StartRunner(string missionName)
		{
			Globals.currentMission = Mission.fromString(missionName);
			Globals.SetRunnerDefaults();
			Globals.currentScene = CALENDARSCENE.RUNNER;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		public void StartCalendarTool()
		{
			Globals.currentSimToolMode = SIMTOOLMODE.CALENDARTOOL;
			Globals.currentScene = CALENDARSCENE.SIMTOOL;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		public void StartSimulation()
		{
			Globals.currentSimulationMode = SIMULATIONMODE.PLAY;
			Globals.currentSimToolMode = SIMTOOLMODE.SIMULATIONS;
			Globals.currentScene = CALENDARSCENE.SIMTOOL;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		public void StartAvatar()
		{
			Globals.currentScene = CALENDARSCENE.AVATAR;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		public void StartInternalTestingScene()
		{
			Globals.currentScene = CALENDARSCENE.INTERNAL_TESTING_ONLY;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		public void StartLeaderboard()
		{

		}

		/// <summary>
		/// The URL is logged to analytics before it is handed to the platform to open.
		/// </summary>
		public void GotoURL(string url)
		{
			Analytics.CustomEvent("HOME_OPEN_URL", new Dictionary<string, object>()
			{
				{"url", url}
			});
			Application.OpenURL(url);
		}
	}
}
