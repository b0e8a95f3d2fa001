/*
 * Tests for the calendar tool in the SIMTOOL scene: the top navigation pickers, the day view's
 * zmanim strip, the weather strip, the top date bar and the holiday media. Expected values come
 * from Zmanim's JewishCalendar. CalendarTest provides the shared steps: storing a Jerusalem
 * location, opening the tool from HOME with a chosen mission, dragging a picker row to the centre,
 * and jumping straight to a mission and date. Several tests compare against DateTime.Now and work
 * out their expected text from it, while others pin fixed dates. Some UI changes get a Run(0.1f)
 * before the assertions that follow.
 */
using System;
using System.Globalization;
using System.Linq;
using PRIVIVEX;
using PRIVIVEX.Interactions.TextPicker;
using PRIVIVEX.SimTool.CalendarTool;
using PRIVIVEX.SimTool.CalendarTool.Day;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zmanim.JewishCalendar;
using GeoSerialized = PRIVIVEX.Settings_Helper.Location.GeoSerialized;
using Holiday = Zmanim.JewishCalendar.JewishCalendar.JewishHoliday;
using Month = Zmanim.JewishCalendar.JewishCalendar.JewishMonth;

namespace Tests
{
	/// <summary>Opens the calendar tool from HOME with a stored location, and moves its pickers.</summary>
	public abstract class CalendarTest : GameTest
	{
		/// <summary>
		/// One shared calendar, used only to work out expected Hebrew dates and, through Hebrew(),
		/// to turn a Hebrew year, month and day into a DateTime.
		/// </summary>
		protected static readonly JewishCalendar JCal = new JewishCalendar();

		/// <summary>
		/// xUnit creates a new instance for every test, so UseServices runs before each calendar
		/// test.
		/// </summary>
		protected CalendarTest() { UseServices(); }

		protected static void StoreJerusalem()
		{
			// inIsrael is true, so the Israel toggle starts selected, which the first test checks.
			Settings.Location.SetGeo(new GeoSerialized { latitude = 31.78, longitude = 35.22, elevation = 754, tzId = "Asia/Jerusalem", inIsrael = true, countryCode = "IL", countryName = "Israel" });
		}

		/// <summary>HOME with a stored location, then the calendar button, as the player does.</summary>
		protected static CalendarTool OpenCalendar(MISSION mission = MISSION.DAY)
		{
			// The mission is set in Globals before HOME starts, so the tool opens in that
			// mission's view. The short run after the scene loads comes before the tool is looked
			// up.
			Globals.currentMission = mission;
			StartHome();
			Do("click CalendarToolButton");
			RunUntilScene("SIMTOOL");
			Run(0.1f);
			return Find<CalendarTool>();
		}

		/// <summary>Drags the picker so the row at the index comes to its centre, as the player does.</summary>
		protected static void DragTo(TextPickerController picker, int index)
		{
			// The drag distance is the row difference times the cell height, so moving a picker
			// from row 3 to row 14 drags 11 cell heights. Invariant formatting writes a fractional
			// height with '.' whatever the current culture.
			Do(FormattableString.Invariant($"drag {picker.pickerId}Picker 0 {(index - picker.selectedIndex) * Host.Scenes.Calendar.PickerCellHeight}"));
			Run(0.1f);
		}

		/// <summary>Opens the calendar in Jerusalem and moves it to the mission and date, as a tap on a day or month does.</summary>
		protected static CalendarTool OpenOn(MISSION mission, DateTime date)
		{
			StoreJerusalem();
			var tool = OpenCalendar(mission);
			// changeMissionAndDate sets mission and date directly, without moving any picker.
			tool.changeMissionAndDate(mission, date);
			return tool;
		}

		protected static Sprite SpriteOf(string name) { return Find(name).GetComponent<Image>().sprite; }

		protected static DateTime Hebrew(int year, Month month, int day) { return JCal.GetJewishDateTime(year, month, day); }
	}

