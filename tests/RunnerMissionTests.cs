/*
 * Drives the four runner missions (day, week, month, year) end to end through the engine host. It
 * covers sky questions and their scoring, the power-up board, the quest detour into the quiz and
 * the resume back into the run, and each mission's ending. Each ending should hand the next
 * mission to the loader. The tests share RunnerTests' static helpers (Running, Place, Playing,
 * Name, KidState) and the global runner state in Globals. That state is reset in the constructor,
 * so each test starts from default lives, score and no active power-ups.
 */
using System.Linq;
using PRIVIVEX;
using PRIVIVEX.Runner;
using PRIVIVEX.Runner.Menu;
using PRIVIVEX.Runner.Mission;
using PRIVIVEX.Runner.World;
using UnityEngine;
using Xunit;
using static Tests.RunnerTests;
using Missions = Host.Scenes.Missions;

namespace Tests
{
	public class RunnerMissionTests : GameTest
	{
		/// <summary>
		/// Globals are static and survive between tests, so they are cleared before each one.
		/// </summary>
		public RunnerMissionTests() { RunnerTests.Reset(); }

		/// <summary>
		/// Looks up an obstacle prefab by id. First throws if no prefab has that id, which fails
		/// the test loudly.
		/// </summary>
		static bool Disabled(MissionController mc, string id) { return mc.obstaclePool.prefabs.First(p => p.id == id).disabled; }

		[Fact]
		public void TheSkyAsksAQuestionWhoseItemsScoreRightOrWrong()
		{
			// Starting 0.03 of the sky before the first question time lets the question appear
			// within the 2-second wait.
			var game = Running(MISSION.DAY, Missions.QuestionTimes[0] - 0.03f);
			var mc = game.missionController;
			Until(() => game.questions.currentQuestion != null, 2f);
			var q = game.questions.currentQuestion;
			Assert.Equal("day_begins", q.id);
			Assert.Equal("aud_day_begins", Playing("QuestionsSequencer"));
			var header = mc.questionHeadersPool.GetListObjectsInUse()[0].Single();
			Assert.Equal("header_day_begins", header.GetComponent<DecorationPiece>().meshRenderer.sharedMaterial.mainTexture.name);
			Run(0.5f);
			// After half a second the header must have moved nearer than the front buffer, so it
			// really travels down the track.
			Assert.True(header.transform.position.z < game.world.frontBufferZ);
			// Collectible prefab 1 is the question item. It is enabled while a question is active
			// and disabled when there is none.
			Assert.False(mc.collectiblesPool.prefabs[1].disabled);

			// A question piece placed at z 1.5 in the middle lane is reached within 0.3 seconds.
			// Its answer is set by hand to a correct one.
			var piece = (QuestionPiece)Place(mc.collectiblesPool, "question", 0, 1.5f);
			piece.question = q;
			piece.answer = q.correctAnswers.First();
			Run(0.3f);
			Assert.Equal(Host.Scenes.Runner.QuestionCorrectAmount, Globals.runnerScore);
			Assert.Equal(new[] { "collectible_correct", "aud_sun_correct" }, game.soundController.fx.currentSequence.Select(c => c.name));
			// Across 400 draws the answers for the world should be right about half the time, so
			// 150 to 250 correct is accepted.
			int right = Enumerable.Range(0, 400).Count(i => q.GetAnswerForWorld().isCorrect);
			Assert.InRange(right, 150, 250);

			// With the world inactive, asking for a new question leaves none current and turns the
			// question item off again.
			game.world.active = false;
			game.questions.SetQuestion("night_begins");
			Assert.Null(game.questions.currentQuestion);
			Assert.True(mc.collectiblesPool.prefabs[1].disabled);
		}

		[Fact]
		public void ProcessJsonMakesAnAnswerOfEveryItemNotLeftOutAndSkipsWhatItCannotFind()
		{
			var game = Running(MISSION.WEEK, 0.05f);
			var mc = game.missionController;
			game.questions.SetQuestion("not_shabbos");
			var q = game.questions.currentQuestion;
			// Order matters: correct and wrong answers are listed in the order their items appear
			// in the JSON config.
			Assert.Equal(new[] { "tex_shofar", "tex_menorah" }, q.correctAnswers.Select(a => a.texture.name));
			Assert.Equal(new[] { "tex_challah", "tex_shabbos_candles" }, q.wrongAnswers.Select(a => a.texture.name));
			Assert.Equal("aud_challah_wrong", q.wrongAnswers[0].wrongAudio.name);
			Assert.Equal("header_not_shabbos", q.headerTexture.name);
			// An unknown question id clears the current question instead of throwing. Missing
			// audio keys and textures come back as null.
			game.questions.SetQuestion("no_such_question");
			Assert.Null(game.questions.currentQuestion);
			Assert.True(mc.collectiblesPool.prefabs[1].disabled);
			Assert.Null(mc.getAudioClip((SimpleJSON.JSONClass)mc.jsonConfig["Items"][0], "no_such_key"));
			Assert.Null(mc.getTexture("tex_missing"));
		}

