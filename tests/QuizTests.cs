/*
 * Drives the simulation quiz in its regular and runner forms, along with the earned power-up
 * scene. End-to-end tests read the spoken question, turn the Earth or drag the Moon to the answer
 * from Right, and click Check. They then read stars, sayings and button labels. Other tests build
 * question phases through Answering to check answer matching and question drawing directly. Today
 * and DaysInMonth come from the clock, so month answers depend on the day the tests run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PRIVIVEX;
using PRIVIVEX.Character;
using PRIVIVEX.SimTool.Simulation;
using PRIVIVEX.SimTool.Simulation.Quiz;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zmanim.JewishCalendar;
using static Tests.SimulationTests;

namespace Tests
{
	public class QuizTests : GameTest
	{
		/// <summary>
		/// Sign-in and the power-up saves need the services, so each test points the game at them.
		/// </summary>
		public QuizTests() { UseServices(); }

		static readonly JewishCalendar calendar = new JewishCalendar();
		static int Today { get { return calendar.GetDayOfMonth(DateTime.Now); } }
		/// <summary>
		/// Both values are read from DateTime.Now at each use, so a run across midnight can see
		/// them change.
		/// </summary>
		static int DaysInMonth { get { return calendar.GetJewishDaysInMonth(calendar.GetYear(DateTime.Now), calendar.GetJewishMonth(DateTime.Now)); } }

		/// <summary>The hour or day that answers each question of the day and month quizzes right.</summary>
		static readonly Dictionary<string, float> Right = new Dictionary<string, float>
		{
			{ "sunrise", 6 }, { "morning", 9.5f }, { "noon", 12.5f }, { "afternoon", 15.5f }, { "sunset", 18.5f }, { "midnight", 0.5f },
			{ "full_moon", 15 }, { "first_quarter", 7.5f }, { "last_quarter", 22 }, { "crescent", 4 }, { "new_moon", 1 },
		};

		/// <summary>
		/// A question saying is its key plus _question; stripping the suffix gives the key used in
		/// Right and in the _right reply.
		/// </summary>
		internal static string Question(SimulationsController c) { return Saying(c).Replace("_question", ""); }

		/// <summary>Drags the Earth until it shows the hour.</summary>
		internal static void TurnToHour(SimulationsController c, float hour)
		{
			// DeltaAngle gives the shortest signed turn from the axis angle to hour·15 degrees,
			// e.g. 0 to hour 6 is 90°, which is dragged as 90/360·width/0.9 pixels.
			float turn = Mathf.DeltaAngle(c.dayAxis.transform.localEulerAngles.z, hour * 15f);
			Do(string.Format(CultureInfo.InvariantCulture, "drag Earth {0} 0", turn / 360f * Screen.width / 0.9f));
		}

		static Star[] Stars(string container) { return Find(container).GetComponentsInChildren<Star>(); }
		static string StarSprite(Star s) { return s.GetComponent<Image>().sprite.name; }

		/// <summary>Takes the runner's quest from the power-up board: QUIZ_RUNNER in the sim tool.</summary>
		internal static SimulationsController StartQuest(MISSION mission)
		{
			// Starts the runner on the mission, opens the power-up board, gives it 0.6 seconds to
			// appear, takes the quest and waits for the SIMTOOL scene.
			RunnerTests.Running(mission);
			Do("click PowerupsButton");
			Run(0.6f);
			Do("click QuestButton");
			RunUntilScene("SIMTOOL");
			Run(0.1f);
			return Find<SimulationsController>();
		}

		[Fact]
		public void TheQuizAsksFiveQuestionsChecksEachAndReturnsToPlay()
		{
			var c = Open(MISSION.DAY);
			Do("click QuizButton");
			var stars = Stars("RegularStars");
			// The quiz starts with five empty stars, one of them highlighted.
			Assert.Equal(5, stars.Length);
			Assert.All(stars, s => Assert.Equal("star_empty", StarSprite(s)));
			Assert.Equal(1, stars.Count(s => s.hilight.activeSelf));
			Assert.Equal("Ask", TextOf("AskButtonLabel"));
			var asked = new List<string>();
			for (int i = 0; i < 5; i++)
			{
				Do("click AskButton");
				var question = Question(c);
				asked.Add(question);
				if (i == 0)
				{
					// The first question is first answered twelve hours off: star 0 turns wrong
					// but Check stays available for another try.
					TurnToHour(c, Right[question] + 12);
					Do("click CheckButton");
					Assert.Equal("star_wrong", StarSprite(stars[0]));
					Assert.Equal("quiz_wrong", Saying(c));
					Assert.True(Active("CheckButton"));
				}
				TurnToHour(c, Right[question]);
				Do("click CheckButton");
				Assert.Equal("star_correct", StarSprite(stars[i]));
				Assert.Equal(i == 4 ? "quiz_all_correct" : "quiz_correct", Saying(c));
				// Waits up to a second for the question's _right reply, after which Check hides
				// and Ask moves on.
				Until(() => Saying(c) == question + "_right", 1f);
				Assert.False(Active("CheckButton"));
				Assert.Equal(i == 4 ? "Finished!" : "Next question", TextOf("AskButtonLabel"));
			}
			// Five different questions were asked, and one more Ask returns to play mode.
			Assert.Equal(5, asked.Distinct().Count());
			Do("click AskButton");
			Assert.Equal(SIMULATIONMODE.PLAY, Globals.currentSimulationMode);
			Assert.False(Active("Quiz"));
		}

		[Fact]
		public void TheRunnersQuestAsksThreeQuestionsAndAllRightEarnsThePowerup()
		{
			var c = StartQuest(MISSION.MONTH);
			Assert.False(Active("Window"));
			Assert.False(Active("MenuOverlay"));
			Assert.False(Active("RegularQuiz"));
			// The runner quest hides the window, menu and regular quiz, and shows three stars with
			// the mission's locked power-up.
			Assert.Equal(3, Stars("RunnerStars").Length);
			Assert.Equal("jetpack_locked", Find("PowerupIcon").GetComponent<Image>().sprite.name);
			Assert.Equal("runner_month_intro", Saying(c));
			for (int i = 0; i < 3; i++)
			{
				Do("click AskButton");
				var question = Question(c);
				// The moon angle is day ÷ days in month × 360, e.g. full moon on 15 of a 30-day
				// month gives 180°; today uses the current day.
				DragMoon(c, (question == "today" ? Today : Right[question]) / DaysInMonth * 360f);
				Do("click CheckButton");
				Assert.Equal("star_correct", StarSprite(Stars("RunnerStars")[i]));
			}
			// After three right answers, Ask leads to the earned power-up scene.
			Do("click AskButton");
			RunUntilScene("EARNED_POWERUP");

			// The day quest shows the flashlight, and quitting returns to the runner through the
			// loader.
			StartQuest(MISSION.DAY);
			Assert.Equal("flashlight_locked", Find("PowerupIcon").GetComponent<Image>().sprite.name);
			Do("click QuitToRunnerButton");
			Assert.Equal(CALENDARSCENE.RUNNER, Globals.currentScene);
			Assert.Equal(Globals.INTERNAL_SCENE_LOADER, EngineHost.SceneName);
		}

		[Fact]
		public void TheOverlaySwitchesMissionsModesAndToolsAndSlidesAway()
		{
			Open(MISSION.DAY);
			// Choosing month selects its toggle sprite, switches the tool icon, plays the overlay
			// sound and shows the Moon.
			Do("click MonthToggle");
			Assert.Equal("MonthToggle_selected", Find("MonthToggle").GetComponent<Image>().sprite.name);
			Assert.Equal("DayToggle", Find("DayToggle").GetComponent<Image>().sprite.name);
			Assert.Equal("calendar_month", Find("ToolButton").GetComponent<Image>().sprite.name);
			Assert.Equal("overlay_button", Find("MenuOverlay").GetComponent<AudioSource>().clip.name);
			Assert.True(Active("Moon"));
			Do("click LearnButton");
			Assert.Equal(Color.white, Find("LearnButtonLabel").GetComponent<Text>().color);
			Assert.Equal(Color.gray, Find("PlayButtonLabel").GetComponent<Text>().color);

			var items = (RectTransform)Find("MenuItems").transform;
			// The arrow slides the items to −300 and turns itself 180°; a second click slides them
			// back, at least halfway after half a second.
			Do("click ArrowButton");
			Run(2f);
			Assert.Equal(-300f, items.anchoredPosition.x, 1);
			Assert.Equal(180f, Find("ArrowButton").transform.localEulerAngles.z, 1);
			Do("click ArrowButton");
			Run(0.5f);
			Assert.InRange(items.anchoredPosition.x, -150f, 0f);

			var log = new StringWriter();
			var stderr = Console.Error;
			// Opening the link is only visible on stderr, so Console.Error is captured and
			// restored in finally so later tests keep their stderr.
			Console.SetError(log);
			try
			{
				Do("click LinkButton");
				RunUntil(() => log.ToString().Contains("Browser shows https://app.example/tap (HTTP/1.1 200 OK)"), 3f);
			}
			finally { Console.SetError(stderr); }

			// The tool button switches to the calendar tool in the SIMTOOL scene, and Home leads
			// back to HOME.
			Do("click ToolButton");
			Assert.Equal(SIMTOOLMODE.CALENDARTOOL, Globals.currentSimToolMode);
			RunUntilScene("SIMTOOL");
			Do("click HomeButton");
			RunUntilScene("HOME");
		}

		[Fact]
		public void TheEarnedPowerupIsUnlockedShownSavedAndComesBackAtSignIn()
		{
			Settings.Location.SetGeo(new PRIVIVEX.Settings_Helper.Location.GeoSerialized { latitude = 31.78, longitude = 35.22, elevation = 754, tzId = "Asia/Jerusalem" });
			StartHome();
			Do("click LoginButton");
			RunUntil(() => Active("LoginFinished"));
			Globals.currentMission = MISSION.MONTH;
			Globals.currentScene = CALENDARSCENE.EARNED_POWERUP;
			// Loading the loader scene with these globals set brings up the earned power-up scene
			// for the month mission.
			SceneManager.LoadScene(Globals.INTERNAL_SCENE_LOADER);
			RunUntilScene("EARNED_POWERUP");
			var kid = Find<SpaceKid>();
			// The jetpack is unlocked and activated, its mesh shows at once, and its emitter only
			// starts after the intro voice and animation.
			Assert.False(Settings.Powerups.IsLocked(POWERUP.JETPACK));
			Assert.True(Globals.runnerActivatedPowerups[POWERUP.JETPACK]);
			Assert.True(kid.jetpackMesh.activeSelf);
			Assert.False(kid.jetpackEmitter.activeSelf);
			RunUntil(() => kid.modelAnimator.GetCurrentAnimatorStateInfo(0).IsName("JETPACK"), 3f);
			var voice = Find("EarnedPowerupController").GetComponent<AudioSource>();
			Assert.Equal("jetpack_intro", voice.clip.name);
			RunUntil(() => kid.jetpackEmitter.activeSelf, 1.5f);
			Do("click ContinueButton");
			Assert.Equal(CALENDARSCENE.RUNNER, Globals.currentScene);

			// Clearing the session locks it again locally; signing in restores the unlock from the
			// service, and the avatar scene offers it.
			Settings.DeleteSession();
			Assert.True(Settings.Powerups.IsLocked(POWERUP.JETPACK));
			StartHome();
			Do("click LoginButton");
			RunUntil(() => Active("LoginFinished"));
			Assert.False(Settings.Powerups.IsLocked(POWERUP.JETPACK));
			Do("click AvatarButton");
			RunUntilScene("AVATAR");
			Assert.True(Active("JetpackButton"));
			Assert.False(Active("JetpackLocked"));
			bool reset = false;
			// Resetting on the service keeps this unlock from carrying over into later tests.
			Find<PRIVIVEX.Api.SimpleApiWindow>().ResetAllPreferences(_ => reset = true);
			RunUntil(() => reset, 3f);
		}

		[Theory]
		[InlineData(MISSION.DAY, POWERUP.FLASHLIGHT, "flashlight_intro", "flashLightEmitter")]
		[InlineData(MISSION.WEEK, POWERUP.SHOES, "boots_intro", null)]
		[InlineData(MISSION.YEAR, POWERUP.SHIELD, "shield_intro", "shield")]
		public void EachMissionEarnsItsPowerupWithItsIntroAndGear(MISSION mission, POWERUP powerup, string intro, string gear)
		{
			// Instant play straight into the earned scene for each mission: the power-up unlocks
			// and its intro plays, and gear is null where no object has to appear.
			Settings.InstantPlay = true;
			Globals.currentMission = mission;
			Globals.currentScene = CALENDARSCENE.EARNED_POWERUP;
			Host.Game.Start();
			RunUntilScene("EARNED_POWERUP");
			Assert.False(Settings.Powerups.IsLocked(powerup));
			RunUntil(() => Find("EarnedPowerupController").GetComponent<AudioSource>().isPlaying, 1f);
			Assert.Equal(intro, Find("EarnedPowerupController").GetComponent<AudioSource>().clip.name);
			if (gear != null) RunUntil(() => Active(gear), 1.5f);
		}

		/// <summary>A question phase with answers set by the test.</summary>
		class Answering : QuestionPhase
		{
			/// <summary>
			/// Passes null as the middle base argument; the answer setter writes currentAnswer
			/// directly.
			/// </summary>
			public Answering(PhaseQuestion[] questions, BaseSimulation simulation) : base(questions, null, simulation) { }
			public int answer { set { currentAnswer = value; } }
		}

		static PhaseAnswer Between(int min, int max) { return new PhaseAnswer { min = min, max = max }; }

		[Fact]
		public void AnswersMatchCorrectRangesBeforeWrongOnesAndZeroMeansExactlyTheOtherEnd()
		{
			var c = Open(MISSION.DAY);
			// Correct ranges are tried before wrong ones, and a 0 end means exactly the other end:
			// 7 matches (0,7); 5 lies in both (3,5) and wrong (2,6) but matches (3,5); 1 matches
			// (1,0); 6 matches (2,6); 9 and 0 match nothing.
			var question = new PhaseQuestion { correct = new[] { Between(0, 7), Between(3, 5) }, wrong = new[] { Between(1, 0), Between(2, 6) } };
			var phase = new Answering(new[] { question }, c.daySimulation);
			foreach (var (answer, right, match) in new[] { (7, true, question.correct[0]), (5, true, question.correct[1]), (1, false, question.wrong[0]), (6, false, question.wrong[1]), (9, false, null), (0, false, null) })
			{
				PhaseAnswer result = null;
				phase.answer = answer;
				Assert.Equal(right, phase.checkAnswer(ref result));
				Assert.Same(match, result);
			}

			Do("click QuizButton");
			Do("click AskButton");
			// The UI reports quiz_wrong for an answer matching no range.
			c.quizUI.assignPhase(phase);
			phase.answer = 9;
			c.quizUI.ChangeState("checking");
			Assert.Equal("quiz_wrong", Saying(c));
		}

		[Fact]
		public void TheQuizDrawsFiveOrInTheRunnerThreeQuestionsWithoutRepeats()
		{
			var c = Open(MISSION.DAY);
			// Six questions, each right only for its own k; per index exactly one k answers right,
			// and the drawn ks must be distinct.
			var questions = Enumerable.Range(1, 6).Select(k => new PhaseQuestion { correct = new[] { Between(k, k) }, wrong = new PhaseAnswer[0] }).ToArray();
			foreach (var (mode, count) in new[] { (SIMULATIONMODE.QUIZ, 5), (SIMULATIONMODE.QUIZ_RUNNER, 3) })
			{
				Globals.currentSimulationMode = mode;
				var phase = new Answering(questions, c.daySimulation);
				Assert.Equal(count, phase.numberOfQuestions);
				var drawn = new List<int>();
				for (phase.currentIndex = 0; phase.currentIndex < count; phase.currentIndex++)
					drawn.Add(Enumerable.Range(1, 6).Single(k => { PhaseAnswer r = null; phase.answer = k; return phase.checkAnswer(ref r); }));
				Assert.Equal(count, drawn.Distinct().Count());
			}
		}

		[Fact]
		public void TheMonthQuizAsksForTodayWithTheRestOfTheMonthWrong()
		{
			var c = Open(MISSION.MONTH);
			Do("click QuizButton");
			var q = c.monthSimulation.phaseSettings.questionsPhase.questions[0];
			Assert.Equal((Today, Today), (q.correct[0].min, q.correct[0].max));
			// The month question is right only for today, and the rest of the month is wrong: on
			// day 10 of 29 the ranges are (1,9) and (11,29); on the first or last day one range is
			// left and (0,0) fills the other.
			var wrong = Today == 1 ? new[] { (2, DaysInMonth), (0, 0) } : Today == DaysInMonth ? new[] { (1, DaysInMonth - 1), (0, 0) } : new[] { (1, Today - 1), (Today + 1, DaysInMonth) };
			Assert.Equal(wrong, q.wrong.Select(w => (w.min, w.max)).ToArray());
		}

		[Fact]
		public void TheStarsPickTheSoundAndAWrongStarMakesTheKidSadThenBackToPlayOrTheRunner()
		{
			var c = Open(MISSION.DAY);
			Do("click QuizButton");
			var quiz = c.quizUI;
			// The correct sound becomes quiz_all_correct once every star is correct.
			Assert.Equal("quiz_wrong", quiz.GetSoundEffect(false).name);
			Assert.Equal("quiz_correct", quiz.GetSoundEffect(true).name);
			foreach (var s in Stars("RegularStars")) s.val = StarValue.CORRECT;
			Assert.Equal("quiz_all_correct", quiz.GetSoundEffect(true).name);

			// Finishing with all answers right returns to play at once.
			c.FinishedQuiz(new[] { true, true });
			Assert.Equal(SIMULATIONMODE.PLAY, Globals.currentSimulationMode);
			Do("click QuizButton");
			// Forcing the finished state makes the kid sad, and the quiz goes back to play within
			// 1.5 seconds.
			quiz.ChangeState("finished");
			Run(0.1f);
			Assert.True(c.spaceKid.modelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Sad"));
			Assert.Equal(SIMULATIONMODE.QUIZ, Globals.currentSimulationMode);
			Until(() => Globals.currentSimulationMode == SIMULATIONMODE.PLAY, 1.5f);

			c = StartQuest(MISSION.DAY);
			// A runner quest with a wrong answer returns to the runner through the loader.
			c.FinishedQuiz(new[] { false, true, true });
			Until(() => Globals.currentScene == CALENDARSCENE.RUNNER, 1.5f);
			Assert.Equal(Globals.INTERNAL_SCENE_LOADER, EngineHost.SceneName);
		}
	}
}