	/// <summary>The calendar tool's opening, top nav, day view, weather and top date bar (issue 8).</summary>
	public class CalendarTests : CalendarTest
	{

		[Fact]
		public void OpeningShowsTodayInTheMissionsViewAndNoneAfterTheWeekRunner()
		{
			StoreJerusalem();
			var tool = OpenCalendar();
			// The tool opens on today. The Israel toggle follows the stored flag, and the DAY
			// mission shows the day view with all six pickers. HebrewDay is today's Hebrew day as
			// a Hebrew numeral, reversed by HebrewUtils.ReverseString.
			Assert.Equal(DateTime.Now.Date, tool.topNav.GetCurrentDt());
			Assert.True(tool.topNav.inIsraelToggle.selected);
			Assert.True(Active("DayView"));
			foreach (var id in new[] { "hDay", "hMonth", "hYear", "gDay", "gMonth", "gYear" }) Assert.True(Active(id + "Picker"));
			Assert.Equal(HebrewUtils.ReverseString(new HebrewDateFormatter().formatHebrewNumber(JCal.GetDayOfMonth(DateTime.Now))), TextOf("HebrewDay"));

			var abroad = new GeoSerialized { latitude = 40.71, longitude = -74.0, elevation = 10, tzId = "America/New_York", countryCode = "US", countryName = "United States" };
			Settings.Location.SetGeo(abroad);
			// With a location abroad and the WEEK mission, the toggle is off and no day view is
			// shown. The target day is 15, or 10 when today is already 15, so the drag always
			// changes the day. Row index is day−1, and the moon sprite is numbered by the Hebrew
			// day.
			tool = OpenCalendar(MISSION.WEEK);
			Assert.False(tool.topNav.inIsraelToggle.selected);
			Assert.False(Active("DayView"));
			int day = JCal.GetDayOfMonth(DateTime.Now) == 15 ? 10 : 15;
			DragTo(tool.topNav.hDayPicker, day - 1);
			Do("click DayToggle");
			Run(0.1f);
			Assert.True(Active("DayView"));
			Assert.Equal("moon_" + day, SpriteOf("Moon").name);
		}

		[Fact]
		public void PickersTakeTheDateFromTheSideTouchedAndSetTheOther()
		{
			StoreJerusalem();
			var nav = OpenCalendar().topNav;
			// The expected result means the year rows run down from five years ahead: row k is
			// (current year + 5) − k, so this index chooses 2025. Month row 3 is April and day row
			// 15 is day 16, and the Hebrew side follows.
			DragTo(nav.gYearPicker, DateTime.Now.AddYears(5).Year - 2025);
			DragTo(nav.gMonthPicker, 3);
			DragTo(nav.gDayPicker, 15);
			Assert.Equal(new DateTime(2025, 4, 16), nav.GetCurrentDt());
			Assert.Equal(Hebrew(5785, Month.Nisan, 18), nav.GetCurrentDt());
			Assert.Equal("chag_header_CHOL_HAMOED_PESACH", SpriteOf("ChagHeader").name);

			// Moving the Hebrew side to row 14 (day 15) moves the Gregorian date three days back.
			// The Gregorian day picker follows to row 12, which is day 13.
			DragTo(nav.hDayPicker, 14);
			Assert.Equal(new DateTime(2025, 4, 13), nav.GetCurrentDt());
			Assert.Equal(12, nav.gDayPicker.selectedIndex);
			Assert.Equal("ו״ט", TextOf("HebrewDay"));
			Assert.Equal("chag_header_PESACH", SpriteOf("ChagHeader").name);

			// One Hebrew month row forward keeps the day of the month and moves into Iyar. The
			// Gregorian month picker follows to row 4.
			DragTo(nav.hMonthPicker, nav.hMonthPicker.selectedIndex + 1);
			Assert.Equal(new DateTime(2025, 5, 13), nav.GetCurrentDt());
			Assert.Equal(4, nav.gMonthPicker.selectedIndex);
			Assert.Equal("month_Iyar", SpriteOf("HebrewMonthHeader").name);

			Do("click TodayButton");
			Assert.Equal(DateTime.Now.Date, nav.GetCurrentDt());
		}

