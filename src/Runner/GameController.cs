/*
 * Drives one runner session. Start picks or spawns a mission, sets up the world, timer, questions
 * and UI, then opens in one of two ways: with the intro wave (play button, StartIntro, then the
 * kid's turnToRunStart clip event ramping up speed) or with a countdown. Both openings end in
 * preRunFinished, which hands input to the player. Collisions reported through OnTriggeredWithKid
 * change lives, score and questions and return pieces to the world's pools, and losing the last
 * life calls GameOver. Pause and the menu share internalPauseWorld, and updatePowerup keeps the
 * kid's visuals and sounds in step with the global powerup flags.
 */
using PRIVIVEX.Utils;
using UnityEngine;
using PRIVIVEX.Character;
using UnityEngine.UI;
using PRIVIVEX.Runner.Mission;
using PRIVIVEX.Runner.Character;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using PRIVIVEX.Runner.Questions;
using PRIVIVEX.Runner.Lives;
using PRIVIVEX.Interactions;
using PRIVIVEX.Runner.Score;
using PRIVIVEX.Runner.World;
using DG.Tweening;
using PRIVIVEX.Highscores;
using PRIVIVEX.Runner.Countdown;
using PRIVIVEX.Runner.Menu;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace PRIVIVEX.Runner
{
	/// <summary>
	/// Inspector debug switches that GameController reads in many places; Awake runs Sanitize
	/// before any of them are read.
	/// </summary>
	[System.Serializable]
	public class DebugSettings {
		public MISSION mission;
		public MissionController liveDebugMission;
		public bool globalOff;
		public bool skipWave;
		public bool skipAllCollisions;
		public bool overrideStartTime;
		public float startTime;
		public bool passThroughObstacles;
		public bool testGameOver;
		public int testGameOverHighScore;
		public bool useJsonConfig;
		public TextAsset jsonConfig;
		public bool nullGame;
		public bool allCollectiblesCentered;
		public bool overrideSkySpeedMultiplier;
		public float skySpeedMultiplier;
		public bool jumpToShabbos;
		public bool skipCountdown;
		public bool noCollectibles;
		public float obstacleStaticDistance;
		public bool hintPowerup;
		public bool setPowerupFlashlight;
		public bool setPowerupShoes;
		public bool setPowerupJetpack;
		public bool setPowerupShield;

		/// <summary>
		/// When debugging is off globally or for this instance, every switch that changes behaviour
		/// is cleared. startTime, skySpeedMultiplier, jsonConfig and testGameOverHighScore keep
		/// their values, but they go unused because their enabling flags are now false. Otherwise
		/// only jumpToShabbos is acted on, and it becomes a start-time override.
		/// </summary>
		public void Sanitize() {
			if (Globals.DEBUG_OFF || globalOff) {
				mission = MISSION.NONE;
				liveDebugMission = null;
				skipAllCollisions = false;
				skipWave = false;
				allCollectiblesCentered = false;
				nullGame = false;
				useJsonConfig = false;
				testGameOver = false;
				passThroughObstacles = false;
				overrideSkySpeedMultiplier = false;
				overrideStartTime = false;
				jumpToShabbos = false;
				noCollectibles = false;
				setPowerupFlashlight = false;
				setPowerupShoes = false;
				setPowerupJetpack = false;
				setPowerupShield = false;
				skipCountdown = false;
				hintPowerup = false;
				obstacleStaticDistance = -1f;
			} else {
				if (jumpToShabbos) {
					// Both the debug mission and the global mission are checked because Sanitize
					// runs in Awake, before Start copies debugSettings.mission into
					// Globals.currentMission.
					if (mission == MISSION.WEEK || Globals.currentMission == MISSION.WEEK) {
						startTime = WeekMissionController.ShabbosStartTimeDebug;
						overrideStartTime = true;
					}
				}
			}
		}
	}

	public class GameController : MonoBehaviour
	{
		public Image powerupIcon;
		public Camera UICamera;
		public PRIVIVEX.Runner.Character.CharacterController character;
		public WorldController world;
		public SoundController soundController;
		public LivesController lives;
		public HighscoresController highscores;
		public QuestionsController questions;
		public ClockTimer timer;
		public ScoreController score;
		public CountdownController countdown;
		public GameObject[] decoToHideIntro;
		public GameObject pauseOverlay;
		public GameObject pauseButton;
		public GameObject menuButton;
		public GameObject initialPlayButton;
		public GameObject highscores_InstantPlay;
		public Text highscores_InstantPlayText;
		public MenuController menuController;
		[Tooltip("The delay between when the character turns to run and the camera move starts")]
		public float turnToRunCamDelay;
		[Tooltip("Base speed for all movement")]
		public float baseSpeed;
		[Tooltip("Amount of time to ramp up start speed (from 0.0 to baseSpeed)")]
		public float rampUpStartTime;
		public DebugSettings debugSettings;
		[HideInInspector]
		public MissionController missionController;

		/// <summary>
		/// Copy of the inspector baseSpeed, taken in Awake. The speed setter overwrites baseSpeed
		/// (0 before the run and while paused), so every resume and every ramp returns to this
		/// value.
		/// </summary>
		private float configuredBaseSpeed;
		private float runTime;

		/// <summary>
		/// Start sets this to request one deferred opening action. Update handles it on the next
		/// frame and resets it to NONE, so the action is scheduled only once.
		/// </summary>
		private enum GRACEMODE {
			NONE,
			INTRO,
			COUNTDOWN
		}
		private GRACEMODE graceMode = GRACEMODE.NONE;

		/// <summary>
		/// The clip event is static, so the handler is removed in OnDisable; otherwise a disabled
		/// or destroyed controller would keep receiving kid animation events.
		/// </summary>
		void OnEnable() {
			CharacterStateMachine.OnClipStartString += HandleClipEventSimpleString;
		}
		void OnDisable() {
			CharacterStateMachine.OnClipStartString -= HandleClipEventSimpleString;
		}

		void Awake() {
			debugSettings.Sanitize();
			configuredBaseSpeed = baseSpeed;
		}

		void Start()
		{
			// With nullGame the scene is left untouched: no mission is spawned, missionController
			// stays unset, and OnTriggeredWithKid ignores collisions too.
			if (debugSettings.nullGame) {
				return;
			}
			foreach (GameObject go in decoToHideIntro) {
				go.SetActive(false);
			}
			if (debugSettings.setPowerupFlashlight) {
				Globals.runnerActivatedPowerups[POWERUP.FLASHLIGHT] = true;
			}
			if (debugSettings.setPowerupShoes) {
				Globals.runnerActivatedPowerups[POWERUP.SHOES] = true;
			}
			if (debugSettings.setPowerupJetpack) {
				Globals.runnerActivatedPowerups[POWERUP.JETPACK] = true;
			}
			if (debugSettings.setPowerupShield) {
				Globals.runnerActivatedPowerups[POWERUP.SHIELD] = true;
			}
			// A live debug mission already in the scene is used as it is, and the global mission
			// is taken from its type. Otherwise a prefab matching Globals.currentMission is loaded
			// from Resources, after the debug mission has had the chance to override that value.
			if (debugSettings.liveDebugMission != null) {
				missionController = debugSettings.liveDebugMission;
				if (missionController is DayMissionController) {
					Globals.currentMission = MISSION.DAY;
				} else if (missionController is WeekMissionController) {
					Globals.currentMission = MISSION.WEEK;
				} else if (missionController is MonthMissionController) {
					Globals.currentMission = MISSION.MONTH;
				} else if (missionController is YearMissionController) {
					Globals.currentMission = MISSION.YEAR;
				}
			} else {
				// Activate mission
				if (debugSettings.mission != MISSION.NONE) {
					Globals.currentMission = debugSettings.mission;
				}
				GameObject go = null;
				switch (Globals.currentMission)
				{
				case MISSION.DAY:
					go = Instantiate(Resources.Load("Ji/Runner/RUNNER-DAY")) as GameObject;
					break;
				case MISSION.WEEK:
					go = Instantiate(Resources.Load("Ji/Runner/RUNNER-WEEK")) as GameObject;
					break;
				case MISSION.MONTH:
					go = Instantiate(Resources.Load("Ji/Runner/RUNNER-MONTH")) as GameObject;
					break;
				case MISSION.YEAR:
					go = Instantiate(Resources.Load("Ji/Runner/RUNNER-YEAR")) as GameObject;
					break;
				}
				missionController = go.GetComponent<MissionController>();
			}
			if (debugSettings.overrideSkySpeedMultiplier) {
				world.skySpeedMultiplier = debugSettings.skySpeedMultiplier;
			} else {
				world.skySpeedMultiplier = missionController.skySpeedMultiplier;
			}

			// Activate visuals
			pauseOverlay.SetActive(false);
			highscores.gameObject.SetActive(false);
			highscores_InstantPlay.SetActive(false);
			countdown.gameObject.SetActive(false);
			initialPlayButton.SetActive(false);

			// The order is the common setup, then turning off the "question" and "header" prefab
			// ids in the pools, then the mission-specific setup.
			missionController.CommonVisualSetup(this);

			missionController.collectiblesPool.togglePrefabById("question", false);
			missionController.decorationsPool.togglePrefabById("header", false);

			missionController.VisualSetup();

			// Tell core game components to operate
			world.StartControllers();

			Analytics.CustomEvent("RUNNER_SCENE_START", new Dictionary<string, object> {
				{"mission", Globals.currentMission.ToString()}
			});

			// Initialize JSON data
			if (debugSettings.useJsonConfig) {
				// The config is parsed from the debug asset or from the mission's own text asset.
				// With noCollectibles set, questions.ProcessJson is skipped entirely.
				missionController.jsonConfig = JSON.Parse(debugSettings.jsonConfig.text) as JSONClass;
			} else {
				missionController.jsonConfig = JSON.Parse(missionController.jsonConfigText.text) as JSONClass;
			}
			if (!debugSettings.noCollectibles) {
				questions.ProcessJson();
			}
			timer.Setup(missionController.timerDisplayAmount, missionController.timerReverse);

			// Initial camera state
			character.ResetToIdle();
			// Input stays off and speed stays 0 until preRunFinished. Only the flashlight is
			// applied here, so the scene's ambient light matches that powerup from the first
			// frame.
			character.doProcessInput = false;
			speed = 0f;
			updatePowerup(POWERUP.FLASHLIGHT);

			runTime = Globals.runnerStartTime;

			if (debugSettings.overrideStartTime) {
				runTime = debugSettings.startTime;
			}
			// runTime seeds the world's animation position, so a nonzero value starts the run
			// partway along.
			world.currentAnimationPerc = runTime;
			// A start time of exactly 0 without skipWave gives the full intro, with the play
			// button waiting for StartIntro. Any other start, such as a runnerStartTime of 0.5 or
			// a debug start time, cuts straight to the running camera at full configured speed. It
			// then either opens a countdown or, with skipCountdown, finishes the pre-run after 1
			// second.
			if (runTime == 0f && !debugSettings.skipWave) {
				initialPlayButton.SetActive(true);
				graceMode = GRACEMODE.INTRO;
			} else {
				// Skip intro image
				missionController.intro.Hide();

				// Cut the beginning camera animation
				missionController.cameraAnimator.Play("RunningStatic");

				rampIntroSpeed(configuredBaseSpeed);

				world.active = true;
				character.state = ActionState.RUN;
				if (debugSettings.skipCountdown) {
					// RUN is set again inside the delayed call, then countdownFinished leads
					// straight to preRunFinished.
					DOVirtual.DelayedCall(1f, () => {
						character.state = ActionState.RUN;
						countdownFinished();
					});
				} else {
					graceMode = GRACEMODE.COUNTDOWN;
				}
			}
		}

		void Update()
		{
			if (graceMode != GRACEMODE.NONE) {
				if (graceMode == GRACEMODE.INTRO) {
					// Only one delayed call is queued per request, because graceMode is cleared
					// right after; the countdown is shown 0.3 seconds later.
					DOVirtual.DelayedCall(0.3f, missionController.intro.PlayAudio);
				} else if (graceMode == GRACEMODE.COUNTDOWN) {
					DOVirtual.DelayedCall(0.3f, () => {
						
						countdown.gameObject.SetActive(true);
						countdown.DoCountdown(true);
					});
				}
				graceMode = GRACEMODE.NONE;
			}
		}

		public void StartIntro() {
			// Hides the play button, stops the intro audio that Update started, starts the mission
			// music and plays the wave. The camera animator is frozen at the start of WaveIntro
			// for 3 seconds before it runs. The run itself begins later, from the kid's
			// turnToRunStart clip event.
			initialPlayButton.SetActive(false);
			missionController.intro.StopAudio();
			startMissionMusic(); // play mission song
			character.state = ActionState.WAVE;
			missionController.cameraAnimator.Play("WaveIntro", -1, 0f);

			// bake in a little PAUSE at the start to synchronize the actions and sounds
			missionController.cameraAnimator.speed = 0f;
			DOVirtual.DelayedCall(3f, () => {
				missionController.cameraAnimator.speed = 1f;
			});
		}

		public void GoToHomeScene() {
			Globals.currentScene = CALENDARSCENE.HOME;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		/// <summary>
		/// Like GoToHomeScene, this goes through the loader scene with Globals.currentScene naming
		/// the target; the runner globals are first reset through SetRunnerDefaults.
		/// </summary>
		public void Replay() {
			Analytics.CustomEvent("RUNNER_REPLAY", new Dictionary<string, object> {
				{"mission", Globals.currentMission.ToString()}
			});
			Globals.SetRunnerDefaults();
			Globals.currentScene = CALENDARSCENE.RUNNER;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}

		/// <summary>
		/// Write-only switch for the decoToHideIntro objects. They are hidden in Start, shown by
		/// preRunFinished and hidden again while paused or during a cutscene.
		/// </summary>
		private bool uiObjectsVisible {
			set {
				foreach (GameObject go in decoToHideIntro) {
					go.SetActive(value);
				}
			}
		}

		private void HandleClipEventSimpleString(CharacterType characterType, string dataString) {
			if (characterType == CharacterType.Kid) {
				switch (dataString) {
				case "turnToRunStart":
					// The camera move waits turnToRunCamDelay seconds after the turn begins. Speed
					// is then tweened from the current baseSpeed (0 after Start) to
					// configuredBaseSpeed over rampUpStartTime seconds, each step going through
					// rampIntroSpeed. For example, with 10 and 2, speed climbs from 0 to 10 over 2
					// seconds, and preRunFinished runs when the tween completes.
					DOVirtual.DelayedCall(turnToRunCamDelay, () => {
						world.active = true;
						DOVirtual.Float(baseSpeed, configuredBaseSpeed, rampUpStartTime, rampIntroSpeed).OnComplete(() => {
							preRunFinished();
						});
						missionController.cameraAnimator.SetTrigger("WaveFinished");
						missionController.intro.FlyOutImages();
					});
					break;
				}
			}
		}

		/// <summary>
		/// Shared end of the countdown path; the intro path reaches preRunFinished from the ramp
		/// tween instead.
		/// </summary>
		public void countdownFinished() {
			preRunFinished();
		}

		private void startMissionMusic() {
			// The song starts only when bgLoop is idle, so the calls from StartIntro,
			// preRunFinished and unpausing do not restart a song already running.
			if (!soundController.bgLoop.isPlaying) {
				switch (Globals.currentMission) {
				case MISSION.DAY:
					soundController.Play(SoundController.BG_LOOP.BACKGROUND_MUSIC_DAY);
					break;
				case MISSION.WEEK:
					soundController.Play(SoundController.BG_LOOP.BACKGROUND_MUSIC_WEEK);
					break;
				case MISSION.MONTH:
					soundController.Play(SoundController.BG_LOOP.BACKGROUND_MUSIC_MONTH);
					break;
				case MISSION.YEAR:
					soundController.Play(SoundController.BG_LOOP.BACKGROUND_MUSIC_YEAR);
					break;
				}
			}
		}

		/// <summary>
		/// Ends both opening paths. It hides the countdown, enables input, applies all four powerup
		/// flags to the kid, and turns on world objects and the UI decorations. Debug flags can
		/// then end the game at once or show a hint.
		/// </summary>
		private void preRunFinished() {
			countdown.gameObject.SetActive(false);

			character.doProcessInput = true;
			updatePowerup(POWERUP.FLASHLIGHT);
			updatePowerup(POWERUP.JETPACK);
			updatePowerup(POWERUP.SHIELD);
			updatePowerup(POWERUP.SHOES);

			startMissionMusic();

			world.objectsEnabled = true;
			uiObjectsVisible = true;

			if (debugSettings.testGameOver) {
				GameOver();
			} else if (debugSettings.hintPowerup) {
				menuController.Hint();
			}
		}

		public void updatePowerup(POWERUP pType) {
			// Applies one powerup's current global flag to the kid's model, the lighting and the
			// character sound loop, then lets the mission react through
			// missionController.updatePowerup.
			bool isActive = Globals.runnerActivatedPowerups[pType];

			if (pType == POWERUP.FLASHLIGHT) {
				character.spaceKid.ToggleFlashlight (isActive);
				// Only in DAY does the flashlight decide the ambient light: 0.4 with it, 0
				// without. Other missions always use 1. DynamicGI.UpdateEnvironment then
				// recomputes the ambient lighting from the new intensity.
				if (Globals.currentMission == MISSION.DAY) {
					if (isActive) {
						RenderSettings.ambientIntensity = 0.4f;
					} else {
						RenderSettings.ambientIntensity = 0f;
					}
				} else {
					RenderSettings.ambientIntensity = 1f;
				}
				DynamicGI.UpdateEnvironment();
			} else if (pType == POWERUP.SHOES) {
				if (isActive) {
					character.spaceKid.modelAnimator.SetFloat("SUPERJUMPBLEND", 1f);
				} else {
					character.spaceKid.modelAnimator.SetFloat("SUPERJUMPBLEND", 0f);
				}
			} else if (pType == POWERUP.JETPACK) {
				character.spaceKid.ToggleJetpack (isActive);
				if (isActive) {
					soundController.Play(SoundController.CHARACTER_LOOP.FLY_JETPACK);
					character.spaceKid.modelAnimator.SetFloat ("FLYBLEND", 0.5f);
				} else {
					// FLY_WOBBLY
					if (Globals.currentMission == MISSION.MONTH) {
						soundController.Play (SoundController.CHARACTER_LOOP.FLY_WOBBLY);
						character.spaceKid.modelAnimator.SetFloat ("FLYBLEND", 1f);
					} else {
						if (Globals.runnerActivatedPowerups [POWERUP.SHIELD]) {
							soundController.Play (SoundController.CHARACTER_LOOP.RUN_SHIELD);
						} else {
							soundController.characterLoop.StopSequence();
						}
						character.spaceKid.modelAnimator.SetFloat ("FLYBLEND", 0f);
					}

				}
			} else if (pType == POWERUP.SHIELD) {
				// In MONTH the shield leaves the character loop alone, while in other missions it
				// starts or stops it; the shield model is toggled in every mission.
				if (Globals.currentMission != MISSION.MONTH) {
					// FLY_WOBBLY stays on if obtained during shield
					if (isActive) {
						soundController.Play (SoundController.CHARACTER_LOOP.RUN_SHIELD);
					} else {
						soundController.characterLoop.StopSequence();
					}
				}
				character.spaceKid.ToggleShield (isActive);
			}
			missionController.updatePowerup(pType);
		}

		public void toggleWorldMenu() {
			worldMenuOpen = !worldMenuOpen;
		}

		/// <summary>
		/// Menu state is read back from menuController.active and is not stored here. Opening
		/// pauses the world, hides the pause and menu buttons and logs an event; closing restores
		/// speed and both buttons.
		/// </summary>
		private bool worldMenuOpen {
			get {
				return menuController.active;
			}
			set {
				if (value) {
					Analytics.CustomEvent("RUNNER_MENU_OPEN", new Dictionary<string, object> {
						{"mission", Globals.currentMission.ToString()}
					});
				}
				internalPauseWorld(value);
				pauseButton.SetActive(!value);
				menuController.active = value;
				menuButton.SetActive(!value);
			}
		}

		public void togglePause() {
			isPaused = !isPaused;
		}

		/// <summary>
		/// The pause state is the pause overlay's own active flag. Pausing zeroes speed, hides the
		/// UI decorations and stops the background music; unpausing restarts the mission music if
		/// bgLoop is idle.
		/// </summary>
		private bool isPaused {
			get {
				return pauseOverlay.activeSelf;
			}
			set {
				internalPauseWorld(value);
				pauseOverlay.SetActive(value);
				uiObjectsVisible = !value;

				if (value) {
					soundController.bgLoop.StopSequence();
					Analytics.CustomEvent("RUNNER_PAUSED", new Dictionary<string, object> {
						{"mission", Globals.currentMission.ToString()}
					});
				} else {
					startMissionMusic();
				}
			}
		}

		/// <summary>
		/// Shared by pause and the menu. Resuming always sets configuredBaseSpeed and the RUN
		/// state, whatever speed or state was in effect before.
		/// </summary>
		private void internalPauseWorld(bool flag) {
			if (flag) {
				speed = 0f;
				character.state = ActionState.PAUSE;
			} else {
				speed = configuredBaseSpeed;
				character.state = ActionState.RUN;
			}
			world.active = !flag;
		}

		public float speed {
			set {
				// Write-only: stores the value in baseSpeed, then asks the sky and the character
				// to refresh their speeds.
				baseSpeed = value;
				world.RefreshSkyAnimationSpeed(); // needs to be called before character refreshes speeds
				character.RefreshSpeed();
			}
		}
		/// <summary>
		/// Wrapper that lets DOVirtual.Float drive the write-only speed property as its per-step
		/// callback.
		/// </summary>
		private void rampIntroSpeed(float inSpeed) {
			speed = inSpeed;
		}

		public List<BasePiece> GetPiecesInFrontOfKid(MultiWeightedObjectPool multiPool) {
			// Overload for a single pool: wraps it in an array and uses a threshold of 0.
			return GetPiecesInFrontOfKid(new MultiWeightedObjectPool[] {multiPool});
		}

		public List<BasePiece> GetPiecesInFrontOfKid(MultiWeightedObjectPool[] multiPools) {
			return GetPiecesInFrontOfKid(multiPools, 0f);
		}

		/// <summary>
		/// Collects pieces whose z is more than threshhold ahead of the kid and sorts them nearest
		/// first by z. Objects without a BasePiece are left out.
		/// </summary>
		public List<BasePiece> GetPiecesInFrontOfKid(MultiWeightedObjectPool[] multiPools, float threshhold) {
			List<BasePiece> basePieces = new List<BasePiece>();
			foreach (MultiWeightedObjectPool multiPool in multiPools) {
				List<GameObject>[] objs = multiPool.GetListObjectsInUse();
				foreach (List<GameObject> objList in objs) {
					foreach (GameObject go in objList) {
						BasePiece piece = go.GetComponent<BasePiece>();
						// Example: with the kid at z 3, a threshold of 4 and in-use pieces at z
						// 12, 5 and 8, the cut-off is 7. The piece at 5 is dropped and the result
						// is 8, then 12. A piece at exactly 7 is also dropped, because the test is
						// strict.
						if (go.transform.position.z > character.spaceKid.transform.position.z + threshhold && piece != null) {
							basePieces.Add(piece);
						}
					}
				}
			}
			basePieces.Sort(delegate(BasePiece objA, BasePiece objB)
				{
					return objA.transform.position.z.CompareTo(objB.transform.position.z);
				});
			return basePieces;
		}

		public void HandleAnimationEventString(string dataString) {

		}

		public void OnTriggeredWithKid(Collider targetCollider) {
			// In these debug modes collisions are ignored entirely, so nothing is returned to the
			// pool either.
			if (debugSettings.nullGame || debugSettings.skipAllCollisions) {
				return;
			}
			BasePiece basePiece = targetCollider.gameObject.GetComponent<BasePiece>();
			// Plain obstacles cost a life unless passThroughObstacles is set. Snow and water only
			// matter without an active shield, and then they make the kid slip and show a hint.
			// Other special types have no effect, but the piece is still returned.
			if (basePiece is ObstaclePiece) {
				ObstaclePiece op = basePiece as ObstaclePiece;
				if (op.specialType == ObstaclePiece.SPECIALTYPE.NONE) {
					if (!debugSettings.passThroughObstacles) {
						lives.LostLife();
						Analytics.CustomEvent("RUNNER_HIT_BARRIER", new Dictionary<string, object> {
							{"mission", Globals.currentMission.ToString()}
						});
						// Lives are checked after LostLife has decremented them, so a hit with 1
						// life left drops the count to 0 and ends the game.
						if (Globals.runnerLives > 0) {
							menuController.Hint(); // We just lost a power up.  Give the player a hint.
							soundController.Play (SoundController.FX.BARRIER_HIT_LOST_LIFE);
						} else {
							GameOver();
							basePiece = null;	// prevent returning this item to the pool, so that Hints don't show during the cutscene
							soundController.Play (SoundController.FX.LOST_ALL_LIVES);
						}
					}
				} else if (op.specialType == ObstaclePiece.SPECIALTYPE.SNOW || op.specialType == ObstaclePiece.SPECIALTYPE.WATER) {
					if (!Globals.runnerActivatedPowerups[POWERUP.SHIELD]) {
						Analytics.CustomEvent("RUNNER_HIT_NATURE_NO_SHIELD", new Dictionary<string, object> {
							{"mission", Globals.currentMission.ToString()}
						});
						if (op.specialType == ObstaclePiece.SPECIALTYPE.SNOW) {
							soundController.Play (SoundController.FX.OBSTACLE_SLIP_RAIN);
						} else if (op.specialType == ObstaclePiece.SPECIALTYPE.WATER) {
							soundController.Play (SoundController.FX.OBSTACLE_SLIP_SNOW);
						}
						character.hitSpecialType(op.specialType);
						menuController.Hint();
					}
				}
			} else if (basePiece is CoinPiece) {
				Analytics.CustomEvent("RUNNER_HIT_COIN", new Dictionary<string, object> {
					{"mission", Globals.currentMission.ToString()}
				});
				score.Coin();
				soundController.Play (SoundController.FX.COIN_COLLECT);
			} else if (basePiece is QuestionPiece) {
				QuestionPiece qp = basePiece as QuestionPiece;
				// In this method, success is used only for the analytics event.
				bool success = questions.ValidateAnswer(qp.question, qp.answer);
				Analytics.CustomEvent("RUNNER_HIT_COLLECTIBLE", new Dictionary<string, object> {
					{"mission", Globals.currentMission.ToString()},
					{"correct", success}
				});
			}
			// Every piece with a BasePiece goes back to the world unless GameOver cleared it,
			// including obstacles passed through and snow or water hit while shielded.
			if (basePiece != null) {
				world.ReturnPiece(basePiece);
			}
		}

		private void GameOver() {
			// With testGameOver, the score is replaced by testGameOverHighScore and no game-over
			// event is sent. PrepareForCutScene then stops the world and input, speed drops to 0,
			// and Settings.InstantPlay decides between the highscore controller and the plain
			// score text.
			if (debugSettings.testGameOver) {
				Globals.runnerScore = debugSettings.testGameOverHighScore;
			} else {
				Analytics.CustomEvent("RUNNER_GAME_OVER", new Dictionary<string, object> {
					{"mission", Globals.currentMission.ToString()},
					{"runLength", world.currentAnimationPerc},
					{"score", Globals.runnerScore}
				});
			}
			Debug.Log("GAME OVER");
			PrepareForCutScene(true);
			speed = 0f;
			if (!Settings.InstantPlay) {
				highscores.gameObject.SetActive(true);
				highscores.SendAndLoadSiblings();
			} else {
				highscores_InstantPlay.SetActive(true);
				highscores_InstantPlayText.text = Globals.runnerScore.ToString();
			}
		}

		public void PrepareForCutScene(bool stopWorldGeneration) {
			// When stopWorldGeneration is false the world stays active. UI is still hidden, input
			// blocked, the timer cleared and every object in the mission's non-track pools
			// returned.
			if (stopWorldGeneration) {
				world.active = false;
				world.curveController.StopTransitions(1f);
			}
			uiObjectsVisible = false;
			character.doProcessInput = false;
			character.spaceKid.modelAnimator.SetFloat("FLYBLEND", 0f);
			timer.Clear();
			foreach (MultiWeightedObjectPool mwop in  missionController.nonTrackObjectPools) {
				mwop.ReturnAll();
			}
			world.objectsEnabled = false;
		}
	}
}
