/*
 * Exercises the calendar tool's month and year views inside the running game. Each test opens the
 * calendar on a mission and date, then drives it with text commands, taps and runs of game frames.
 * It then checks the scene objects, sprites, colours, wheel angles and sound clips it finds. Month
 * tests read the day grid through the helpers below, which walk the month picker's scroll content
 * row by row. Year tests read wheel rotation angles and which wheel objects are active.
 */
using System;
using System.Linq;
using PRIVIVEX;
using PRIVIVEX.SimTool.CalendarTool;
using PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker;
using PRIVIVEX.SimTool.CalendarTool.Year;
using UnityEngine;
using Xunit;
using GeoSerialized = PRIVIVEX.Settings_Helper.Location.GeoSerialized;
using Month = Zmanim.JewishCalendar.JewishCalendar.JewishMonth;

namespace Tests
{
	/// <summary>The calendar tool's month and year views (issue 9).</summary>
	public class CalendarViewsTests : CalendarTest
	{
		/// <summary>
		/// All grid lookups go through this one accessor, so a change to where the month picker
		/// keeps its scroll content only needs changing here.
		/// </summary>
		static MonthScrollContent Grid(CalendarTool tool) { return tool.monthView.monthPicker.scrollContent; }

		static DaySquareInfo Square(CalendarTool tool, DateTime date)
		{
			// Flattens every week row into one sequence and matches on the date part only, so the
			// time of day in the argument is ignored; First throws when the date is not in the
			// grid currently shown, which fails the test.
			return Grid(tool).rows.SelectMany(r => r.days).First(d => !d.isBlank && d.dt.Date == date.Date);
		}

		/// <summary>A click on the month picker over the square's middle, as the player taps it.</summary>
		static void Tap(CalendarTool tool, Vector3 at)
		{
			// The click command takes coordinates relative to the month picker, so the world point
			// is turned into an offset from the picker's transform first.
			var offset = at - tool.monthView.monthPicker.transform.position;
			// Invariant formatting keeps a dot as the decimal separator whatever the machine
			// culture, so the command parser reads 12.5 and not 12,5.
			Do(FormattableString.Invariant($"click MonthPicker {offset.x} {offset.y}"));
		}

		/// <summary>
		/// Yields null when no clip is assigned; Find only returns objects active in the hierarchy,
		/// so the named object must be active.
		/// </summary>
		static string Clip(string name) { var a = Find(name).GetComponent<AudioSource>(); return a.clip == null ? null : a.clip.name; }

