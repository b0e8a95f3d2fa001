/*
 * Exercises the runner scene itself: the intro and play, lane and jump input, track and obstacle
 * spacing, hits and lives, game over with highscores, pause and help, resuming with a countdown,
 * blocks, the weighted object pool, the clock and hit routing. It also holds the static helpers
 * the mission tests import. Reset clears the runner globals, Load drives the loader into RUNNER,
 * and Running waits until the Hud shows. Place puts a pooled piece on the track, and Playing and
 * Name read audio and animator state by name.
 */
using System.Linq;
using Host;
using PRIVIVEX;
using PRIVIVEX.Highscores;
using PRIVIVEX.Runner;
using PRIVIVEX.Runner.World;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using RunnerCharacter = PRIVIVEX.Runner.Character.CharacterController;

namespace Tests
{
	public class RunnerTests : GameTest
	{
		/// <summary>
		/// Runner globals are static, so every test starts from the defaults.
		/// </summary>
		public RunnerTests() { Reset(); }

		/// <summary>The runner's values as HOME's mission buttons leave them, no power-up on.</summary>
		internal static void Reset()
		{
			Globals.SetRunnerDefaults();
			// Walks a copy of the keys, so the loop writes into the dictionary instead of into the
			// key view it is walking.
			foreach (var p in Globals.runnerActivatedPowerups.Keys.ToList()) Globals.runnerActivatedPowerups[p] = false;
		}

		/// <summary>Loads RUNNER through the loader as HOME's mission buttons and the quest's return do, with the given start time.</summary>
		internal static GameController Load(MISSION mission, float startTime = 0f)
		{
			// These three globals are read by the loader when Game.Start runs, so they must be set
			// first.
			Globals.currentMission = mission;
			Globals.runnerStartTime = startTime;
			Globals.currentScene = CALENDARSCENE.RUNNER;
			Game.Start();
			RunUntilScene("RUNNER");
			return Find<GameController>();
		}

		/// <summary>A run resumed a little way in, past its countdown.</summary>
		internal static GameController Running(MISSION mission, float startTime = 0.1f)
		{
			// A start time above 0 skips the Play button, so waiting for the Hud passes the
			// countdown.
			var game = Load(mission, startTime);
			Until(() => Active("Hud"), 4f);
			return game;
		}

		/// <summary>Takes a piece from a pool and puts it on the track, as the pieces controllers do.</summary>
		internal static BasePiece Place(MultiWeightedObjectPool pool, string id, float x, float z)
		{
			// GetObject hands back the prefab index. It is stored on the piece along with the
			// pool, so the piece can later be returned to the right slot.
			var go = pool.GetObject(id, out int index);
			var piece = go.GetComponent<BasePiece>();
			piece.pool = pool;
			piece.poolPrefabIndex = index;
			// Pieces sit at height 0 in the given lane x and distance z. A z of 1.5 or so is
			// reached within about 0.3 seconds of running.
			go.transform.position = new Vector3(x, 0, z);
			return piece;
		}

		/// <summary>
		/// Gives the name of the clip a named sequencer is playing, or null when it is silent.
		/// </summary>
		internal static string Playing(string sequencer) { var a = Find(sequencer).GetComponent<AudioSource>(); return a.isPlaying ? a.clip.name : null; }
		internal static string KidState(GameController game) { return Name(game.character.spaceKid.modelAnimator); }
		/// <summary>
		/// Animator states are only checkable by name, so the current layer-0 state is matched
		/// against a fixed list. A state missing from the list reads as null.
		/// </summary>
		internal static string Name(Animator animator)
		{
			var info = animator.GetCurrentAnimatorStateInfo(0);
			foreach (var s in new[] { "IDLE", "WAVE", "TURN", "RUN", "JUMP", "DUCK", "DODGE_LEFT", "DODGE_RIGHT", "SPUNOUT", "PAUSE", "GENERIC", "OUTRO-DAY", "OUTRO-WEEK", "OUTRO-MONTH", "OUTRO-YEAR",
				"Start", "WaveIntro", "WaveFinished", "RunningStatic", "END", "STATIC", "LIFTOFF", "OPEN", "CLOSE", "CLOSED", "FLY", "OUTRO", "TALK", "Open", "Close", "Closed" })
				if (info.IsName(s)) return s;
			return null;
		}