		[Fact]
		public void AnAnswerScoresAndSoundsByRightOrWrongAndTheMonthHasItsOwnCue()
		{
			var game = Running(MISSION.MONTH, 0.05f);
			game.questions.SetQuestion("rosh_chodesh");
			var q = game.questions.currentQuestion;
			Assert.True(game.questions.ValidateAnswer(q, q.correctAnswers[0]));
			Assert.Equal(new[] { "collectible_month_correct", "aud_new_moon_correct" }, game.soundController.fx.currentSequence.Select(c => c.name));
			Assert.False(game.questions.ValidateAnswer(q, q.wrongAnswers[0]));
			Assert.Equal(new[] { "collectible_wrong", "aud_half_moon_wrong" }, game.soundController.fx.currentSequence.Select(c => c.name));
			// Scoring is cumulative: one correct answer then one wrong one leaves the sum of the
			// two configured amounts.
			Assert.Equal(Host.Scenes.Runner.QuestionCorrectAmount + Host.Scenes.Runner.QuestionWrongAmount, Globals.runnerScore);
			Assert.Equal(Globals.runnerScore.ToString(), TextOf("ScoreText"));
		}

		[Fact]
		public void TheBoardPausesShowsTheButtonStatesAndTogglesUnlockedPowerups()
		{
			// Unlocking happens before the scene loads, so the board builds its buttons from these
			// unlocked states.
			Settings.Powerups.UnlockPowerup(POWERUP.FLASHLIGHT);
			Settings.Powerups.UnlockPowerup(POWERUP.SHIELD);
			var game = Running(MISSION.DAY);
			var menu = game.menuController;
			// The flashlight is on here, which is shown by ambient light at 0.4. Switching it off
			// below drops it to 0.
			Assert.Equal(0.4f, RenderSettings.ambientIntensity);
			Do("click PowerupsButton");
			Assert.False(game.world.active);
			Assert.False(Active("PauseButton") || Active("PowerupsButton"));
			Assert.Equal("Open", Name(menu.screenAnimator));
			Assert.Equal("powerup_board_open", Playing("FxSequencer"));
			Run(0.6f);
			Assert.True(Active("BoardUI"));
			Assert.Equal(MenuButton.STATE.UNLOCKED_ACTIVE, menu.powerupFlashlightButton.state);
			Assert.Equal(MenuButton.STATE.LOCKED, menu.powerupJetpackButton.state);
			Assert.Equal("flashlight_active", menu.powerupFlashlightButton.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name);
			Assert.Equal("quest_day_unlocked", menu.questButtonRenderer.sharedMaterial.mainTexture.name);

			// A click on an active unlocked button turns it off. It updates the global flag, the
			// button state, the lighting and the kid's emitter together.
			Do("click FlashlightButton");
			Assert.False(Globals.runnerActivatedPowerups[POWERUP.FLASHLIGHT]);
			Assert.Equal(MenuButton.STATE.UNLOCKED_INACTIVE, menu.powerupFlashlightButton.state);
			Assert.Equal(0f, RenderSettings.ambientIntensity);
			Assert.False(game.character.spaceKid.flashLightEmitter.activeSelf);
			Assert.Equal("powerup_board_button", Playing("FxSequencer"));
			// The shield starts active, so the first click turns it off (no loop sound) and the
			// second turns it back on, starting the run_shield loop.
			Do("click ShieldButton");
			Assert.Equal(MenuButton.STATE.UNLOCKED_INACTIVE, menu.powerupShieldButton.state);
			Assert.Null(Playing("CharacterLoopSequencer"));
			Do("click ShieldButton");
			Assert.Equal("run_shield", Playing("CharacterLoopSequencer"));
			// Jetpack is locked, so neither a click nor selecting an unknown name such as "cape"
			// activates it or changes its state.
			Do("click JetpackButton");
			menu.PowerupSelected("cape");
			Assert.False(Globals.runnerActivatedPowerups[POWERUP.JETPACK]);
			Assert.Equal(MenuButton.STATE.LOCKED, menu.powerupJetpackButton.state);

			Do("click BoardCloseButton");
			Assert.Equal("Close", Name(menu.screenAnimator));
			Assert.False(Active("BoardUI"));
			Assert.True(game.world.active);
			Assert.True(Active("PauseButton"));
			// The board object is only hidden after its close animation has had 2.1 seconds to
			// finish.
			Run(2.1f);
			Assert.False(Active("PowerupBoard"));
		}