		[Fact]
		public void MonthViewLaysOutTheYearInWeekRowsAndMarksTheSelectedMonth()
		{
			StoreJerusalem();
			// The month mission hides both day pickers and shows the Hebrew month picker with the
			// Gregorian year picker.
			var tool = OpenCalendar(MISSION.MONTH);
			Assert.False(Active("hDayPicker"));
			Assert.False(Active("gDayPicker"));
			Assert.True(Active("hMonthPicker") && Active("gYearPicker"));
			tool.changeMissionAndDate(MISSION.MONTH, new DateTime(2025, 4, 13));
			Assert.Equal("month_Nissan", SpriteOf("MonthName").name);
			// 5785 is a regular year, so there are twelve month entries; the next test expects
			// thirteen for a leap year.
			Assert.Equal(12, Grid(tool).monthInfos.Count);
			var pesach = Square(tool, new DateTime(2025, 4, 13));
			// Apr 13 2025 is a Sunday, and the grid puts Sunday in the first column at x 0.
			Assert.Equal(0f, pesach.position.x);
			Assert.True(pesach.hasCandles);
			var square = pesach.targetSquare;
			Assert.Equal(PRIVIVEX.Utils.HebrewUtils.NumberToString(15), square.hebrewDay.text);
			Assert.Equal("chag_icon_PESACH", square.chagOverlay.sprite.name);
			Assert.True(square.selectedOverlay.activeSelf);
			Assert.Equal(Grid(tool).staticColorsEnabled.regular, square.bgImage.color);
			// Days of the selected month use the enabled palette; Apr 29 is already 1 Iyar,
			// outside Nisan, so it uses the disabled one.
			Assert.Equal(Grid(tool).staticColorsDisabled.regular, Square(tool, new DateTime(2025, 4, 29)).targetSquare.bgImage.color);

			var tishre = Grid(tool).rows[0].days;
			// The first row starts the year with Tishre; 1 Tishre 5785 is Thursday Oct 3 2024,
			// column 4, so four blanks lead the row.
			Assert.Equal(4, tishre.TakeWhile(d => d.isBlank).Count());

			tool.changeMissionAndDate(MISSION.MONTH, new DateTime(2024, 3, 24));
			Assert.Equal("month_Adar II", SpriteOf("MonthName").name);
			Assert.Equal("chag_icon_PURIM", Square(tool, new DateTime(2024, 3, 24)).targetSquare.chagOverlay.sprite.name);
			// Purim is on Sunday Mar 24, and the fast is marked on the Thursday before it, Mar 21.
			Assert.Equal("chag_icon_TAANIS_ESTHER", Square(tool, new DateTime(2024, 3, 21)).targetSquare.chagOverlay.sprite.name);
			Assert.Equal(tool.dateMedia.adarAlef.header, Grid(tool).monthInfos.First(m => m.month == Month.Adar1).label.img.sprite);

			// The year list built from Tishre 5785 ends with Elul; showing that single month
			// checks that its last real square is 29 Elul, Sep 22 2025.
			var elul = PRIVIVEX.Utils.DateUtils.GetJewishDateInfoListForYear(Month.Tishre, 5785).Last();
			Grid(tool).SetData(new[] { elul }, false);
			Assert.Equal(new DateTime(2025, 9, 22), Grid(tool).rows.SelectMany(r => r.days).Last(d => !d.isBlank).dt);
		}

		[Fact]
		public void GridColumnsFollowTheWeekdayInRegularAndLeapYears()
		{
			StoreJerusalem();
			var tool = OpenCalendar(MISSION.MONTH);
			foreach (var date in new[] { new DateTime(2025, 4, 13), new DateTime(2024, 3, 24) })
			{
				tool.changeMissionAndDate(MISSION.MONTH, date);
				// isLeapYear picks the expected count: 12 for the Apr 2025 date (5785) and 13 for
				// the Mar 2024 date (5784).
				Assert.Equal(tool.topNav.isLeapYear() ? 13 : 12, Grid(tool).monthInfos.Count);
				foreach (var row in Grid(tool).rows)
					for (int column = 0; column < row.days.Count; column++)
					{
						var day = row.days[column];
						// Every square is checked, blanks included: only column 6 is Shabbos, and
						// each real day sits in the column of its DayOfWeek, Sunday 0 to Saturday
						// 6.
						Assert.Equal(column == 6, day.isShabbos);
						if (!day.isBlank) Assert.Equal(column, (int)day.dt.DayOfWeek);
					}
			}
		}

		[Fact]
		public void CandlesAndHolidayMarksFollowTheIsraelToggle()
		{
			var tool = OpenOn(MISSION.MONTH, new DateTime(2025, 4, 13));
			var lastDay = new DateTime(2025, 4, 20);
			// Before the toggle, Apr 20 (22 Nisan) has neither candles nor a holiday mark while
			// Apr 19 has candles; one click on the toggle gives Apr 20 both.
			Assert.False(Square(tool, lastDay).hasCandles);
			Assert.False(Square(tool, lastDay).targetSquare.chagOverlay.gameObject.activeSelf);
			Assert.True(Square(tool, new DateTime(2025, 4, 19)).hasCandles);
			Do("click IsraelToggle");
			Assert.True(Square(tool, lastDay).hasCandles);
			Assert.Equal("chag_icon_PESACH", Square(tool, lastDay).targetSquare.chagOverlay.sprite.name);
			// 18 Iyar, Lag BaOmer, is May 16 2025, counting from 1 Iyar on Apr 29.
			Assert.Equal("chag_icon_LAG_BOMER", Square(tool, new DateTime(2025, 5, 16)).targetSquare.chagOverlay.sprite.name);
		}