		[Fact]
		public void DayViewShowsTheZmanimStripAndTheHebrewDate()
		{
			var tool = OpenOn(MISSION.DAY, new DateTime(2025, 4, 13));
			// The slices come from the day view's pool in display order, running from the previous
			// sunset to this day's sunset with blank rows between the named zmanim. Sunrise is row
			// 5 and sunset row 12, both parsed from "h:mm tt" text and checked within 20-minute
			// windows.
			var slices = tool.dayView.GetComponent<ObjectPool>().GetObjectsInUse().Select(g => g.GetComponent<ZmanSlice>()).ToList();
			Assert.Equal(new[] { "Sunset", "", "Nightfall", "Midnight", "Dawn", "Sunrise", "Latest Shema", "", "Midday", "", "", "", "Sunset" },
				slices.Select(s => s.englishText.text));
			var sunrise = DateTime.ParseExact(slices[5].timeText.text, "h:mm tt", CultureInfo.InvariantCulture).TimeOfDay;
			var sunset = DateTime.ParseExact(slices[12].timeText.text, "h:mm tt", CultureInfo.InvariantCulture).TimeOfDay;
			Assert.InRange(sunrise, new TimeSpan(6, 0, 0), new TimeSpan(6, 20, 0));
			Assert.InRange(sunset, new TimeSpan(19, 0, 0), new TimeSpan(19, 20, 0));
			var place = Settings.Location.GetGeoLocation();
			var sunsetBefore = new Zmanim.ComplexZmanimCalendar(new DateTime(2025, 4, 12), place).GetSunset().Value;
			// Midnight, row 3, must be exactly halfway between the previous day's sunset, worked
			// out here with ComplexZmanimCalendar, and sunrise. The tick difference is halved with
			// integer division, so an odd tick count rounds down.
			Assert.Equal(sunsetBefore + TimeSpan.FromTicks((slices[5].dt - sunsetBefore).Ticks / 2), slices[3].dt);

			// The strip starts on the previous evening, so the first date box names the previous
			// civil day, and that day's name carries a colour tag.
			Assert.StartsWith("<color=#D69813FF>Saturday</color>\n", TextOf("GregorianDay1"));
			Assert.EndsWith("April 12</size></color>", TextOf("GregorianDay1"));
			Assert.EndsWith("April 13</size></color>", TextOf("GregorianDay2"));
			// The slice height is the strip height divided by the slice count. The first Gregorian
			// date box must be 3.5 slices tall, compared to 2 decimals.
			float sliceHeight = tool.dayView.sliceHolder.rect.height / slices.Count;
			Assert.Equal(3.5f * sliceHeight, tool.dayView.gregorianDay1Rect.sizeDelta.y, 2);
			Assert.Equal("ו״ט", TextOf("HebrewDay"));
			Assert.Equal("month_Nissan", SpriteOf("HebrewMonthHeader").name);
			Assert.Equal("yom_Sunday", SpriteOf("HebrewDayOfWeekHeader").name);
			Assert.Equal("moon_15", SpriteOf("Moon").name);
			Assert.Equal("chag_icon_PESACH", SpriteOf("ChagIcon").name);

			// The advanced view fills row 1, blank until now, with Twilight.
			Do("click AdvancedButton");
			Assert.Equal("Twilight", tool.dayView.GetComponent<ObjectPool>().GetObjectsInUse()[1].GetComponent<ZmanSlice>().englishText.text);
		}

