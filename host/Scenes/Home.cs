// The HOME scene as the editor holds it: the menu and side menu, the overlays (login, location,
// credits, about, reset, highscores), the API window, the local web server and the world map.
using System;
using System.IO;
using GeoTimeZone;
using PRIVIVEX;
using PRIVIVEX.Api;
using PRIVIVEX.Character;
using PRIVIVEX.Highscores;
using PRIVIVEX.Home;
using PRIVIVEX.Home.Location;
using PRIVIVEX.SideMenu;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WPMF;
using GeoSerialized = PRIVIVEX.Settings_Helper.Location.GeoSerialized;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the HOME scene. The API window and highscores builders and MapSize are public so
	/// other scenes can reuse them; the earned-powerup scene calls ApiWindow for its own window.
	/// </summary>
	public static class Home
	{
		/// <summary>
		/// Both the score-line template height and the controller's lineHeight read
		/// ScoreLineHeight, so they stay equal. The 200-unit view therefore shows five 40-unit
		/// lines.
		/// </summary>
		public const float ScoreLineHeight = 40f, ScoresViewHeight = 200f;
		/// <summary>
		/// The world map's size in world units: 10 units from the camera it shows 720 × 360 pixels of
		/// the 1024 × 768 screen, two pixels a degree.
		/// </summary>
		public static readonly Vector3 MapSize = new Vector3(720f, 360f, 0f) * (10f * Mathf.Tan(30f * Mathf.Deg2Rad) / 384f) + Vector3.forward;

		/// <summary>
		/// Order matters here. The avatar node has to exist before BuildLogin copies home.avatar3d.
		/// The shared API window has to exist before the reset, login and highscores overlays take
		/// it. The world map has to exist before BuildLocation hands it to the manual picker.
		/// </summary>
		public static void Build()
		{
			var camera = Host.Build.Node("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			Host.Build.Add<Camera>(camera);
			Host.Build.Add<AudioSource>(Host.Build.Node("HomeMusic"), a => { a.clip = Art.Clip("home_music", 180f); a.loop = true; });

			var canvas = Host.Build.UiNode("Canvas").transform;
			// The canvas's raycaster is created here and handed to the home controller rather than
			// found later.
			var raycaster = Host.Build.Add<GraphicRaycaster>(canvas.gameObject);
			var home = Host.Build.Add<HomeController>(Host.Build.Node("HomeController"));
			home.graphicRaycaster = raycaster;
			home.homeScrollbar = Host.Build.Add<Scrollbar>(Host.Build.UiNode("HomeScrollbar", canvas));

			// The menu.
			Host.Build.Button("DayButton", canvas, () => home.StartRunner("day"), "Day");
			// Each period button calls the same StartRunner, differing only in the period string
			// it passes.
			Host.Build.Button("WeekButton", canvas, () => home.StartRunner("week"), "Week");
			Host.Build.Button("MonthButton", canvas, () => home.StartRunner("month"), "Month");
			Host.Build.Button("YearButton", canvas, () => home.StartRunner("year"), "Year");
			Host.Build.Button("CalendarToolButton", canvas, home.StartCalendarTool, "Calendar");
			Host.Build.Button("SimulationButton", canvas, home.StartSimulation, "Simulations");
			Host.Build.Button("AvatarButton", canvas, home.StartAvatar, "Avatar");
			// The side menu controller sits on its own node and only knows the panel through
			// menuImage, which it is given just below.
			var side = Host.Build.Add<SideMenuController>(Host.Build.Node("SideMenu"));
			var sideMenu = Host.Build.UiNode("SideMenuPanel", canvas);
			side.menuImage = (RectTransform)sideMenu.transform;
			// The panel is 300 wide and 768 tall, the full screen height.
			side.menuImage.sizeDelta = new Vector2(300, 768);
			Host.Build.Button("MenuButton", canvas, side.ToggleMenu, "Menu");
			var s = sideMenu.transform;
			// Every name here is passed to showSettingsWindow, the same method the overlays' close
			// buttons call with "NONE".
			foreach (var window in new[] { "CREDITS", "ABOUT_JI", "ABOUT_JI_CALENDAR", "RESET_GAME", "HIGHSCORES", "LOGIN", "LOCATION" })
			{
				// Each lambda keeps its own window name, so each button opens its own overlay.
				var w = window;
				// The label shows the name with underscores as spaces, so "ABOUT_JI" reads "ABOUT
				// JI".
				Host.Build.Button(w + "_Button", s, () => home.showSettingsWindow(w), w.Replace('_', ' '));
			}
			Host.Build.Button("WebsiteButton", s, () => home.GotoURL("https://portal.example/"), "Website");
			Host.Build.Button("QuitButton", s, home.QuitApplication, "Quit");

			// The world map behind the location picker, and the 3D avatar.
			home.worldPicker = Host.Build.Node("WorldPicker");
			// The map is a child of the picker node and is scaled to MapSize, so it fills the area
			// the camera sees at that depth.
			var mapObject = Host.Build.Node("WorldMap", home.worldPicker.transform);
			mapObject.transform.localScale = MapSize;
			var map = Host.Build.Add<WorldMap2D>(mapObject);
			home.avatar3d = Host.Build.Node("Avatar3D");
			// The returned character is not kept; home reaches it only through the avatar3d node
			// it sits under.
			Kid.Create(home.avatar3d.transform, CharacterType.PLAYER);

			// This single API window is shared by home, the reset overlay, login and highscores.
			var api = home.JiApi = ApiWindow(canvas);

			// Overlays.
			home.credits = Host.Build.Add<Credits>(Host.Build.UiNode("CreditsOverlay", canvas), c =>
			{
				c.htmlText = new TextAsset("Credits\n\nGame design\nProgramming\nArt\nMusic\nThank you for playing!");
				c.textField = Host.Build.Label("CreditsText", c.transform);
				c.speed = 60f;
			});
			// Every close button in this scene calls showSettingsWindow with "NONE" instead of
			// hiding its own overlay.
			Host.Build.Button("CreditsClose", home.credits.transform, () => home.showSettingsWindow("NONE"), "Close");
			home.aboutJi = Host.Build.UiNode("AboutJiOverlay", canvas);
			Host.Build.Label("AboutJiText", home.aboutJi.transform, "About Ji");
			Host.Build.Button("AboutJiClose", home.aboutJi.transform, () => home.showSettingsWindow("NONE"), "Close");
			home.aboutJiCalendar = Host.Build.UiNode("AboutCalendarOverlay", canvas);
			Host.Build.Label("AboutCalendarText", home.aboutJiCalendar.transform, "About the Jewish calendar");
			Host.Build.Button("AboutCalendarClose", home.aboutJiCalendar.transform, () => home.showSettingsWindow("NONE"), "Close");
			// The reset overlay gets the shared API window before its confirm and cancel buttons
			// are wired to its own methods.
			home.resetGame = Host.Build.Add<ResetGame>(Host.Build.UiNode("ResetOverlay", canvas), r => r.JiApi = api);
			Host.Build.Label("ResetText", home.resetGame.transform, "Reset the game? Your avatar and powerups will be lost.");
			Host.Build.Button("ResetConfirm", home.resetGame.transform, home.resetGame.resetAndClose, "Reset");
			Host.Build.Button("ResetCancel", home.resetGame.transform, home.resetGame.closeWithoutReset, "Cancel");

			// BuildLogin reads home.avatar3d, so this call must come after the avatar node is
			// created.
			home.loginController = BuildLogin(canvas, home, api);
			// Home passes a close listener, so its highscores panel gets a close button that goes
			// back to "NONE".
			home.highscores = BuildHighscores(canvas, api, () => home.showSettingsWindow("NONE"));
			// The map built above is passed in so the manual location picker clicks on the same
			// WorldMap2D.
			home.locationSettings = BuildLocation(canvas, home, map);
		}

		/// <summary>The API window prefab: its status line, spinner and close button.</summary>
		public static SimpleApiWindow ApiWindow(Transform canvas)
		{
			// The window's parts hang under a separate container node, which is what the component
			// holds in container.
			var apiObject = Host.Build.UiNode("ApiWindow", canvas);
			var api = Host.Build.Add<SimpleApiWindow>(apiObject);
			api.container = Host.Build.UiNode("ApiContainer", apiObject.transform, false);
			api.status = Host.Build.Label("ApiStatus", api.container.transform);
			api.spinner = Host.Build.Picture("ApiSpinner", api.container.transform, "spinner").gameObject;
			// The close button lives inside the container, next to the status line and spinner.
			Host.Build.Button("ApiCloseButton", api.container.transform, api.Close, "Close");
			return api;
		}

		/// <summary>
		/// Builds the login overlay as four screens (initial, waiting, finished, error) under one
		/// node, plus a web server node whose events drive the controller.
		/// </summary>
		static LoginController BuildLogin(Transform canvas, HomeController home, SimpleApiWindow api)
		{
			var login = Host.Build.Add<LoginController>(Host.Build.UiNode("LoginOverlay", canvas));
			var t = login.transform;
			login.homeController = home;
			login.JiApi = api;
			login.avatar3d = home.avatar3d;
			// The avatar name label is parented to the canvas, not the overlay, so it is not one
			// of the login screens.
			login.AvatarNameText = Host.Build.Label("AvatarName", canvas);
			// The web server sits on its own scene node. Its response and error events are
			// persisted listeners, so they are kept with the scene instead of being added at run
			// time.
			login.webServer = Host.Build.Add<WebServer>(Host.Build.Node("WebServer"), w =>
			{
				Host.Build.Persist(w.onResponse, (UnityAction<string>)login.OnWebServerResponse);
				Host.Build.Persist(w.onError, (UnityAction)login.OnWebServerError);
			});
			login.initialScreen = Host.Build.UiNode("LoginInitial", t);
			Host.Build.Label("LoginTitle", login.initialScreen.transform, "Sign in to save your avatar and scores");
			Host.Build.Button("LoginButton", login.initialScreen.transform, login.DoLogin, "Sign in");
			Host.Build.Button("RegisterButton", login.initialScreen.transform, login.DoRegister, "Register");
			Host.Build.Button("InstantPlayButton", login.initialScreen.transform, login.DoInstantPlay, "Play now");
			login.waitingScreen = Host.Build.UiNode("LoginWaiting", t);
			Host.Build.Label("LoginWaitingText", login.waitingScreen.transform, "Sign in in your browser...");
			// Cancelling while waiting and retrying after an error both send the controller back
			// to the INITIAL phase.
			Host.Build.Button("LoginCancel", login.waitingScreen.transform, () => login.SetPhase(LoginController.LoginPhase.INITIAL), "Cancel");
			login.finishedScreen = Host.Build.UiNode("LoginFinished", t);
			login.finishedText = Host.Build.Label("LoginFinishedText", login.finishedScreen.transform);
			// The start button is kept as a GameObject, and pressing it calls RocketFlyOut.
			login.startRocket = Host.Build.Button("StartRocket", login.finishedScreen.transform, login.RocketFlyOut, "Let's go!").gameObject;
			login.rocket = Host.Build.Add<RocketController>(Host.Build.UiNode("Rocket", login.finishedScreen.transform), r =>
			{
				Host.Build.Add<Image>(r.gameObject, i => i.sprite = Art.Sprite("rocket"));
				((RectTransform)r.transform).anchoredPosition = new Vector2(0, -200);
				// When the rocket finishes, HomeController.LoginComplete is called rather than a
				// login method; the login path hands control back to home at this point.
				Host.Build.Persist(r.OnRocketComplete, (UnityAction)home.LoginComplete);
			});
			login.errorScreen = Host.Build.UiNode("LoginError", t);
			Host.Build.Label("LoginErrorText", login.errorScreen.transform, "Sign-in failed.");
			Host.Build.Button("LoginRetry", login.errorScreen.transform, () => login.SetPhase(LoginController.LoginPhase.INITIAL), "Try again");
			return login;
		}

		/// <summary>The highscores panel: its pool of score lines, the scroll view and the close button (none without a listener).</summary>
		public static HighscoresController BuildHighscores(Transform canvas, SimpleApiWindow api, UnityAction close)
		{
			// The score line is built with no parent; it serves only as the pool's prefab.
			var line = Host.Build.UiNode("ScoresLine");
			((RectTransform)line.transform).sizeDelta = new Vector2(600, ScoreLineHeight);
			Host.Build.Add<ScoresLine>(line, l =>
			{
				l.tintRegular = new Color32(255, 255, 255, 255);
				l.tintSelected = new Color32(255, 200, 0, 255);
				l.displayName = Host.Build.Label("ScoreName", line.transform);
				l.score = Host.Build.Label("ScoreValue", line.transform);
				l.date = Host.Build.Label("ScoreDate", line.transform);
				l.country = Host.Build.Label("ScoreCountry", line.transform);
			});
			// The line is made a template before the pool below takes it as its only prefab.
			EngineHost.MakeTemplate(line);

			var scores = Host.Build.Add<HighscoresController>(Host.Build.UiNode("HighscoresOverlay", canvas), h =>
			{
				h.JiApi = api;
				h.lineHeight = ScoreLineHeight;
				// The pool starts with 6 lines and grows 3 at a time. Six 40-unit lines cover 240
				// units, more than the 200-unit view.
				h.objectPool = Host.Build.Add<ObjectPool>(h.gameObject, p => { p.prefabs = new[] { line }; p.initialSize = 6; p.expandEachTime = 3; });
			});
			var view = Host.Build.UiNode("ScoresView", scores.transform);
			((RectTransform)view.transform).sizeDelta = new Vector2(600, ScoresViewHeight);
			scores.scoresContainer = Host.Build.UiNode("ScoresContainer", view.transform);
			((RectTransform)scores.scoresContainer.transform).sizeDelta = new Vector2(600, 0);
			scores.scrollRect = Host.Build.Add<ScrollRect>(view, r =>
			{
				r.viewport = (RectTransform)view.transform;
				r.content = (RectTransform)scores.scoresContainer.transform;
				// Every scroll position change calls redraw.
				Host.Build.Persist(r.onValueChanged, (UnityAction<Vector2>)scores.redraw);
			});
			// checkForNewData is called only when a drag ends, not on every scroll step.
			Host.Build.Add<ScollerOverride>(view, o => Host.Build.Persist(o.OnDragFinished, (UnityAction)scores.checkForNewData));
			scores.verticalScrollbar = Host.Build.Add<Scrollbar>(Host.Build.UiNode("ScoresScrollbar", scores.transform)).gameObject;
			if (close != null) Host.Build.Button("HighscoresClose", scores.transform, close, "Close");
			return scores;
		}

		/// <summary>
		/// Builds the location overlay. Time zone data, powerup buttons and three location windows
		/// all report back to one LocationSettingsWindow.
		/// </summary>
		static LocationSettingsWindow BuildLocation(Transform canvas, HomeController home, WorldMap2D map)
		{
			var location = Host.Build.Add<LocationSettingsWindow>(Host.Build.UiNode("LocationOverlay", canvas));
			var t = location.transform;
			location.homeController = home;
			location.tzLookup = Host.Build.Add<TimeZoneLookup>(Host.Build.Node("TimeZoneLookup"), z =>
			{
				// The zone table is read from disk while the scene is built, from a GeoTimeZone
				// folder beside the app's base directory. File.ReadAllText throws if the file is
				// missing.
				z.zoneTable = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GeoTimeZone", "zone1970.tab")));
				// The window learns the table is ready through OnDataLoaded.
				Host.Build.Persist(z.OnDataLoaded, (UnityAction)location.TimezoneDataLoaded);
			});
			location.LoadingTimezoneWait = Host.Build.UiNode("LoadingTimezoneWait", t);
			Host.Build.Label("LoadingTimezoneText", location.LoadingTimezoneWait.transform, "Loading time zones...");

			// The sprite names are derived from the button name, so "PowerupFlashlight" loads
			// "PowerupFlashlight_locked" and "PowerupFlashlight_unlocked".
			PowerupButton Powerup(string name, POWERUP p) => Host.Build.Add<PowerupButton>(Host.Build.Picture(name, t).gameObject, b =>
			{
				b.powerup = p; b.lockedSprite = Art.Sprite(name + "_locked"); b.unlockedSprite = Art.Sprite(name + "_unlocked");
			});
			location.powerupFlashlightButton = Powerup("PowerupFlashlight", POWERUP.FLASHLIGHT);
			location.powerupJetpackButton = Powerup("PowerupJetpack", POWERUP.JETPACK);
			location.powerupShoesButton = Powerup("PowerupShoes", POWERUP.SHOES);
			location.powerupShieldButton = Powerup("PowerupShield", POWERUP.SHIELD);
			Host.Build.Button("ResetPowerupsButton", t, location.ResetPowerups, "Reset powerups");

			// The auto window has three outcomes. A cached result shows "AUTO_CACHE_SUCCESS", a
			// new result goes to GotUpdatedLocation, and a failure falls back to "MANUAL_START".
			location.getAutoWindow = Host.Build.Add<GetAutoLocation>(Host.Build.UiNode("AutoLocationWindow", t), g =>
			{
				g.locationSettings = location;
				g.timeoutForService = 10f;
				// The cached location passed with this event is ignored; only the window state
				// changes.
				Host.Build.Persist(g.OnGotCachedSettings, (UnityAction<GeoSerialized>)(x => location.Show("AUTO_CACHE_SUCCESS")));
				Host.Build.Persist(g.OnGotNewSettings, (UnityAction<GeoSerialized>)location.GotUpdatedLocation);
				Host.Build.Persist(g.OnGotFailedSettings, (UnityAction)(() => location.Show("MANUAL_START")));
			});
			Host.Build.Label("AutoLocationText", location.getAutoWindow.transform, "Finding your location...");
			Host.Build.Button("AutoToManualButton", location.getAutoWindow.transform, location.getAutoWindow.AbortToManual, "Choose on the map");

			// Each location label is filled by the window using the header strings set here as
			// prefixes.
			location.showLocationWindow = Host.Build.Add<ShowLocationWindow>(Host.Build.UiNode("ShowLocationWindow", t), w =>
			{
				var st = w.transform;
				w.locationSettings = location;
				w.timeoutForService = 10f;
				w.latitudeHeader = "Latitude: "; w.longitudeHeader = "Longitude: ";
				w.timezoneHeader = "Time zone: "; w.elevationHeader = "Elevation: ";
				w.elevationFailText = "unknown"; w.elevationWaitText = "looking up...";
				w.locationTextLatitude = Host.Build.Label("LatitudeText", st);
				w.locationTextLongitude = Host.Build.Label("LongitudeText", st);
				w.locationTextTimezone = Host.Build.Label("TimezoneText", st);
				w.locationTextElevation = Host.Build.Label("ElevationText", st);
				Host.Build.Button("AcceptLocationButton", st, w.AcceptChanges, "Accept");
				Host.Build.Button("ManualLocationButton", st, () => location.Show("MANUAL_START"), "Choose on the map");
				Host.Build.Button("AutoLocationButton", st, () => location.Show("AUTO_NEW_START"), "Find me");
			});

			// The manual picker gets the world map from Build.
			location.manualWindow = Host.Build.Add<ManualLocationWindow>(Host.Build.UiNode("ManualLocationWindow", t), m =>
			{
				m.locationSettings = location;
				m.map = map;
				m.InstructionString = "Click on the map where you live";
				m.currentLocationName = Host.Build.Label("ManualLocationText", m.transform);
				m.applyButton = Host.Build.Button("ApplyLocationButton", m.transform, m.TryToSet, "Apply").gameObject;
				// New settings from the manual picker go to the same GotUpdatedLocation as the
				// auto path.
				Host.Build.Persist(m.OnGotNewSettings, (UnityAction<GeoSerialized>)location.GotUpdatedLocation);
				Host.Build.Button("ManualCloseButton", m.transform, () => location.Show("MANUAL_CLOSE"), "Close");
			});
			return location;
		}
	}
}