		[Fact]
		public void RoshChodeshMarksDayThirtyAndDayOne()
		{
			var tool = OpenOn(MISSION.MONTH, new DateTime(2025, 4, 13));
			// This Nisan has thirty days, so day 30 (Apr 28) shows the end-of-month Rosh Chodesh
			// icon and 1 Iyar (Apr 29) the plain one; Same requires the very sprite objects held
			// by dateMedia.
			Assert.Same(tool.dateMedia.roshChodeshEndOfMonth.icon, Square(tool, new DateTime(2025, 4, 28)).targetSquare.chagOverlay.sprite);
			Assert.Same(tool.dateMedia.GetChagInfoDirect(Zmanim.JewishCalendar.JewishCalendar.JewishHoliday.ROSH_CHODESH).icon, Square(tool, new DateTime(2025, 4, 29)).targetSquare.chagOverlay.sprite);

			tool.changeMissionAndDate(MISSION.MONTH, new DateTime(2024, 12, 31));
			// Dec 31 2024 is 30 Kislev, both Chanukah and Rosh Chodesh: the holiday takes the main
			// overlay and Rosh Chodesh moves to its own overlay, which 29 Kislev (Dec 30) does not
			// show.
			var chanukah = Square(tool, new DateTime(2024, 12, 31)).targetSquare;
			Assert.Equal("chag_icon_CHANUKAH", chanukah.chagOverlay.sprite.name);
			Assert.True(chanukah.roshChodeshOverlay.gameObject.activeSelf);
			Assert.Same(tool.dateMedia.roshChodeshEndOfMonth.icon, chanukah.roshChodeshOverlay.sprite);
			Assert.False(Square(tool, new DateTime(2024, 12, 30)).targetSquare.roshChodeshOverlay.gameObject.activeSelf);
		}

		[Fact]
		public void ADragOnTheMonthsSnapsToTheNearestMonth()
		{
			var tool = OpenOn(MISSION.MONTH, new DateTime(2025, 4, 13));
			// A 60-unit drag leaves Nisan selected while a 230-unit drag moves to Iyar; each Run
			// gives the snap time to settle before reading.
			Do("drag MonthPicker 0 60");
			Run(0.2f);
			Assert.Equal(Month.Nisan, tool.topNav.selectedHebrewMonth);
			Do("drag MonthPicker 0 230");
			Run(0.2f);
			Assert.Equal(Month.Iyar, tool.topNav.selectedHebrewMonth);
			Assert.Equal("month_Iyar", SpriteOf("MonthName").name);
			// The day of the month carries over: 15 Nisan (Apr 13) becomes 15 Iyar (May 13), and
			// the Gregorian picker follows to index 4, May counted from January at 0.
			Assert.Equal(new DateTime(2025, 5, 13), tool.topNav.GetCurrentDt());
			Assert.Equal(4, tool.topNav.gMonthPicker.selectedIndex);
			Assert.Equal("month_swipe", Clip("CalendarFx"));
			Assert.False(Active("MonthLabels"));
		}

		[Fact]
		public void ATapOnADayOpensTheDayViewButNotOnABlankOrTheOverlayButton()
		{
			var tool = OpenOn(MISSION.MONTH, new DateTime(2024, 10, 3));
			// On Oct 3 2024 the first square of row 0 is a leading blank, and neither it nor the
			// overlay button opens a day.
			Tap(tool, Grid(tool).rows[0].days[0].targetSquare.worldPoint);
			Tap(tool, Find("GregorianButton").transform.position);
			Assert.Equal(MISSION.MONTH, Globals.currentMission);

			// A real square opens the day view on its own date, with its selection sound.
			Tap(tool, Square(tool, new DateTime(2024, 10, 9)).targetSquare.worldPoint);
			Assert.Equal(MISSION.DAY, Globals.currentMission);
			Assert.True(Active("DayView"));
			Assert.Equal(new DateTime(2024, 10, 9), tool.topNav.GetCurrentDt());
			Assert.Equal("month_day_select", Clip("CalendarFx"));
		}

