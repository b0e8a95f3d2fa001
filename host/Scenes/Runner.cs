// The RUNNER scene as the editor holds it: the game controller, the kid and his lanes, the world
// and its bend, the six audio sequencers, the HUD (hearts, score, clock), the countdown, the pause
// overlay with its help pages, the power-up board and the game-over panels. The mission itself
// comes from a Resources prefab (Missions.cs).
using PRIVIVEX;
using PRIVIVEX.Character;
using PRIVIVEX.Interactions;
using PRIVIVEX.Runner;
using PRIVIVEX.Runner.Countdown;
using PRIVIVEX.Runner.Lives;
using PRIVIVEX.Runner.Menu;
using PRIVIVEX.Runner.Questions;
using PRIVIVEX.Runner.Score;
using PRIVIVEX.Runner.World;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using RunnerCharacter = PRIVIVEX.Runner.Character.CharacterController;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the RUNNER scene's objects and hands each one to the GameController it creates first;
	/// Texture is also used by Missions.cs.
	/// </summary>
	public static class Runner
	{
		/// <summary>
		/// BaseSpeed is the same 10 that the missions' sky multiplier of 0.1 scales in Missions.cs.
		/// </summary>
		public const float BaseSpeed = 10f, RampUpTime = 1f, TurnToRunDelay = 0.3f, CountdownTime = 2f;
		public const int CoinAmount = 10, QuestionCorrectAmount = 50, QuestionWrongAmount = -20;
		/// <summary>The kid's collider: JUMP lifts it over a low block, DUCK lowers it under a middle one.</summary>
		public static readonly Vector3 JumpLift = new Vector3(0, 0.5f, 0), DuckDrop = new Vector3(0, -0.5f, 0);

		/// <summary>
		/// A 1×1 texture that carries only its name, such as "tex_sun" or "flashlight_locked".
		/// </summary>
		public static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }

		/// <summary>
		/// Each sequencer gets its own child node and AudioSource, which does not play on awake and
		/// loops only when asked, as for the music and the character loop.
		/// </summary>
		static AudioSequencer Sequencer(string name, Transform parent, bool loop = false)
		{
			var go = Host.Build.Node(name, parent);
			return Host.Build.Add<AudioSequencer>(go, s => s.audioSource = Host.Build.Add<AudioSource>(go, a => { a.playOnAwake = false; a.loop = loop; }));
		}

		public static void Build()
		{
			// Host.Build is written in full because inside this class the name Build means this
			// method.
			var uiCamera = Host.Build.Add<Camera>(Host.Build.Node("UICamera"));
			var canvas = Host.Build.UiNode("Canvas").transform;
			// The GameController is made first, since the character, world, questions, countdown
			// and board below are each handed it.
			var game = Host.Build.Add<GameController>(Host.Build.Node("GameController"), g =>
			{
				g.UICamera = uiCamera;
				g.turnToRunCamDelay = TurnToRunDelay;
				g.baseSpeed = BaseSpeed;
				g.rampUpStartTime = RampUpTime;
			});

			// The kid in his lanes.
			var characterObject = Host.Build.Node("Character");
			game.character = Host.Build.Add<RunnerCharacter>(characterObject, c =>
			{
				c.gameController = game;
				c.characterSpeedMultiplier = 1f;
				// The left and right lanes sit at x -1 and 1; the kid is built inside this
				// callback, and BuildKid needs the game controller for the kid's trigger listener.
				c.leftLanePosition = -1f;
				c.rightLanePosition = 1f;
				c.spaceKid = BuildKid(characterObject.transform, game);
			});

			// The world, its bend and the sounds.
			var worldObject = Host.Build.Node("World");
			var curve = Host.Build.Add<CurveController>(worldObject, c =>
			{
				// The bend itself is a CurvedWorld_Controller on its own node; the curve
				// controller gets min and max pairs for X (-4 to -1), Y (0 to 2), hold (2 to 5)
				// and transition (2 to 4).
				c.curve = Host.Build.Add<CurvedWorld_Controller>(Host.Build.Node("CurvedWorld"));
				c.minX = -4f; c.maxX = -1f; c.minY = 0f; c.maxY = 2f;
				c.minHold = 2f; c.maxHold = 5f; c.minTransition = 2f; c.maxTransition = 4f;
			});
			// The world controller shares the World node with the curve controller and gets
			// obstacle distances between 12 and 25 with a variance of 3, and collectible distances
			// between 4 and 8.
			game.world = Host.Build.Add<WorldController>(worldObject, w =>
			{
				w.gameController = game;
				w.curveController = curve;
				w.backBufferZ = -10f;
				w.objectSpeedMultiplier = 1f;
				w.obstacleDistanceVariance = 3f;
				w.obstacleShrinkSpeed = 0.5f;
				w.obstacleMinDistance = 12f;
				w.obstacleMaxDistance = 25f;
				w.collectibleMinDistance = 4f;
				w.collectibleMaxDistance = 8f;
			});
			game.soundController = BuildSounds();
			game.questions = Host.Build.Add<QuestionsController>(Host.Build.Node("Questions"), q => q.gameController = game);

			// The HUD, shown once the run starts.
			var hud = Host.Build.UiNode("Hud", canvas);
			// The HUD node is the only entry of decoToHideIntro; score, clock, pause and power-up
			// buttons all hang from it, while the hearts sit straight on the canvas.
			game.decoToHideIntro = new[] { hud };
			game.score = Host.Build.Add<ScoreController>(Host.Build.UiNode("Score", hud.transform), s =>
			{
				s.coinAmount = CoinAmount; s.questionCorrectAmount = QuestionCorrectAmount; s.questionWrongAmount = QuestionWrongAmount;
				s.text = Host.Build.Label("ScoreText", s.transform);
			});
			game.timer = Host.Build.Add<ClockTimer>(Host.Build.UiNode("Clock", hud.transform), t =>
			{
				t.tickImageHolder = Host.Build.Picture("ClockTicks", t.transform);
				// Eleven tick sprites, named clock0 to clock10.
				t.tickSprites = new Sprite[11];
				for (int i = 0; i < t.tickSprites.Length; i++) t.tickSprites[i] = Art.Sprite("clock" + i);
				t.displayText = Host.Build.Label("ClockText", t.transform);
			});
			game.pauseButton = Host.Build.Button("PauseButton", hud.transform, game.togglePause).gameObject;
			// This button's Image is handed to BuildBoard below as the board's toggle button
			// image.
			var menuButton = Host.Build.Button("PowerupsButton", hud.transform, game.toggleWorldMenu);
			game.menuButton = menuButton.gameObject;
			game.lives = Host.Build.Add<LivesController>(Host.Build.UiNode("Lives", canvas), l =>
			{
				l.fullHeart = Art.Sprite("heart_full");
				l.emptyHeart = Art.Sprite("heart_empty");
				l.hearts = new[] { Host.Build.Picture("Heart0", l.transform), Host.Build.Picture("Heart1", l.transform), Host.Build.Picture("Heart2", l.transform) };
			});
			game.initialPlayButton = Host.Build.Button("PlayButton", canvas, game.StartIntro, "Play").gameObject;
			game.countdown = Host.Build.Add<CountdownController>(Host.Build.UiNode("Countdown", canvas), c =>
			{
				c.gameController = game;
				c.image = Host.Build.Picture("CountdownImage", c.transform);
				// Four sprites in order 3, 2, 1, go, over a total time of CountdownTime, 2; when
				// the countdown finishes, the persistent listener calls game.countdownFinished.
				c.numbers = new[] { Art.Sprite("countdown_3"), Art.Sprite("countdown_2"), Art.Sprite("countdown_1"), Art.Sprite("countdown_go") };
				c.totalTime = CountdownTime;
				c.OnCountdownFinished.HostAddPersistentListener((UnityAction)game.countdownFinished);
			});

			// The pause overlay and its help pages.
			game.pauseOverlay = Host.Build.UiNode("PauseOverlay", canvas);
			// The overlay node is both game.pauseOverlay and the PauseController's object; its
			// help labels, one per mission, share a HelpWindows node, and its Help button goes to
			// the pause controller's toggleHelp, while Resume and Home go to the game.
			var pause = Host.Build.Add<PauseController>(game.pauseOverlay, p =>
			{
				p.helpWindows = Host.Build.UiNode("HelpWindows", p.transform);
				p.helpDay = Host.Build.Label("HelpDay", p.helpWindows.transform, "Day: find your way in the dark, collect what the question asks.").gameObject;
				p.helpWeek = Host.Build.Label("HelpWeek", p.helpWindows.transform, "Week: run through the days of the week to Shabbos.").gameObject;
				p.helpMonth = Host.Build.Label("HelpMonth", p.helpWindows.transform, "Month: fly with the moon through its phases.").gameObject;
				p.helpYear = Host.Build.Label("HelpYear", p.helpWindows.transform, "Year: run through the seasons of the year.").gameObject;
			});
			Host.Build.Button("ResumeButton", game.pauseOverlay.transform, game.togglePause, "Resume");
			Host.Build.Button("HelpButton", game.pauseOverlay.transform, pause.toggleHelp, "Help");
			Host.Build.Button("HomeButton", game.pauseOverlay.transform, game.GoToHomeScene, "Home");

			game.menuController = BuildBoard(game, menuButton.GetComponent<Image>());

			// Game over: HOME's highscores panel when signed in, the score alone in instant play.
			var api = Home.ApiWindow(canvas);
			// Both game-over panels get the same Replay and Home buttons: Home's highscores panel,
			// built with the api window and null as its last argument, and a bare panel with one
			// score label for instant play.
			game.highscores = Home.BuildHighscores(canvas, api, null);
			GameOverButtons(game, game.highscores.transform);
			game.highscores_InstantPlay = Host.Build.UiNode("InstantPlayScore", canvas);
			game.highscores_InstantPlayText = Host.Build.Label("InstantPlayScoreText", game.highscores_InstantPlay.transform);
			GameOverButtons(game, game.highscores_InstantPlay.transform);
		}

		static void GameOverButtons(GameController game, Transform panel)
		{
			Host.Build.Button("ReplayButton", panel, game.Replay, "Replay");
			Host.Build.Button("GoHomeButton", panel, game.GoToHomeScene, "Home");
		}

		/// <summary>
		/// The kid with his collider and model animator states; a hit goes to the game controller.
		/// The collider hangs from the kid, not his model, which the month lowers for its flight.
		/// </summary>
		static SpaceKid BuildKid(Transform parent, GameController game)
		{
			var kid = Kid.Create(parent, CharacterType.Kid);
			// A 0.4 × 1 × 0.4 box centred 0.6 up, so at rest it spans y 0.1 to 1.1 on the collider
			// node.
			var collider = Host.Build.Node("KidCollider", kid.transform).transform;
			Host.Build.Add<BoxCollider>(collider.gameObject, b => { b.center = new Vector3(0, 0.6f, 0); b.size = new Vector3(0.4f, 1f, 0.4f); });
			// Every trigger the kid reports is passed to game.OnTriggeredWithKid through a
			// persistent listener.
			kid.OnColliderTrigger.HostAddPersistentListener((UnityAction<Collider>)game.OnTriggeredWithKid);
			var a = kid.modelAnimator;
			// IDLE and RUN give the collider's move zero at both ends, JUMP +0.5 and DUCK -0.5, so
			// the box spans y 0.6 to 1.6 while jumping and -0.4 to 0.6 while ducking.
			a.HostAddState("IDLE", 2f).HostMove(collider, Vector3.zero, Vector3.zero);
			a.HostAddState("WAVE", 1f, "TURN");
			var turn = a.HostAddState("TURN", 0.5f, "RUN");
			turn.behaviours.Add(Kid.Events(CharacterType.Kid, "turnToRunStart"));
			turn.behaviours.Add(Kid.Events(CharacterType.HUMAN, onEnd: "turnToRunFinished"));
			a.HostAddState("RUN", 0.7f).HostMove(collider, Vector3.zero, Vector3.zero);
			// JUMP, DUCK and SPUNOUT each carry a HUMAN event behaviour whose onEnd names
			// JumpFinished, DuckFinished or SpunOutFinished; DODGE_LEFT and DODGE_RIGHT carry none
			// and leave the collider alone.
			a.HostAddState("JUMP", 0.8f, "RUN").HostMove(collider, JumpLift, JumpLift).behaviours.Add(Kid.Events(CharacterType.HUMAN, onEnd: "JumpFinished"));
			a.HostAddState("DUCK", 0.8f, "RUN").HostMove(collider, DuckDrop, DuckDrop).behaviours.Add(Kid.Events(CharacterType.HUMAN, onEnd: "DuckFinished"));
			a.HostAddState("DODGE_LEFT", 0.3f, "RUN");
			a.HostAddState("DODGE_RIGHT", 0.3f, "RUN");
			a.HostAddState("SPUNOUT", 1f, "RUN").behaviours.Add(Kid.Events(CharacterType.HUMAN, onEnd: "SpunOutFinished"));
			a.HostAddState("PAUSE", 1f);
			a.HostAddState("GENERIC", 1f);
			// One 2-second outro per mission, OUTRO-DAY to OUTRO-YEAR, named from the same mission
			// names Missions.cs keys its content by; the container animator has only IDLE and
			// OUTRO-WEEK.
			foreach (var mission in new[] { "DAY", "WEEK", "MONTH", "YEAR" }) a.HostAddState("OUTRO-" + mission, 2f);
			kid.containerAnimator.HostAddState("IDLE", 1f);
			kid.containerAnimator.HostAddState("OUTRO-WEEK", 2f);
			return kid;
		}

		/// <summary>
		/// Six sequencers under one Sounds node, of which only MusicSequencer and
		/// CharacterLoopSequencer loop; every clip is then set on the same SoundController.
		/// </summary>
		static SoundController BuildSounds()
		{
			var go = Host.Build.Node("Sounds");
			var t = go.transform;
			return Host.Build.Add<SoundController>(go, s =>
			{
				s.fx = Sequencer("FxSequencer", t);
				s.characterFx = Sequencer("CharacterFxSequencer", t);
				s.questions = Sequencer("QuestionsSequencer", t);
				s.bgLoop = Sequencer("MusicSequencer", t, true);
				s.characterLoop = Sequencer("CharacterLoopSequencer", t, true);
				s.countdown = Sequencer("CountdownSequencer", t);
				s.FX_RING_COLLECTIBLES_FLY = Art.Clip("ring_collectibles_fly", 1f);
				s.FX_BARRIER_HIT_LOST_LIFE = Art.Clip("barrier_hit_lost_life", 0.5f);
				s.FX_LOST_ALL_LIVES = Art.Clip("lost_all_lives", 1.5f);
				s.FX_COIN_COLLECT = Art.Clip("coin_collect", 0.3f);
				s.FX_COLLECTIBLE_CORRECT = Art.Clip("collectible_correct", 0.5f);
				s.FX_COLLECTIBLE_WRONG = Art.Clip("collectible_wrong", 0.5f);
				s.FX_POWERUP_BOARD_OPEN = Art.Clip("powerup_board_open", 0.5f);
				s.FX_POWERUP_BOARD_BUTTON = Art.Clip("powerup_board_button", 0.3f);
				s.FX_COLLECTIBLE_MONTH_CORRECT = Art.Clip("collectible_month_correct", 0.5f);
				s.FX_OBSTACLE_SLIP_RAIN = Art.Clip("obstacle_slip_rain", 0.5f);
				s.FX_OBSTACLE_SLIP_SNOW = Art.Clip("obstacle_slip_snow", 0.5f);
				s.CHARACTER_FX_SLIDE = Art.Clip("slide", 0.4f);
				s.CHARACTER_FX_JUMP = Art.Clip("jump", 0.4f);
				s.CHARACTER_FX_JUMP_SUPER = Art.Clip("jump_super", 0.4f);
				s.CHARACTER_FX_JUMP_JETPACK = Art.Clip("jump_jetpack", 0.4f);
				s.CHARACTER_FX_DODGE = Art.Clip("dodge", 0.3f);
				s.BG_LOOP_BACKGROUND_MUSIC_DAY = Art.Clip("music_day", 60f);
				s.BG_LOOP_BACKGROUND_MUSIC_WEEK = Art.Clip("music_week", 60f);
				s.BG_LOOP_BACKGROUND_MUSIC_MONTH = Art.Clip("music_month", 60f);
				s.BG_LOOP_BACKGROUND_MUSIC_YEAR = Art.Clip("music_year", 60f);
				s.CHARACTER_LOOP_FLY_WOBBLY = Art.Clip("fly_wobbly", 2f);
				s.CHARACTER_LOOP_FLY_JETPACK = Art.Clip("fly_jetpack", 2f);
				s.CHARACTER_LOOP_RUN_SHIELD = Art.Clip("run_shield", 2f);
				s.COUNTDOWN_BEEP = Art.Clip("countdown_beep", 0.2f);
				s.COUNTDOWN_GO = Art.Clip("countdown_go", 0.4f);
			});
		}

		/// <summary>
		/// The power-up board: 3D buttons two units in front of the mission camera (at 0, 2, -5,
		/// looking along z), clicked through it; its animator opens and closes the screen.
		/// </summary>
		static MenuController BuildBoard(GameController game, Image toggleButtonImage)
		{
			// The board node carries the screen animator and the MenuAnimatorDispatcher, while the
			// MenuController sits on a separate PowerupMenu node and only refers to them; BoardUI,
			// parent of every 3D button, is a child of the board.
			var board = Host.Build.Node("PowerupBoard");
			var menu = Host.Build.Add<MenuController>(Host.Build.Node("PowerupMenu"), m =>
			{
				m.gameController = game;
				m.toggleButtonImage = toggleButtonImage;
				m.screenAnimator = Host.Build.Add<Animator>(board);
				m.menuUI = Host.Build.Node("BoardUI", board.transform);
			});
			Host.Build.Add<MenuAnimatorDispatcher>(board, d => d.menuController = menu);
			menu.screenAnimator.HostAddState("Closed", 1f);
			// Open lasts 0.5 and sends ShowScreen at its end; Close goes on to Closed.
			menu.screenAnimator.HostAddState("Open", 0.5f).events.Add((1f, "ShowScreen", null));
			menu.screenAnimator.HostAddState("Close", 0.5f, "Closed");

			var ui = menu.menuUI.transform;
			// Each 3D button is placed at z -3, two units in front of the mission camera at z -5,
			// with a thin 0.3 × 0.3 × 0.05 box for clicks and a material named after the button;
			// its onTouchStart calls onTouch through a persistent listener.
			T Button3D<T>(string name, float x, float y, UnityAction onTouch) where T : Button3D
			{
				var go = Host.Build.Node(name, ui);
				go.transform.position = new Vector3(x, y, -3f);
				Host.Build.Add<BoxCollider>(go, b => b.size = new Vector3(0.3f, 0.3f, 0.05f));
				Host.Build.Add<MeshRenderer>(go, r => r.sharedMaterial = Art.Material(name));
				return Host.Build.Add<T>(go, b => b.onTouchStart.HostAddPersistentListener(onTouch));
			}
			// The four power-up buttons sit in a row at y 2.3, 0.3 above the camera's height, at x
			// -0.6, -0.2, 0.2 and 0.6, 0.4 apart; each gets locked, active and inactive textures
			// named from its power-up, as "flashlight_locked".
			MenuButton Powerup(string name, string powerup, float x) => Button3D<MenuButton>(name, x, 2.3f, () => menu.PowerupSelected(powerup)).Also(b =>
			{
				b.lockedTexture = Texture(powerup + "_locked");
				b.unlockedAndActiveTexture = Texture(powerup + "_active");
				b.unlockedAndInactiveTexture = Texture(powerup + "_inactive");
			});
			menu.powerupFlashlightButton = Powerup("FlashlightButton", "flashlight", -0.6f);
			menu.powerupJetpackButton = Powerup("JetpackButton", "jetpack", -0.2f);
			menu.powerupShoesButton = Powerup("ShoesButton", "shoes", 0.2f);
			menu.powerupShieldButton = Powerup("ShieldButton", "shield", 0.6f);
			// The quest button sits below the row at (0, 1.8), and only its renderer is kept; the
			// close button at (0.6, 1.6) calls toggleWorldMenu, as the HUD's power-up button does.
			menu.questButtonRenderer = Button3D<Button3D>("QuestButton", 0f, 1.8f, menu.QuestSelected).GetComponent<MeshRenderer>();
			Button3D<Button3D>("BoardCloseButton", 0.6f, 1.6f, game.toggleWorldMenu);
			// Each mission's quest media is named from the lower-case mission, as
			// "quest_day_locked", "quest_day_unlocked" and "hint_day".
			MenuController.StateMedia Media(string mission) => new MenuController.StateMedia
			{
				textureLocked = Texture("quest_" + mission + "_locked"),
				textureUnlocked = Texture("quest_" + mission + "_unlocked"),
				audioLocked = Art.Clip("hint_" + mission, 2f),
			};
			menu.dayMedia = Media("day");
			menu.weekMedia = Media("week");
			menu.monthMedia = Media("month");
			menu.yearMedia = Media("year");
			return menu;
		}

		/// <summary>
		/// Runs set on the value and returns that same value, so Powerup can configure its button
		/// inline in one expression.
		/// </summary>
		static T Also<T>(this T value, System.Action<T> set) { set(value); return value; }
	}
}
