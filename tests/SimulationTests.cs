/*
 * Tests that drive the sim tool through the test host and check what the player would see and
 * hear. Open starts HOME, sets the mission and clicks into SIMTOOL. The tests then drag or click
 * objects, or set controller state directly, and assert on animator states, window sprites,
 * counter text and the name of the clip playing. DragTo turns a world target into a drag offset.
 * DragMoon and DragEarthRound build on it to reach orbit angles. Expected day and month angles
 * come from the Hebrew calendar for DateTime.Now, so those numbers change with the date the tests
 * run.
 */
using System;
using System.Globalization;
using PRIVIVEX;
using PRIVIVEX.SimTool.Simulation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zmanim.JewishCalendar;
using GeoSerialized = PRIVIVEX.Settings_Helper.Location.GeoSerialized;
using Sims = Host.Scenes.Simulations;

namespace Tests
{
	public class SimulationTests : GameTest
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets services set up afresh
		/// before it runs.
		/// </summary>
		public SimulationTests() { UseServices(); }

		/// <summary>Opens the sim tool from HOME's SimulationButton with the mission a runner would have left.</summary>
		internal static SimulationsController Open(MISSION mission)
		{
			// Set before StartHome, so the home scene starts with this location already in
			// settings.
			Settings.Location.SetGeo(new GeoSerialized { latitude = 31.78, longitude = 35.22, elevation = 754, tzId = "Asia/Jerusalem" });
			StartHome();
			// Set after HOME has started and before the click, so the mission is in place when the
			// sim tool opens.
			Globals.currentMission = mission;
			Do("click SimulationButton");
			RunUntilScene("SIMTOOL");
			// Lets the new scene run a tenth of a second before the controller is looked up and
			// returned.
			Run(0.1f);
			return Find<SimulationsController>();
		}

		/// <summary>The clip the kid is saying, or null.</summary>
		internal static string Saying(SimulationsController c)
		{
			var source = c.audioSequencer.audioSource;
			// A clip that has finished reads as null, which is how tests assert silence, not just
			// the last clip.
			return source.isPlaying ? source.clip.name : null;
		}

		internal static string Sprite(string image) { return Find(image).GetComponent<Image>().sprite.name; }

		/// <summary>Drags the named object so that the drag's last held step (nine tenths of the way) is over the world point.</summary>
		internal static void DragTo(string name, Vector3 world)
		{
			// The drag holds its last step at nine tenths of the offset, so dividing by 0.9 puts
			// that step on the target; a target 90 pixels right gives an offset of 100.
			var offset = (Camera.main.WorldToScreenPoint(world) - Camera.main.WorldToScreenPoint(Find(name).transform.position)) / 0.9f;
			Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", name, offset.x, offset.y));
		}

		/// <summary>Drags the Moon round its orbit to the angle, a quarter turn at most a drag.</summary>
		internal static void DragMoon(SimulationsController c, float angle)
		{
			float from = c.monthOrbit.GetCurrentAngle(), turn = Mathf.DeltaAngle(from, angle);
			// Splits the shortest signed turn into equal steps of at most 80 degrees; a turn of
			// 170 gives 3 steps of about 56.7 each.
			int steps = Mathf.CeilToInt(Mathf.Abs(turn) / 80f);
			for (int i = 1; i <= steps; i++)
				DragTo("Moon", c.monthOrbit.orbitCollider.transform.position + Quaternion.AngleAxis(from + turn * i / steps, Vector3.forward) * Vector3.up * Sims.MoonOrbit);
		}