		[Fact]
		public void TheGregorianOverlayTurnsTheCanvasToTheThreeDCameraAndBack()
		{
			var tool = OpenOn(MISSION.MONTH, new DateTime(2025, 4, 13));
			var square = Square(tool, new DateTime(2025, 4, 13)).targetSquare;
			// Opening the Gregorian overlay hides the top navigation and menu overlay, shows
			// English day labels and moves the canvas to world space under the month view's 3D
			// camera.
			Do("click GregorianButton");
			Assert.False(Active("TopNav"));
			Assert.True(Active("GregorianOverlay"));
			Assert.Equal("Apr 13", square.englishDay.text);
			Assert.True(square.englishDay.gameObject.activeInHierarchy);
			Assert.Equal(RenderMode.WorldSpace, tool.UICanvas.renderMode);
			Assert.Same(tool.monthView.UICanvas3DCamera, tool.UICanvas.worldCamera);
			Assert.False(tool.menuOverlay.visibility);
			// The following click keeps the 3D camera in use, a tap on a day does not leave the
			// month mission, and after two seconds the camera has reached its target.
			Do("click GregorianButton");
			Assert.True(tool.monthView.use3DCanvasCam);
			Tap(tool, square.worldPoint);
			Assert.Equal(MISSION.MONTH, Globals.currentMission);
			Run(2f);
			Assert.Equal(tool.monthView.target3DCamTransform.position, tool.monthView.UICanvas3DCamera.transform.position);

			// The next click starts the way back: the 3D camera stays in use until, after 2.1
			// seconds, the canvas is screen-space under the UI camera again with navigation and
			// menu restored.
			Do("click GregorianButton");
			Assert.True(tool.monthView.use3DCanvasCam);
			Run(2.1f);
			Assert.False(tool.monthView.use3DCanvasCam);
			Assert.True(Active("TopNav"));
			Assert.False(Active("GregorianOverlay"));
			Assert.False(square.englishDay.gameObject.activeSelf);
			Assert.Equal(RenderMode.ScreenSpaceCamera, tool.UICanvas.renderMode);
			Assert.Same(tool.UICanvasCamera, tool.UICanvas.worldCamera);
			Assert.True(tool.menuOverlay.visibility);

			Do("click GregorianButton");
			Run(2.1f);
			// Changing the date while the overlay is open also brings the regular canvas and top
			// navigation back.
			tool.changeMissionAndDate(MISSION.MONTH, new DateTime(2025, 5, 1));
			Run(2.1f);
			Assert.True(Active("TopNav"));
			Assert.Equal(RenderMode.ScreenSpaceCamera, tool.UICanvas.renderMode);
		}

		[Fact]
		public void YearViewShowsTheYearsWheelTurnedToTheMonthAndTogglesWheels()
		{
			StoreJerusalem();
			var tool = OpenCalendar(MISSION.YEAR);
			Assert.True(Active("hYearPicker") && Active("gYearPicker"));
			Assert.False(Active("hMonthPicker") || Active("IsraelToggle"));
			// May 13 2025 is in a regular year, so the twelve-slice wheel shows and only the Iyar
			// slice has its image enabled.
			tool.changeMissionAndDate(MISSION.YEAR, new DateTime(2025, 5, 13));
			Assert.True(Active("MonthsWheelRegular"));
			Assert.False(Active("MonthsWheelLeap"));
			Assert.Equal(new[] { Month.Iyar }, tool.yearView.monthsWheelRegular.GetComponentsInChildren<MonthSlice>().Where(s => s.image.enabled).Select(s => s.month));
			// Each toggle affects one wheel: weather swaps the Israel wheel for the home one with
			// the year_toggle sound, and the chagim toggle hides the chagim wheel.
			Do("click IsraelWeatherToggle");
			Assert.False(Active("IsraelWeatherWheel"));
			Assert.True(Active("HomeWeatherWheel"));
			Assert.Equal("year_toggle", Clip("CalendarFx"));
			Do("click ChagimToggle");
			Assert.False(Active("ChagimWheelRegular"));
		}