		[Fact]
		public void AMissionButtonStartsTheMissionAndPlayWavesTheKidIntoTheRun()
		{
			StartHome();
			Do("click InstantPlayButton");
			Do("click DayButton");
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER);
			RunUntilScene("RUNNER");
			var game = Find<GameController>();
			Assert.True(Active("PlayButton"));
			Assert.False(Active("Hud"));
			Assert.Equal("IDLE", KidState(game));
			Assert.False(game.world.active);
			// Before Play the track curve holds its starting horizontal bend of -2.73.
			Assert.Equal(-2.73f, game.world.curveController.curve._V_CW_Bend_X);
			// The track is built out to the front buffer before the run starts.
			Assert.True(game.world.track.farthestPiece.transform.position.z >= game.world.frontBufferZ);
			Run(0.4f);
			Assert.Equal("narration_day", Playing("Intro"));

			Do("click PlayButton");
			Assert.Null(Playing("Intro"));
			Assert.Equal("music_day", Playing("MusicSequencer"));
			Assert.Equal("WAVE", KidState(game));
			Assert.Equal("WaveIntro", Name(game.missionController.cameraAnimator));
			// The camera animator waits at speed 0 during the wave and only runs at speed 1 once
			// play is under way.
			Assert.Equal(0f, game.missionController.cameraAnimator.speed);
			RunUntil(() => game.world.active, 2f);
			Assert.False(Active("Hud"));
			Assert.Equal("ring_collectibles_fly", Playing("FxSequencer"));
			RunUntil(() => Active("Hud"), 2f);
			Assert.True(game.missionController.intro.bgTransform.position.y < 2f);
			// Once the Hud shows, the run is at the configured base speed and the kid is running.
			Assert.Equal(Host.Scenes.Runner.BaseSpeed, game.baseSpeed);
			Assert.Equal("RUN", KidState(game));
			Run(3f);
			Assert.Equal(1f, game.missionController.cameraAnimator.speed);
			Assert.True(game.missionController.obstaclePool.sizeInUse > 0);
			Assert.True(game.missionController.collectiblesPool.sizeInUse > 0);
		}

		[Fact]
		public void ArrowsAndSwipesChangeLaneJumpAndDuckAndADodgePastTheEdgeDoesNothing()
		{
			var game = Running(MISSION.DAY);
			var kid = game.character.spaceKid;
			var collider = kid.GetComponentInChildren<BoxCollider>().transform;
			// One left press from the middle lane reaches x −1 within 0.4 seconds.
			Do("press LeftArrow");
			Assert.Equal(HLANE.LEFT, game.character.GetCurrentLane());
			Assert.Equal("dodge", Playing("CharacterFxSequencer"));
			Run(0.4f);
			Assert.Equal(-1f, kid.transform.position.x, 3);
			// A second left press at the left edge leaves the lane and x unchanged.
			Do("press LeftArrow");
			Run(0.4f);
			Assert.Equal(HLANE.LEFT, game.character.GetCurrentLane());
			Assert.Equal(-1f, kid.transform.position.x, 3);
			// A 200-pixel rightward drag on the Hud acts like a right press.
			Do("drag Hud 200 0");
			Assert.Equal(HLANE.MIDDLE, game.character.GetCurrentLane());

			Do("press UpArrow");
			Assert.Equal("JUMP", KidState(game));
			Assert.Equal("jump", Playing("CharacterFxSequencer"));
			// Jumping lifts the kid's collider. Pressing down mid-jump cancels back to running
			// with the collider at zero, and a second down press ducks.
			Assert.Equal(Host.Scenes.Runner.JumpLift, collider.localPosition);
			Do("press DownArrow");
			Assert.Equal("RUN", KidState(game));
			Assert.Equal(Vector3.zero, collider.localPosition);
			Do("press DownArrow");
			Assert.Equal("DUCK", KidState(game));
			Assert.Equal("slide", Playing("CharacterFxSequencer"));
			Assert.Equal(Host.Scenes.Runner.DuckDrop, collider.localPosition);
			Run(1f);
			// The duck ends on its own within a second.
			Assert.Equal(PRIVIVEX.Runner.Character.ActionState.RUN, game.character.state);

			Globals.runnerActivatedPowerups[POWERUP.SHOES] = true;
			Do("press UpArrow");
			Assert.Equal("jump_super", Playing("CharacterFxSequencer"));
		}