		[Fact]
		public void TheQuestKeepsTheSkysProgressAndAPassedQuizResumesThereWithThePowerup()
		{
			// Instant play is on, yet the quest button still routes through the quiz and back.
			Settings.InstantPlay = true;
			var game = Running(MISSION.WEEK, 0.3f);
			Globals.runnerLives = 2;
			Globals.runnerScore = 80;
			Do("click PowerupsButton");
			Run(0.6f);
			Assert.Equal("quest_week_locked", game.menuController.questButtonRenderer.sharedMaterial.mainTexture.name);
			// The sky position at the moment of leaving is saved as runnerStartTime so the run can
			// resume there.
			float sky = game.world.currentAnimationPerc;
			Do("click QuestButton");
			Assert.Equal(sky, Globals.runnerStartTime);
			RunUntilScene("SIMTOOL");
			Run(0.1f);
			var c = Find<PRIVIVEX.SimTool.Simulation.SimulationsController>();
			for (int i = 0; i < 3; i++)
			{
				Do("click AskButton");
				// Sets the clock to the asked weekday's index plus 0.8, scaled by 24/7. For
				// example, index 2 gives 2.8 × 24 / 7 = 9.6 hours, which should count as that day.
				QuizTests.TurnToHour(c, (System.Array.IndexOf(Host.Scenes.Simulations.WeekDays, QuizTests.Question(c)) + 0.8f) * 24f / 7f);
				Do("click CheckButton");
			}
			// After three correct checks, asking again is expected to end the quiz and move to the
			// earned-power-up scene.
			Do("click AskButton");
			RunUntilScene("EARNED_POWERUP");
			Do("click ContinueButton");
			RunUntilScene("RUNNER");
			game = Find<GameController>();
			EngineHost.Frame();
			// The sky is compared to two decimal places, as the resume seeks to the saved
			// position.
			Assert.Equal(sky, game.world.currentAnimationPerc, 2);
			Assert.False(Active("PlayButton"));
			Until(() => Active("CountdownImage"), 1f);
			Until(() => Active("Hud"), 4f);
			// The earned power-up is shoes. It comes back both active and unlocked, and the super
			// jump below proves it is in effect.
			Assert.True(Globals.runnerActivatedPowerups[POWERUP.SHOES]);
			Assert.False(Settings.Powerups.IsLocked(POWERUP.SHOES));
			Assert.Equal("80", TextOf("ScoreText"));
			Assert.Equal(2, Globals.runnerLives);
			Do("press UpArrow");
			Assert.Equal("jump_super", Playing("CharacterFxSequencer"));
		}

		[Fact]
		public void TheDayEndsWithTheKidBoardingTheRocketAndLoadsTheWeek()
		{
			// 0.965 of the sky is near the end, so the outro starts within the 2-second wait.
			var game = Running(MISSION.DAY, 0.965f);
			Globals.runnerScore = 90;
			var mc = (DayMissionController)game.missionController;
			Until(() => Name(mc.rocketAnimator) == "LIFTOFF", 2f);
			EngineHost.Frame();
			Assert.Equal("OUTRO-DAY", KidState(game));
			// The rocket is placed at the farthest track piece, which is where the kid runs to.
			Assert.Equal(game.world.track.farthestPiece.transform.position.z, mc.rocketContainer.position.z);
			Assert.False(game.world.active || Active("Hud"));
			Assert.False(mc.cameraAnimator.enabled);
			Run(2.1f);
			Assert.Equal(mc.targetCharacterPosition.position, game.character.spaceKid.transform.position);
			Assert.Equal("GENERIC", KidState(game));
			Until(() => !game.character.spaceKid.gameObject.activeSelf, 1f);
			Until(() => mc.rocketEngine.activeSelf, 1f);
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER, 2f);
			// Leaving the day loads the week from its beginning. Score carries over and lives
			// reset to 3.
			Assert.Equal(MISSION.WEEK, Globals.currentMission);
			Assert.Equal(0f, Globals.runnerStartTime);
			Assert.Equal(90, Globals.runnerScore);
			Assert.Equal(3, Globals.runnerLives);
		}