		[Fact]
		public void WheelAnglesFollowTheMonthAndLeapYearsTakeTheThirteenMonthWheel()
		{
			StoreJerusalem();
			var tool = OpenCalendar(MISSION.YEAR);
			var view = tool.yearView;
			tool.changeMissionAndDate(MISSION.YEAR, new DateTime(2024, 3, 24));
			Assert.True(tool.topNav.isLeapYear());
			Assert.True(Active("MonthsWheelLeap") && Active("SliceAdarI") && Active("SliceAdarII"));
			Assert.False(Active("MonthsWheelRegular"));
			// On the thirteen-slice wheels Adar II gives 360 − 27·12 = 36 degrees; with a
			// Jerusalem home the home weather wheel takes the same angle.
			Assert.Equal(360f - 27f * 12, view.monthsWheelLeap.rotationAngle, 2);
			Assert.Equal(360f - 27f * 12, view.chagimWheelLeap.rotationAngle, 2);
			Assert.Equal(360f - 27f * 12, view.weatherWheelAtHome.rotationAngle, 2);

			tool.changeMissionAndDate(MISSION.YEAR, new DateTime(2025, 5, 13));
			Assert.True(Active("MonthsWheelRegular") && Active("SliceAdar"));
			Assert.False(Active("MonthsWheelLeap"));
			// Iyar on the twelve-slice wheel gives 330, which is 360 minus one 30-degree step.
			Assert.Equal(330f, view.monthsWheelRegular.rotationAngle, 2);
			Assert.Equal(330f, view.weatherWheelInIsrael.rotationAngle, 2);

			// 5787 is also a leap year, so the date built in Adar II again takes the
			// thirteen-slice wheel.
			tool.changeMissionAndDate(MISSION.YEAR, Hebrew(5787, Month.Adar2, 1));
			Assert.True(Active("MonthsWheelLeap"));

			// With a southern-hemisphere home the Israel weather wheel stays at 330 while the home
			// wheel sits half a turn away, 330 − 180 = 150.
			Settings.Location.SetGeo(new GeoSerialized { latitude = -33.87, longitude = 151.2, elevation = 20, tzId = "Australia/Sydney", countryCode = "AU", countryName = "Australia" });
			tool = OpenCalendar(MISSION.YEAR);
			tool.changeMissionAndDate(MISSION.YEAR, new DateTime(2025, 5, 13));
			Assert.Equal(330f, tool.yearView.weatherWheelInIsrael.rotationAngle, 2);
			Assert.Equal(150f, tool.yearView.weatherWheelAtHome.rotationAngle, 2);
		}

		[Fact]
		public void ATapOnAMonthSliceOpensThatMonthAndATurnChoosesNothing()
		{
			var tool = OpenOn(MISSION.YEAR, new DateTime(2025, 4, 13));
			// Pressing on a slice starts the rotation loop sound.
			EngineHost.FeedMouse(Find("SliceSivan").transform.position, true);
			Run(0.1f);
			Assert.Equal("year_wheel_rotate", Clip("CalendarLoop"));
			// Dragging from the slice turns the wheel and stops the loop sound, and the drag stays
			// in the year mission instead of opening a month.
			Do("drag SliceSivan 120 0");
			Assert.Null(Clip("CalendarLoop"));
			Assert.Equal(MISSION.YEAR, Globals.currentMission);
			Assert.NotEqual(0f, tool.yearView.monthsWheelRegular.rotationAngle, 1);

			Do("click HomeWeatherToggle");
			// After the weather toggle, a click on the wheel area at this offset still leaves the
			// year mission in place.
			Do("click YearWheels 0 190");
			Assert.Equal(MISSION.YEAR, Globals.currentMission);

			// A plain click on the Iyar slice opens the month view on Iyar, moving 15 Nisan (Apr
			// 13) to 15 Iyar (May 13).
			Do("click SliceIyar");
			Assert.Equal(MISSION.MONTH, Globals.currentMission);
			Assert.True(Active("MonthView"));
			Assert.Equal(Month.Iyar, tool.topNav.selectedHebrewMonth);
			Assert.Equal(new DateTime(2025, 5, 13), tool.topNav.GetCurrentDt());
			Assert.Equal("month_Iyar", SpriteOf("MonthName").name);
		}
	}
}