		[Fact]
		public void KeysAndSwipesOnTheStripMoveADay()
		{
			// This opens on 1 Iyar, which is the 29th. Once the strip is clicked, Down moves a day
			// back and Up a day forward. A drag of 150 up the strip also moves a day forward and
			// plays the day_swipe clip.
			var tool = OpenOn(MISSION.DAY, Hebrew(5785, Month.Iyar, 1));
			Do("click ZmanStrip");
			Do("press DownArrow");
			Assert.Equal(new DateTime(2025, 4, 28), tool.topNav.GetCurrentDt());
			Assert.EndsWith("April 28</size></color>", TextOf("GregorianDay2"));
			Do("press UpArrow");
			Assert.Equal(new DateTime(2025, 4, 29), tool.topNav.GetCurrentDt());
			Do("drag ZmanStrip 0 150");
			Assert.Equal(new DateTime(2025, 4, 30), tool.topNav.GetCurrentDt());
			Assert.Equal("day_swipe", Find("CalendarFx").GetComponent<AudioSource>().clip.name);

			// After clicking the top date, the Up key leaves the date where it was.
			Do("click TodayDate");
			Do("press UpArrow");
			Assert.Equal(new DateTime(2025, 4, 30), tool.topNav.GetCurrentDt());
		}

		[Fact]
		public void WeatherIsPickedOnTheStripOrDroppedOnTheTarget()
		{
			StoreJerusalem();
			OpenCalendar();
			// Dragging the weather strip left by 100 selects SUNNY_CLOUD, shown with its caption.
			Do("drag WeatherStrip -100 0");
			Assert.Equal("weather_SUNNY_CLOUD", SpriteOf("CurrentWeather").name);
			Assert.Equal("weather_caption_SUNNY_CLOUD", SpriteOf("CurrentWeatherCaption").name);

			// A drag of 200 does not reach the target, which keeps its empty sprite and its hint.
			// A drag of 340 places the weather there, hides the hint, plays weather_place and
			// leaves no draggable clone.
			Do("drag WeatherSunnyCloud 0 200");
			Assert.Equal("weather_target", SpriteOf("WeatherTarget").name);
			Assert.True(Active("WeatherTargetHint"));
			Do("drag WeatherSunnyCloud 0 340");
			Assert.Equal("weather_SUNNY_CLOUD", SpriteOf("WeatherTarget").name);
			Assert.False(Active("WeatherTargetHint"));
			Assert.Equal("weather_place", Find("CalendarFx").GetComponent<AudioSource>().clip.name);
			Assert.False(Active("WeatherDraggable(Clone)"));
		}

		[Fact]
		public void TopDateBarShowsYesterdayAndToday()
		{
			StoreJerusalem();
			OpenCalendar();
			var now = DateTime.Now;
			Assert.Equal(now.AddDays(-1).ToString("dddd, MMMM d, yyyy"), TextOf("LastNightDate"));
			Assert.Equal(now.ToString("dddd, MMMM d, yyyy"), TextOf("TodayDate"));
			Assert.Equal(JCal.GetYear(now).ToString(), TextOf("HebrewYearNumber"));
			Assert.Equal(HebrewUtils.ReverseString(new HebrewDateFormatter().formatHebrewNumber(JCal.GetYear(now))), TextOf("HebrewYearLetters"));
			// The day-of-week sprite name is built from the English DayOfWeek name.
			Assert.Equal("bar_yom_" + now.DayOfWeek, SpriteOf("HebrewDayOfWeek").name);
			var month = JCal.GetJewishMonth(now);
			// In a non-leap year JewishCalendar reports Adar as Adar1, and the bar shows it as
			// plain Adar. Every other month takes its name from JewishMonthToString.
			Assert.Equal(!JCal.IsLeapYear(JCal.GetYear(now)) && month == Month.Adar1 ? "bar_month_Adar" : "bar_month_" + DateUtils.JewishMonthToString(month, true), SpriteOf("HebrewMonth").name);
		}