		/// <summary>Drags the Earth round the Sun to the angle from its start, clockwise on the screen.</summary>
		static void DragEarthRound(float angle)
		{
			// The sine is negated so a growing angle moves clockwise on screen; 90 puts the target
			// straight below the origin at radius Sims.EarthOrbit.
			DragTo("Earth", new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), -Mathf.Sin(angle * Mathf.Deg2Rad), 0) * Sims.EarthOrbit);
		}

		static readonly JewishCalendar calendar = new JewishCalendar();
		/// <summary>
		/// Read afresh on each call from today's Hebrew month, so it is 29 or 30.
		/// </summary>
		static int DaysInMonth { get { return calendar.GetJewishDaysInMonth(calendar.GetYear(DateTime.Now), calendar.GetJewishMonth(DateTime.Now)); } }
		/// <summary>
		/// Maps a day to an orbit angle; day 15 of a 30-day month gives 180.
		/// </summary>
		static float DayAngle(float day) { return day / DaysInMonth * 360f; }

		[Fact]
		public void TheToolOpensOnTheMissionAndEachModeShowsItsPhase()
		{
			var c = Open(MISSION.DAY);
			Assert.True(c.daySimulation.gameObject.activeSelf);
			Assert.False(c.monthSimulation.gameObject.activeSelf);
			Assert.True(c.cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("Day"));
			Assert.Equal("night", Sprite("WindowPrev"));
			Assert.False(Active("CounterPanel"));
			Assert.Null(Saying(c));
			Do("click LearnButton");
			Assert.Equal("day_learn_intro", Saying(c));
			Do("click MonthToggle");
			Run(0.1f);
			Assert.True(c.cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("Month"));
			Assert.True(Active("Moon"));
			Assert.Equal("month_moon_big", Saying(c));
			Do("click QuizButton");
			Assert.True(Active("Quiz"));
			Assert.Equal(5, Find("RegularStars").transform.childCount);
			Assert.Equal(-1, c.sceneCamera.cullingMask);
		}

		[Fact]
		public void DraggingTheEarthTurnsItAndTheWindowShowsTheHour()
		{
			var c = Open(MISSION.DAY);
			Do("drag Earth 200 0");
			// Only 180 of the 200 pixels are held (nine tenths), and a full screen width of held
			// drag is one turn.
			float angle = 180f / Screen.width * 360f;
			Assert.Equal(angle, c.dayAxis.transform.localEulerAngles.z, 1);
			// At 15 degrees an hour, the turn divided by 15 gives the hour.
			Assert.Equal(angle / 15f, c.daySimulation.getHour(), 2);
			Assert.Equal("dawn", Sprite("WindowPrev"));
			Assert.Equal("sunrise", Sprite("WindowNext"));
			Assert.Equal("label_dawn", Sprite("WindowLabel"));
		}

		[Fact]
		public void DayLearnCountsOnlyForwardTurnsThenShowsIsraelAndTheCounter()
		{
			var c = Open(MISSION.DAY);
			Do("click LearnButton");
			Do("drag Earth -300 0");
			Assert.Equal("day_wrong_way", Saying(c));
			Assert.True(Active("AxisArrows"));
			Do("drag Earth 300 0");
			Assert.False(Active("AxisArrows"));
			Assert.Null(Saying(c));
			Do("drag Earth 600 0");
			Assert.Equal("day_israel", Saying(c));
			Until(() => Active("IsraelFlag"), 1.5f);
			Until(() => Active("CounterPanel"), 1.5f);
			Until(() => Saying(c) == "day_find_sunrise", 2.5f);
		}

		[Fact]
		public void DayLearnEndsAtSunriseThenOneTurnNamesEachTimeOfDay()
		{
			var c = Open(MISSION.DAY);
			Globals.currentSimulationMode = SIMULATIONMODE.LEARN;
			c.daySimulation.ShowPhase(3, true);
			Run(0.6f);
			Do("drag Earth 360 0");
			Assert.Equal("day_sunrise_found", Saying(c));
			Until(() => Saying(c) == "day_watch_a_day", 1.5f);
			Do("click Earth");
			Until(() => Saying(c) == "say_sunrise", 1.5f);
			Until(() => Saying(c) == "day_finished", 2f);
			Until(() => Globals.currentSimulationMode == SIMULATIONMODE.PLAY, 1.5f);
		}

		[Fact]
		public void TheWeekShowsItsQuizInEveryModeAndReadsTheTurnAsSevenDays()
		{
			var c = Open(MISSION.WEEK);
			Assert.True(Active("Quiz"));
			Do("click LearnButton");
			Assert.True(Active("Quiz"));
			Assert.True(c.cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("Week"));
			Do("drag Earth 600 0");
			Assert.Equal("Wednesday", Sprite("WindowPrev"));
			// 600 pixels of drag hold 540, and a screen width of turn reads as seven days.
			Assert.Equal(540f / Screen.width * 7f, c.weekSimulation.getHour(), 2);
		}

		[Fact]
		public void TheMoonStartsAtTodayAndDraggingItShowsTheDayAndItsPhase()
		{
			var c = Open(MISSION.MONTH);
			int today = calendar.GetDayOfMonth(DateTime.Now);
			Assert.Equal(DayAngle(today) % 360f, c.monthOrbit.GetCurrentAngle() % 360f, 1);
			Assert.Equal(today.ToString(), TextOf("Counter"));
			// Picks a day on the far side of the month from today, so the drag is a long one
			// whatever the date.
			int target = today > 15 ? 4 : 20;
			DragMoon(c, DayAngle(target));
			Assert.Equal(target, c.monthSimulation.getDay(), 1);
			Assert.Equal(target.ToString(), TextOf("Counter"));
			Assert.Equal("moon_day_" + target, Sprite("WindowPrev"));
		}

		[Fact]
		public void MonthLearnShowsTheBigMoonOrbitingAndIgnoresDragsDuringNarration()
		{
			var c = Open(MISSION.MONTH);
			Do("click LearnButton");
			float start = c.monthOrbit.GetCurrentAngle();
			Run(1f);
			Assert.True(c.moonCameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("Big"));
			Assert.Equal(0, c.sceneCamera.cullingMask);
			// In learn mode the Moon orbits on its own, so one second should move it between 30
			// and 120 degrees.
			Assert.InRange(Mathf.DeltaAngle(start, c.monthOrbit.GetCurrentAngle()), 30f, 120f);
			Assert.False(Active("CounterPanel"));
			// A drag during the narration must leave the same clip playing.
			Do("drag Moon 0 -50");
			Assert.Equal("month_moon_big", Saying(c));
		}

		[Fact]
		public void MonthLearnGatesWaitForDayOneAGoodWayRoundDay29AndBackToDayOne()
		{
			var c = Open(MISSION.MONTH);
			Globals.currentSimulationMode = SIMULATIONMODE.LEARN;
			c.monthSimulation.ShowPhase(2, false);
			DragMoon(c, DayAngle(1));
			Assert.False(Active("CounterPanel"));
			// The first drag to day 1 came during the narration and was ignored; after the wait, a
			// small drag to 1.2 shows the counter.
			Run(1f);
			DragMoon(c, DayAngle(1.2f));
			Assert.True(Active("CounterPanel"));
			// From day 1.2 the shortest way to 28.8 is backwards, so the gate stays shut; going
			// forward through 100 and 200 degrees opens it.
			DragMoon(c, DayAngle(28.8f));
			Assert.False(Active("MonthLunarLabel"));
			DragMoon(c, 100f);
			DragMoon(c, 200f);
			DragMoon(c, DayAngle(28.8f));
			Assert.True(Active("MonthLunarLabel"));
			Assert.Equal("month_lunar_month", Saying(c));
			Until(() => Saying(c) == "month_go_back", 1.5f);
			Run(1f);
			// Going straight back past day 1 does not finish; only the forward round through 200
			// degrees does.
			DragMoon(c, DayAngle(1.2f));
			Assert.Null(Saying(c));
			DragMoon(c, 200f);
			DragMoon(c, DayAngle(1.2f));
			Assert.Equal("month_finished", Saying(c));
			Until(() => Globals.currentSimulationMode == SIMULATIONMODE.PLAY, 1.5f);
		}

		[Fact]
		public void DraggingTheEarthRoundTheSunShowsTheMonthAndMovesTheMoonAndTheDays()
		{
			var c = Open(MISSION.YEAR);
			// A Hebrew leap year has 13 months.
			int months = calendar.IsLeapYearFromDateTime(DateTime.Now) ? 13 : 12;
			Assert.Equal(months, c.yearSimulation.monthsInYear);
			DragEarthRound(100f);
			float perc = c.earthOrbitAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			Assert.Equal(100f / 360f, perc, 3);
			Assert.Equal(perc * months, c.yearSimulation.currentMonth, 3);
			// 100/360 of a year is 3.33 months at 12 a year, or 3.61 at 13, and both show month_4.
			Assert.Equal("month_4", Sprite("WindowPrev"));
			// The Earth-Moon group sits 100 degrees clockwise of the start, on the Earth's orbit.
			Assert.Equal(0f, Vector3.Distance(Quaternion.Euler(0, 0, -100f) * Vector3.right * Sims.EarthOrbit, c.earthMoonGroup.transform.position), 1);
			// DeltaAngle compares the day axis with perc times 131400 degrees modulo a full turn.
			Assert.Equal(0f, Mathf.DeltaAngle(perc * 131400f, c.dayAxis.transform.localEulerAngles.z), 0);
			// The Moon turns once for each month, so it has turned perc times months times 360
			// degrees.
			Assert.Equal(0f, Mathf.DeltaAngle(perc * months * 360f, c.monthOrbit.GetCurrentAngle()), 0);
		}

		[Fact]
		public void YearLearnWaitsForFourMonthsThenNamesEachMonthBackToTheStart()
		{
			var c = Open(MISSION.YEAR);
			Do("click LearnButton");
			Assert.True(Active("YearOrbitLabel"));
			Assert.True(Active("YearIsraelFlag"));
			Until(() => !Active("YearOrbitLabel"), 1.5f);
			// 110 degrees is 3.67 months (3.97 at 13), short of four, so nothing is said; 170 is
			// past four.
			DragEarthRound(110f);
			Assert.Null(Saying(c));
			DragEarthRound(170f);
			Assert.Equal("year_orbit", Saying(c));
			Until(() => Saying(c) == "year_months", 2.5f);
			Run(1f);
			DragEarthRound(200f);
			Assert.StartsWith("say_month_", Saying(c));
			DragEarthRound(30f);
			Assert.NotEqual("year_finished", Saying(c));
			DragEarthRound(170f);
			Assert.Equal("year_finished", Saying(c));
			Until(() => Globals.currentSimulationMode == SIMULATIONMODE.PLAY, 1.5f);
		}

		[Fact]
		public void HourAndWeekDayFollowTheEarthsTurnAndAreAtLeastOne()
		{
			var c = Open(MISSION.DAY);
			var earth = c.dayAxis.transform;
			// A turn of 90 gives hour 90/15 = 6 and week day 90/360*7 = 1.75; at 0 and 2 degrees
			// the raw values are below 1 and come out as 1.
			foreach (var (z, hour, weekDay) in new[] { (0f, 1f, 1f), (2f, 1f, 1f), (90f, 6f, 1.75f), (270f, 18f, 5.25f) })
			{
				earth.localEulerAngles = new Vector3(0, 0, z);
				Assert.Equal(hour, c.daySimulation.getHour(), 3);
				Assert.Equal(weekDay, c.weekSimulation.getHour(), 3);
			}
		}

		[Fact]
		public void MoonAnglesRoundTripAndYearPercGivesTwelveOrThirteenMonths()
		{
			var c = Open(MISSION.YEAR);
			foreach (var angle in new[] { 10f, 45f, 180f, 300f })
			{
				c.monthOrbit.RotateToAngle(angle);
				Assert.Equal(angle, c.monthOrbit.GetCurrentAngle(), 1);
			}
			// Perc 0 comes out as month 1, and 1.5 at 13 months would be 19.5 but comes out as 13,
			// so the month stays between 1 and monthsInYear.
			foreach (var (months, perc, month) in new[] { (12, 0f, 1f), (12, 0.5f, 6f), (13, 0.5f, 6.5f), (13, 1.5f, 13f) })
			{
				c.yearSimulation.monthsInYear = months;
				c.yearSimulation.SetPercAndGetMonth(perc);
				Assert.Equal(month, c.yearSimulation.currentMonth, 3);
			}
		}

		[Fact]
		public void TheWindowPicksTheFirstRangeAndFadesIntoTheNextPastTheTransition()
		{
			var c = Open(MISSION.DAY);
			var w = c.window;
			w.Show(4f, true);
			Assert.Equal("dawn", Sprite("WindowPrev"));
			Assert.Equal("sunrise", Sprite("WindowNext"));
			Assert.Equal("4", w.counter.text);
			Assert.Equal(0f, w.nextImage.color.a);
			w.Show(5.4f, true);
			// At 5.4 the next image is a fifth of the way into its fade, eased by SmoothStep.
			Assert.Equal(Mathf.SmoothStep(0, 1, 0.2f), w.nextImage.color.a, 3);
			// With false, 23 shows the counter 5; with true, even 30 is shown as given and stays
			// on the evening range.
			w.Show(23f, false);
			Assert.Equal("evening", Sprite("WindowPrev"));
			Assert.Equal("night", Sprite("WindowNext"));
			Assert.Equal("5", w.counter.text);
			w.Show(30f, true);
			Assert.Equal("evening", Sprite("WindowPrev"));
			Assert.Equal("30", w.counter.text);
		}
	}
}