		[Fact]
		public void TheWorldChainsTrackPiecesSpacesObstaclesAndRecyclesWhatPassesTheKid()
		{
			var game = Running(MISSION.WEEK);
			var mc = game.missionController;
			// Sets the obstacle distance just above the world's minimum. After running, it is
			// expected to sit exactly at the minimum.
			Globals.runnerObstacleDistance = game.world.obstacleMinDistance + 0.01f;
			Run(1f);
			Assert.Equal(game.world.obstacleMinDistance, Globals.runnerObstacleDistance);
			var track = mc.GetTrackPool().GetListObjectsInUse()[0].Select(g => g.transform.position.z).OrderBy(z => z).ToList();
			// Track pieces are laid end to end 3.15 apart, and together they span from the back
			// buffer to the front buffer.
			for (int i = 1; i < track.Count; i++) Assert.Equal(3.15f, track[i] - track[i - 1], 2);
			Assert.True(track.Last() > game.world.frontBufferZ - 3.15f);
			Assert.True(track.First() + 3.15f >= game.world.backBufferZ);
			var obstacles = mc.obstaclePool.GetListObjectsInUse().SelectMany(l => l).Select(g => g.transform.position.z).OrderBy(z => z).ToList();
			// Gaps between obstacles are checked against 12 − 3 − 0.5 = 8.5 and 25 + 3 = 28.
			for (int i = 1; i < obstacles.Count; i++) Assert.InRange(obstacles[i] - obstacles[i - 1], 12f - 3f - 0.5f, 25f + 3f);
			// The clock runs opposite to the sky. For example, a sky at 0.43 floors to 4, and a
			// timer at 0.6 gives round(10 − 6) = 4.
			Assert.Equal(Mathf.FloorToInt(game.world.currentAnimationPerc * 10f), Mathf.RoundToInt(10f - game.timer.perc * 10f));
		}

		[Fact]
		public void ACoinScoresAndABarrierTakesALifeWithTheHintOnce()
		{
			var game = Running(MISSION.DAY);
			var mc = game.missionController;
			Place(mc.collectiblesPool, "coin", 0, 1.5f);
			Run(0.3f);
			Assert.Equal(Host.Scenes.Runner.CoinAmount.ToString(), TextOf("ScoreText"));
			Assert.Equal("coin_collect", Playing("FxSequencer"));

			Place(mc.obstaclePool, "lowBarrier", 0, 1.5f);
			Run(0.3f);
			// A barrier costs one life, and the first hit also plays the mission's hint.
			Assert.Equal(2, Globals.runnerLives);
			Assert.True(Active("Heart0") && Active("Heart2"));
			Assert.Equal("heart_empty", Find("Heart2").GetComponent<Image>().sprite.name);
			Assert.Equal("barrier_hit_lost_life", Playing("FxSequencer"));
			Assert.Equal("hint_day", Playing("QuestionsSequencer"));
			Run(2.1f);
			Assert.False(Active("Heart0"));

			// Stops the hint so the next check can tell whether it is replayed.
			Find("QuestionsSequencer").GetComponent<AudioSource>().Stop();
			Do("press UpArrow");
			// The jump clears the low barrier at z 1 but meets the high one at z 2. That costs one
			// more life, and the hint stays silent the second time.
			Place(mc.obstaclePool, "lowBarrier", 0, 1f);
			Place(mc.obstaclePool, "highBarrier", 0, 2f);
			Run(0.3f);
			Assert.Equal(1, Globals.runnerLives);
			Assert.Null(Playing("QuestionsSequencer"));
		}