		[Fact]
		public void PickersStayInStepAcrossShortMonthsAndLeapYears()
		{
			StoreJerusalem();
			var nav = OpenCalendar().topNav;
			// Setting 1 Iyar and then the Gregorian day before it lands on 30 Nisan, with
			// Gregorian day row 27, which is day 28.
			nav.SetPickersToDate(Hebrew(5785, Month.Iyar, 1));
			nav.SetPickersToDate(new DateTime(2025, 4, 28));
			Assert.Equal(Hebrew(5785, Month.Nisan, 30), nav.GetCurrentDt());
			Assert.Equal(27, nav.gDayPicker.selectedIndex);

			// Choosing Iyar while the day is 30 gives Iyar 29, so the day is capped at Iyar's 29
			// days.
			nav.OnTextChosen("hMonth", nav.GetCurrentMonthsOfYearList().FindIndex(m => m.month == Month.Iyar), "");
			Assert.Equal(Hebrew(5785, Month.Iyar, 29), nav.GetCurrentDt());

			// This Gregorian date falls in a leap Hebrew year, so the month is Adar II and the
			// year lists 13 months.
			nav.SetPickersToDate(new DateTime(2024, 3, 24));
			Assert.Equal(Month.Adar2, nav.selectedHebrewMonth);
			Assert.Equal(Hebrew(5784, Month.Adar2, 14), nav.GetCurrentDt());
			Assert.True(nav.isLeapYear());
			Assert.Equal(13, nav.GetCurrentMonthsOfYearList().Count);

			nav.SetPickersToDate(Hebrew(5787, Month.Nisan, 15));
			// As with Gregorian years, the Hebrew year rows run down from five years ahead, so
			// this index chooses 5789. Nisan 15 carries over, and 5789 is not a leap year.
			nav.OnTextChosen("hYear", JCal.GetYear(DateTime.Now.AddYears(5)) - 5789, "");
			Assert.Equal(Hebrew(5789, Month.Nisan, 15), nav.GetCurrentDt());
			Assert.False(nav.isLeapYear());
		}

		[Fact]
		public void MonthsOfTheYearRunFromTishreToElul()
		{
			var leap = DateUtils.GetJewishDateInfoListForYear(Month.Tishre, 5784);
			Assert.Equal(new[] { Month.Tishre, Month.Heshvan, Month.Kislev, Month.Teves, Month.Shevat, Month.Adar1, Month.Adar2, Month.Nisan, Month.Iyar, Month.Sivan, Month.Tamuz, Month.Av, Month.Elul },
				leap.Select(m => m.month));
			Assert.All(leap, m => Assert.Equal(5784, m.year));
			Assert.Equal(new DateTime(2023, 9, 16), leap[0].dt);
			Assert.Equal(30, leap[5].daysInMonth);
			// A regular year has 12 months, with Nisan seventh at index 6.
			var regular = DateUtils.GetJewishDateInfoListForYear(Month.Tishre, 5785);
			Assert.Equal(12, regular.Count);
			Assert.Equal(Month.Nisan, regular[6].month);
			Assert.Equal(new DateTime(2025, 3, 30), regular[6].dt);
			// Starting from Nisan, the list runs on past Elul into the next year, so index 6 is
			// Tishre of 5786.
			var fromNisan = DateUtils.GetJewishDateInfoListForYear(Month.Nisan, 5785);
			Assert.Equal((Month.Tishre, 5786), (fromNisan[6].month, fromNisan[6].year));
			Assert.Equal(new DateTime(2025, 9, 23), fromNisan[6].dt);
		}