		[Fact]
		public void TheWeekStopsForShabbosWithTheFriendAndFliesToTheMonth()
		{
			// Starting just before the Shabbos start time triggers the doors within 2 seconds.
			var game = Running(MISSION.WEEK, Missions.ShabbosStart - 0.03f);
			var mc = (WeekMissionController)game.missionController;
			var friendBody = mc.friend.GetComponent<PRIVIVEX.Character.StyleController>().kidMeshRenderers;
			var kidBody = game.character.spaceKid.styleController.kidMeshRenderers;
			// The friend must look different from the kid. The tuple of body, head, helmet and eye
			// materials is compared as a whole.
			Assert.NotEqual((kidBody.body.sharedMaterial.name, kidBody.head.sharedMaterial.name, kidBody.helmet.sharedMaterial.name, kidBody.leftEye.sharedMaterial.name),
				(friendBody.body.sharedMaterial.name, friendBody.head.sharedMaterial.name, friendBody.helmet.sharedMaterial.name, friendBody.leftEye.sharedMaterial.name));
			Until(() => Name(mc.doorsAnimator) == "OPEN", 2f);
			Assert.False(Active("Hud"));
			// The world stops within the doors' opening time, with the friend already past the
			// fade position.
			Until(() => !game.world.active, Missions.DoorsOpenTime);
			Assert.True(mc.friend.transform.position.z < Missions.FriendFadePosition);
			Assert.Equal(0f, mc.environmentAnimators[0].speed);
			Assert.Equal("OUTRO-WEEK", KidState(game));
			Assert.Equal("TALK", Name(mc.friend.friendSpaceKidController.modelAnimator));
			var voice = mc.friend.audioSequencer.audioSource;
			Assert.Equal("shabbos_friend", voice.clip.name);
			Run(0.5f);
			// The friend's voice clip is half a second in after half a second, checked to one
			// decimal.
			Assert.Equal(0.5f, voice.time, 1);
			Run(3.5f);
			// By now the track curve has been straightened, with a horizontal bend of 0.
			Assert.Equal(0f, mc.gameController.world.curveController.curve._V_CW_Bend_X);
			Until(() => Name(mc.doorsAnimator) == "CLOSED", 1f);
			Assert.True(Active("ShabbosTransition"));
			Until(() => mc.endTransition.activeSelf, 3.2f);
			Assert.False(mc.camera.gameObject.activeSelf);
			// After the transition the same audio source has moved on to its second clip.
			Assert.Equal("shavua_tov", voice.clip.name);
			Until(() => Name(mc.endTransitionAnimator) == "FLY", 1.2f);
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER, 2.5f);
			Assert.Equal(MISSION.MONTH, Globals.currentMission);
		}

		[Fact]
		public void TheMonthTumblesWithoutTheJetpackAndEndsFollowingTheDummyToTheYear()
		{
			var game = Running(MISSION.MONTH, 0.965f);
			var mc = (MonthMissionController)game.missionController;
			var kid = game.character.spaceKid;
			// Without the jetpack the month flies with a wobbly loop, and the container's rotation
			// changes from frame to frame.
			Assert.Equal("fly_wobbly", Playing("CharacterLoopSequencer"));
			var turned = kid.containerTransform.rotation;
			Run(0.2f);
			Assert.NotEqual(turned, kid.containerTransform.rotation);
			Globals.runnerActivatedPowerups[POWERUP.JETPACK] = true;
			// Turning the jetpack on swaps the loop and stops the tumbling, so the rotation holds
			// still.
			game.updatePowerup(POWERUP.JETPACK);
			Assert.Equal("fly_jetpack", Playing("CharacterLoopSequencer"));
			turned = kid.containerTransform.rotation;
			Run(0.2f);
			Assert.Equal(turned, kid.containerTransform.rotation);
			// A jump clears a low barrier placed at z 1.5, so no life is lost.
			Do("press UpArrow");
			Place(mc.obstaclePool, "lowBarrier", 0, 1.5f);
			Run(0.3f);
			Assert.Equal(3, Globals.runnerLives);

			Until(() => Name(mc.endTransitionAnimator) == "OUTRO", 2f);
			EngineHost.Frame();
			Assert.Equal("OUTRO-MONTH", KidState(game));
			Run(0.5f);
			// During the outro the kid follows the dummy, staying within 0.5 of it while moving
			// forward in z.
			Assert.True((mc.spaceKidDummy.position - kid.transform.position).magnitude < 0.5f);
			Assert.True(kid.transform.position.z > 0);
			Until(() => !game.world.active, 1f);
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER, 3f);
			Assert.Equal(MISSION.YEAR, Globals.currentMission);
		}

		[Fact]
		public void TheYearsSeasonsSlipTheKidUnlessShieldedAndItsEndingLeadsBackToTheDay()
		{
			// Just before water becomes active, the left puddle and middle snow obstacles are
			// disabled. Only the matching season's obstacles are switched on over time.
			var game = Running(MISSION.YEAR, Missions.WaterActive - 0.03f);
			var mc = (YearMissionController)game.missionController;
			Assert.True(Disabled(mc, "puddleLeft") && Disabled(mc, "snowMiddle"));
			Until(() => !Disabled(mc, "puddleMiddle"), 2f);
			Assert.True(Disabled(mc, "snowMiddle"));
			// The animator message for snow swaps puddles off and snow on.
			mc.CustomAnimatorMessage("snowActive");
			Assert.True(Disabled(mc, "puddleMiddle") && !Disabled(mc, "snowRight"));

			// Hitting snow spins the kid out and plays the year's hint, but keeps all three lives.
			Place(mc.obstaclePool, "snowMiddle", 0, 1.5f);
			Run(0.2f);
			Assert.Equal("obstacle_slip_rain", Playing("FxSequencer"));
			Assert.Equal("hint_year", Playing("QuestionsSequencer"));
			Assert.Equal(PRIVIVEX.Runner.Character.ActionState.SPUNOUT, game.character.state);
			Run(0.4f);
			// The spin throws the kid one lane to the side, then returns it to the middle by 1
			// second in total.
			Assert.Equal(1f, Mathf.Abs(game.character.spaceKid.transform.position.x), 2);
			Run(0.6f);
			Assert.Equal(0f, game.character.spaceKid.transform.position.x, 2);
			Assert.Equal(3, Globals.runnerLives);

			// With the shield on, the same snow does not spin the kid out and it stays in the
			// middle lane.
			Globals.runnerActivatedPowerups[POWERUP.SHIELD] = true;
			game.updatePowerup(POWERUP.SHIELD);
			Place(mc.obstaclePool, "snowMiddle", 0, 1.5f);
			Run(0.3f);
			Assert.Equal(0f, game.character.spaceKid.transform.position.x, 2);
			Assert.Equal(PRIVIVEX.Runner.Character.ActionState.RUN, game.character.state);

			// Loads a fresh run near the end of the year to reach its ending.
			game = Running(MISSION.YEAR, 0.965f);
			mc = (YearMissionController)game.missionController;
			Until(() => mc.ending.gameObject.activeSelf, 2f);
			EngineHost.Frame();
			Assert.Equal("OUTRO-YEAR", KidState(game));
			// The ending halts the run by setting the base speed to 0.
			Assert.Equal(0f, game.baseSpeed);
			Assert.Equal("year_ending", mc.audioSequencer.audioSource.clip.name);
			Assert.False(Active("Seasons"));
			Run(0.1f);
			Assert.Equal("END", Name(mc.cameraAnimator));
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER, 4f);
			Assert.Equal(MISSION.DAY, Globals.currentMission);
		}

		[Fact]
		public void NextMissionCyclesThroughTheFourAndStartsTheNextFromItsBeginning()
		{
			// Load is used rather than Running, since nextMission is called directly and the
			// countdown does not matter.
			var game = RunnerTests.Load(MISSION.DAY, 0.4f);
			var mc = game.missionController;
			// Each pair is a mission and the one expected after it. The year wraps back to the
			// day.
			foreach (var (from, to) in new[] { (MISSION.DAY, MISSION.WEEK), (MISSION.WEEK, MISSION.MONTH), (MISSION.MONTH, MISSION.YEAR), (MISSION.YEAR, MISSION.DAY) })
			{
				Globals.currentMission = from;
				// The start time is set to a nonzero value each time, to show that nextMission
				// resets it to 0.
				Globals.runnerStartTime = 0.4f;
				mc.nextMission();
				Assert.Equal(to, Globals.currentMission);
				Assert.Equal(0f, Globals.runnerStartTime);
				Assert.Equal(CALENDARSCENE.RUNNER, Globals.currentScene);
			}
		}
	}
}