		[Fact]
		public void TheLastLifeEndsTheRunStopsTheSkyAndPostsTheScoreMarkingThePlayersRow()
		{
			// Highscores need the services and a logged-in player, so home's login runs before the
			// run loads.
			UseServices();
			Settings.Location.SetGeo(new PRIVIVEX.Settings_Helper.Location.GeoSerialized { latitude = 31.78, longitude = 35.22, tzId = "Asia/Jerusalem", inIsrael = true, countryCode = "IL", countryName = "Israel" });
			StartHome();
			Do("click LoginButton");
			RunUntil(() => Active("LoginFinished"));
			var game = Running(MISSION.MONTH);
			Globals.runnerLives = 1;
			Globals.runnerScore = 4321;
			// A wall on the left, entered by dodging left on the last life, ends the run.
			Place(game.missionController.obstaclePool, "wallLeft", 0, 3.5f);
			Do("press LeftArrow");
			Run(0.5f);
			Assert.Equal(0, Globals.runnerLives);
			Assert.Equal("lost_all_lives", Playing("FxSequencer"));
			// Game over stops the world, disables objects, halts the sky animators, hides the Hud
			// and clock, and returns every obstacle to the pool.
			Assert.False(game.world.active || game.world.objectsEnabled);
			Assert.Equal(0f, game.missionController.environmentAnimators[0].speed);
			Assert.False(Active("Hud") || Active("Clock"));
			Assert.Equal(0, game.missionController.obstaclePool.sizeInUse);
			float sky = game.world.currentAnimationPerc;
			RunUntil(() => game.highscores.GetComponentsInChildren<ScoresLine>().Length > 0);
			// The sky stays frozen while scores load.
			Assert.Equal(sky, game.world.currentAnimationPerc);
			var mine = game.highscores.GetComponentsInChildren<ScoresLine>().First(l => l.score.text == "4321");
			Assert.EndsWith(". Player One", mine.displayName.text);
			// The player's own row is marked in the colour (255, 200, 0).
			Assert.Equal((Color)new Color32(255, 200, 0, 255), mine.displayName.color);
			// Losing a further life after game over keeps lives at 0.
			game.lives.LostLife();
			Assert.Equal(0, Globals.runnerLives);

			Do("click ReplayButton");
			// Replay resets lives to 3 and score to 0 at once, before the loader reloads RUNNER.
			Assert.Equal(3, Globals.runnerLives);
			Assert.Equal(0, Globals.runnerScore);
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER);
			Assert.Equal(CALENDARSCENE.RUNNER, Globals.currentScene);
		}

		[Fact]
		public void InInstantPlayTheLastLifeShowsTheScoreAndHomeGoesHome()
		{
			Settings.InstantPlay = true;
			var game = Running(MISSION.YEAR);
			Globals.runnerLives = 1;
			Globals.runnerScore = 70;
			Place(game.missionController.obstaclePool, "highBarrier", 0, 1.5f);
			Run(0.3f);
			// In instant play, game over shows only the plain score overlay, not highscores.
			Assert.True(Active("InstantPlayScore"));
			Assert.False(Active("HighscoresOverlay"));
			Assert.Equal("70", TextOf("InstantPlayScoreText"));
			Do("click GoHomeButton");
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER);
			Assert.Equal(CALENDARSCENE.HOME, Globals.currentScene);
		}

		[Fact]
		public void PauseStopsTheWorldAndMusicAndHelpShowsOnlyThisMissionsPage()
		{
			var game = Running(MISSION.WEEK);
			Do("click PauseButton");
			Assert.True(Active("PauseOverlay"));
			Assert.False(Active("Hud"));
			Assert.False(game.world.active);
			Assert.Equal(0f, game.missionController.environmentAnimators[0].speed);
			Assert.Equal("PAUSE", KidState(game));
			Assert.Null(Playing("MusicSequencer"));
			Do("click HelpButton");
			Assert.True(Active("HelpWeek"));
			// Help shows only the page for the current mission, here the week's.
			Assert.False(Active("HelpDay") || Active("HelpMonth") || Active("HelpYear"));
			Do("click ResumeButton");
			Assert.False(Active("PauseOverlay"));
			Assert.True(game.world.active);
			// On resume the sky animators run at the base speed times the sky multiplier.
			Assert.Equal(Host.Scenes.Runner.BaseSpeed * Host.Scenes.Missions.SkySpeedMultiplier, game.missionController.environmentAnimators[0].speed);
			Assert.Equal("RUN", KidState(game));
			Assert.Equal("music_week", Playing("MusicSequencer"));
			Do("click PauseButton");
			// Help windows close with the pause overlay, so they are hidden on the next pause.
			Assert.False(Active("HelpWindows"));
		}

		[Fact]
		public void AResumedRunSkipsTheIntroSeeksTheSkyAndCountsDownKeepingLivesAndScore()
		{
			// Lives and score are set before loading, to show that a resumed run keeps them.
			Globals.runnerLives = 2;
			Globals.runnerScore = 120;
			var game = Load(MISSION.MONTH, 0.5f);
			EngineHost.Frame();
			Assert.False(Active("PlayButton"));
			Assert.False(Active("Intro"));
			// With a start time of 0.5 there is no Play button or intro. The camera goes straight
			// to its static running state and the sky is seeked to 0.5.
			Assert.Equal("RunningStatic", Name(game.missionController.cameraAnimator));
			Assert.Equal(0.5f, game.world.currentAnimationPerc, 2);
			Assert.True(game.world.active);
			var sprites = new System.Collections.Generic.List<string>();
			var beeps = new System.Collections.Generic.List<string>();
			// Steps frame by frame for up to 3 seconds until the Hud shows. It records each new
			// countdown sprite and the beep playing with it.
			for (float t = 0; t < 3f && !Active("Hud"); t += EngineHost.FrameStep)
			{
				EngineHost.Frame();
				var image = Find("CountdownImage");
				if (image != null && image.GetComponent<Image>().sprite != null && !sprites.Contains(image.GetComponent<Image>().sprite.name))
				{
					sprites.Add(image.GetComponent<Image>().sprite.name);
					beeps.Add(Playing("CountdownSequencer"));
				}
			}
			Assert.Equal(new[] { "countdown_3", "countdown_2", "countdown_1", "countdown_go" }, sprites);
			Assert.Equal(new[] { "countdown_beep", "countdown_beep", "countdown_beep", "countdown_go" }, beeps);
			Assert.False(Active("Countdown"));
			Assert.Equal("120", TextOf("ScoreText"));
			Assert.Equal(2, Globals.runnerLives);
			// The sky resumes moving once the countdown ends.
			Assert.True(game.world.currentAnimationPerc > 0.5f);
		}

		[Fact]
		public void ABlockFitsIntoTheFirstFreeCellOnlyWhenInLineWithTheBlockersAndItsColliderFollowsTheLanes()
		{
			var block = new Block { horizontal = HLANE.MIDDLE, vertical = VLANE.BOTTOM };
			// A middle-bottom block checked against left-bottom and middle-bottom blockers fits,
			// and is moved to left-middle.
			Assert.True(block.fitInto(new[] { new Block { horizontal = HLANE.LEFT, vertical = VLANE.BOTTOM }, new Block { horizontal = HLANE.MIDDLE, vertical = VLANE.BOTTOM } }));
			Assert.Equal((HLANE.LEFT, VLANE.MIDDLE), (block.horizontal, block.vertical));
			// A right-top blocker out of line with the block gives no fit.
			Assert.False(new Block { horizontal = HLANE.MIDDLE, vertical = VLANE.BOTTOM }.fitInto(new[] { new Block { horizontal = HLANE.RIGHT, vertical = VLANE.TOP } }));
			var pos = new Block { horizontal = HLANE.RIGHT, vertical = VLANE.TOP }.getPosition(7f);
			// A right-top block at depth 7 sits at x 1, y 2 and z 7.
			Assert.Equal(new Vector3(1, 2, 7), pos);

			EngineHost.Reset();
			EngineHost.RegisterScene("EMPTY", () => { });
			EngineHost.LoadNow("EMPTY");
			var go = new GameObject("piece");
			new Block { horizontal = HLANE.LEFT, vertical = VLANE.MIDDLE }.createCollider(go);
			// Rotating the piece 180° before adding the second collider mirrors its lane. The left
			// lane then lands at local x +1 and the bottom row at y 0.25.
			go.transform.localEulerAngles = new Vector3(0, 180, 0);
			new Block { horizontal = HLANE.LEFT, vertical = VLANE.BOTTOM }.createCollider(go);
			var colliders = go.GetComponents<BoxCollider>();
			Assert.Equal(new Vector3(-1f, 1f, 0), colliders[0].center);
			Assert.Equal(new Vector3(1f, 0.25f, 0), colliders[1].center);
			// Every collider is a trigger with a half-unit cube size.
			Assert.True(colliders.All(c => c.isTrigger && c.size == Vector3.one * 0.5f));
		}

		[Fact]
		public void APoolPicksOnlyEnabledPrefabsByWeightAndReturnsWhatItLent()
		{
			EngineHost.Reset();
			EngineHost.RegisterScene("EMPTY", () => { });
			EngineHost.LoadNow("EMPTY");
			GameObject Prefab(string name) => EngineHost.MakeTemplate(new GameObject(name));
			var owner = new GameObject("pool");
			// The owner stays inactive while components are set up, as Awake on an inactive object
			// waits for activation. The pool therefore sees its prefab list only after it is
			// filled.
			owner.SetActive(false);
			var pool = owner.AddComponent<MultiWeightedObjectPool>();
			pool.prefabs = new[]
			{
				new MultiWeightedObjectPool.PrefabInfo { obj = Prefab("a"), id = "a", weight = 3, initialSize = 2, expandEachTime = 1 },
				new MultiWeightedObjectPool.PrefabInfo { obj = Prefab("b"), id = "b", weight = 1, initialSize = 2, expandEachTime = 1, disabled = true },
			};
			owner.SetActive(true);
			// An empty id draws by weight among enabled prefabs only. With b disabled, 20 draws
			// all give a, and the pool grows past its initial size of 2 to 20 in use.
			for (int i = 0; i < 20; i++) Assert.Equal("a(Clone)", pool.GetObject(string.Empty, out _).name);
			Assert.Equal(20, pool.sizeInUse);
			pool.togglePrefabById("a", false);
			// With every prefab disabled, a draw yields null and an index of −1.
			Assert.Null(pool.GetObject(string.Empty, out int none));
			Assert.Equal(-1, none);
			pool.togglePrefabById("b", true);
			var b = pool.GetObject(string.Empty, out int index);
			Assert.Equal(("b(Clone)", 1), (b.name, index));
			// Asking by id picks that prefab directly.
			Assert.Equal("a(Clone)", pool.GetObject("a", out _).name);
			// ReturnAll takes back every lent object and deactivates it.
			pool.ReturnAll();
			Assert.Equal(0, pool.sizeInUse);
			Assert.False(b.activeSelf);
			int bs = 0;
			pool.togglePrefabById("a", true);
			for (int i = 0; i < 400; i++) if (pool.GetObject(string.Empty, out int k) != null && k == 1) bs++;
			// With weights 3 and 1, b should come up about 100 times in 400. The range 60 to 140
			// allows for chance.
			Assert.InRange(bs, 60, 140);
		}

		[Fact]
		public void TheClockTicksBackwardsAndCountsTheMissionsUnits()
		{
			var game = Load(MISSION.DAY, 0.5f);
			var timer = game.timer;
			timer.perc = 0.37f;
			Assert.Equal("clock7", timer.tickImageHolder.sprite.name);
			Assert.Equal("16", timer.displayText.text);
			// The tick image can be set directly, here by an offset of −3.
			timer.setTick(-3);
			Assert.Equal("clock10", timer.tickImageHolder.sprite.name);
			timer.Setup(12, false);
			timer.perc = 0.25f;
			// With 12 units, a quarter through shows "3". With −1 units no number is shown at all.
			Assert.Equal("3", timer.displayText.text);
			timer.Setup(-1, false);
			timer.perc = 0.5f;
			Assert.Equal(string.Empty, timer.displayText.text);
		}

		[Fact]
		public void AHitIsRoutedByWhatWasHit()
		{
			var game = Running(MISSION.YEAR);
			var mc = game.missionController;
			// Pieces are placed far away at z 20 and fed straight to the trigger handler, so only
			// the routing is tested and not the movement.
			var coin = Place(mc.collectiblesPool, "coin", 1, 20f);
			game.OnTriggeredWithKid(coin.GetComponent<Collider>());
			Assert.Equal("10", TextOf("ScoreText"));
			Assert.False(coin.gameObject.activeSelf);
			var snow = Place(mc.obstaclePool, "snowLeft", 0, 20f);
			game.OnTriggeredWithKid(snow.GetComponent<Collider>());
			Assert.Equal(3, Globals.runnerLives);
			Assert.Equal("obstacle_slip_rain", Playing("FxSequencer"));
			Assert.Equal(PRIVIVEX.Runner.Character.ActionState.SPUNOUT, game.character.state);
			var barrier = Place(mc.obstaclePool, "lowBarrier", 0, 20f);
			// The barrier's second collider is the one that counts as a hit. It costs a life.
			game.OnTriggeredWithKid(barrier.GetComponents<Collider>()[1]);
			Assert.Equal(2, Globals.runnerLives);
			var lamp = Place(mc.decorationsPool, "lamp", 0, 20f);
			// A decoration with a collider added only deactivates. It changes neither lives nor
			// score.
			game.OnTriggeredWithKid(lamp.gameObject.AddComponent<BoxCollider>());
			Assert.Equal(2, Globals.runnerLives);
			Assert.Equal("10", TextOf("ScoreText"));
			Assert.False(lamp.gameObject.activeSelf);
		}
	}
}