		[Fact]
		public void ChagInfoPrefersTheHolidayThenLagBaOmerThenRoshChodesh()
		{
			// The media comes from a freshly built calendar tool, not the opened scene. The second
			// argument is the Israel flag. With it true, the diaspora-only days return null; with
			// it false, they give PESACH and SIMCHAS_TORAH.
			var media = Host.Scenes.Calendar.Build().GetComponent<CalendarTool>().dateMedia;
			Assert.Equal(Holiday.CHANUKAH, media.GetChagInfo(new DateTime(2025, 1, 1), false).holiday);
			// Lag BaOmer returns the media's own lagBOmer entry, the same object. 1 Iyar gives
			// ROSH_CHODESH, and a plain day gives null.
			Assert.Same(media.lagBOmer, media.GetChagInfo(new DateTime(2025, 5, 16), false));
			Assert.Equal(Holiday.ROSH_CHODESH, media.GetChagInfo(new DateTime(2025, 4, 29), false).holiday);
			Assert.Null(media.GetChagInfo(new DateTime(2025, 4, 24), false));
			Assert.Null(media.GetChagInfo(new DateTime(2025, 4, 20), true));
			Assert.Equal(Holiday.PESACH, media.GetChagInfo(new DateTime(2025, 4, 20), false).holiday);
			Assert.Null(media.GetChagInfo(new DateTime(2024, 10, 25), true));
			Assert.Equal(Holiday.SIMCHAS_TORAH, media.GetChagInfo(new DateTime(2024, 10, 25), false).holiday);
			// Adar1's header is named "Adar I" in a leap year and plain "Adar" otherwise.
			Assert.Equal("month_Adar I", media.GetMonthForYear(Month.Adar1, true).header.name);
			Assert.Equal("month_Adar", media.GetMonthForYear(Month.Adar1, false).header.name);
		}

		[Fact]
		public void TheIsraelToggleRedrawsTheHolidayAndSheminiAtzeresInIsraelIsCombined()
		{
			// In Israel this day uses the combined Shemini Atzeres–Simchas Torah header. Turning
			// the toggle off switches to the media's own Shemini Atzeres header sprite and plays
			// the toggle sound.
			var tool = OpenOn(MISSION.DAY, new DateTime(2024, 10, 24));
			Assert.Equal("chag_header_SHEMINI_ATZERES_SIMCHAS_TORAH", SpriteOf("ChagHeader").name);
			Do("click IsraelToggle");
			Assert.False(tool.topNav.inIsraelToggle.selected);
			Assert.Same(tool.dateMedia.GetChagInfoDirect(Holiday.SHEMINI_ATZERES).header, SpriteOf("ChagHeader"));
			Assert.Equal("top_button_toggle", Find("CalendarFx").GetComponent<AudioSource>().clip.name);
		}

		[Fact]
		public void ZmanimRunInTimeOrderAndMotzeiShabbatOnlyOnShabbat()
		{
			StoreJerusalem();
			var tool = OpenCalendar();
			// The dates include a Saturday and days near both solstices. On each date every slice
			// must come strictly after the one before it, and a Motzei Shabbat slice must appear
			// exactly when the date is a Saturday.
			foreach (var date in new[] { new DateTime(2025, 4, 12), new DateTime(2024, 12, 21), new DateTime(2025, 6, 20) })
			{
				tool.changeMissionAndDate(MISSION.DAY, date);
				var slices = tool.dayView.GetComponent<ObjectPool>().GetObjectsInUse().Select(g => g.GetComponent<ZmanSlice>()).ToList();
				for (int i = 1; i < slices.Count; i++) Assert.True(slices[i - 1].dt < slices[i].dt, date + ": " + slices[i - 1].info.zmanType + " after " + slices[i].info.zmanType);
				Assert.Equal(date.DayOfWeek == DayOfWeek.Saturday, slices.Any(s => s.info.zmanType == DayView.ZmanType.MOTZEI_SHABBAT));
			}

			// Near midsummer at latitude 78.2 the sun does not set. For that place and date the
			// test checks only the date label and the moon sprite.
			Settings.Location.SetGeo(new GeoSerialized { latitude = 78.2, longitude = 15.6, elevation = 10, tzId = "Arctic/Longyearbyen" });
			tool.changeMissionAndDate(MISSION.DAY, new DateTime(2025, 6, 24));
			Assert.EndsWith("June 24</size></color>", TextOf("GregorianDay2"));
			Assert.Equal("moon_28", SpriteOf("Moon").name);
		}
	}
}
