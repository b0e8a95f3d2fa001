// Stand-in for the Zmanim library: the Jewish calendar (on System.Globalization.HebrewCalendar),
// its months, holidays, Rosh Chodesh and the Omer count.
using System;
using System.Globalization;

namespace Zmanim.JewishCalendar
{
	/// <summary>
	/// The Hebrew calendar with Jewish month names and holidays. GetYear, GetDayOfMonth,
	/// GetDayOfWeek and IsLeapYear(year) come from HebrewCalendar. A DateTime is read by its
	/// civil date only (the day does not start at sunset).
	/// </summary>
	public class JewishCalendar : HebrewCalendar
	{
		/// <summary>
		/// Months numbered from Nisan, so Tishre..Adar follow Elul and the year's last Adar is
		/// the highest value. ADAR is Adar1: the only Adar in a regular year, Adar I in a leap year.
		/// </summary>
		public enum JewishMonth
		{
			Nisan = 1, Iyar = 2, Sivan = 3, Tamuz = 4, Av = 5, Elul = 6,
			Tishre = 7, Heshvan = 8, Kislev = 9, Teves = 10, Shevat = 11,
			Adar1 = 12, Adar2 = 13,
			ADAR = Adar1
		}

		/// <summary>
		/// The days GetJewishHoliday names. Rosh Chodesh is found by IsRoshChodesh, not returned
		/// by GetJewishHoliday. Lag BaOmer is found by GetDayOfOmer. In Israel the one day of
		/// Shemini Atzeres is also Simchas Torah and is returned as SHEMINI_ATZERES.
		/// </summary>
		public enum JewishHoliday
		{
			INVALID = 0,
			ROSH_HASHANA,
			TZOM_GEDALYAH,
			YOM_KIPPUR,
			SUCCOS,
			CHOL_HAMOED_SUCCOS,
			HOSHANA_RABBA,
			SHEMINI_ATZERES,
			SIMCHAS_TORAH,
			CHANUKAH,
			ASARAH_BETEVES,
			TU_BESHVAT,
			TAANIS_ESTHER,
			PURIM,
			SHUSHAN_PURIM,
			PESACH,
			CHOL_HAMOED_PESACH,
			SHAVUOS,
			SHIVA_ASAR_BETAMMUZ,
			TISHA_BEAV,
			TU_BEAV,
			ROSH_CHODESH
		}

		public JewishMonth GetJewishMonth(DateTime dt)
		{
			return ToJewishMonth(GetYear(dt), GetMonth(dt));
		}

		public bool IsLeapYearFromDateTime(DateTime dt)
		{
			return IsLeapYear(GetYear(dt));
		}

		/// <summary>Sunday is 1, Shabbos is 7.</summary>
		public int GetJewishDayOfWeekSundayIsOne(DateTime dt)
		{
			return (int)GetDayOfWeek(dt) + 1;
		}

		public int GetJewishDaysInMonth(int year, JewishMonth month)
		{
			return GetDaysInMonth(year, ToHebrewCalendarMonth(year, month));
		}

		/// <summary>The civil date (at midnight) of the given Hebrew date.</summary>
		public DateTime GetJewishDateTime(int year, JewishMonth month, int day)
		{
			return ToDateTime(year, ToHebrewCalendarMonth(year, month), day, 0, 0, 0, 0);
		}

		/// <summary>Day 1 of every month but Tishre, and day 30 of a 30-day month.</summary>
		public bool IsRoshChodesh(DateTime dt)
		{
			int day = GetDayOfMonth(dt);
			return day == 30 || (day == 1 && GetJewishMonth(dt) != JewishMonth.Tishre);
		}

		/// <summary>1 on 16 Nisan up to 49 on 5 Sivan; -1 outside the Omer.</summary>
		public int GetDayOfOmer(DateTime dt)
		{
			JewishMonth month = GetJewishMonth(dt);
			int day = GetDayOfMonth(dt);
			if (month == JewishMonth.Nisan && day >= 16) return day - 15;
			if (month == JewishMonth.Iyar) return 15 + day;
			if (month == JewishMonth.Sivan && day <= 5) return 44 + day;
			return -1;
		}

		public JewishHoliday GetJewishHoliday(DateTime dt, bool inIsrael)
		{
			int year = GetYear(dt);
			JewishMonth month = GetJewishMonth(dt);
			int day = GetDayOfMonth(dt);
			DayOfWeek dow = GetDayOfWeek(dt);
			bool leap = IsLeapYear(year);

			switch (month)
			{
				case JewishMonth.Tishre:
					if (day == 1 || day == 2) return JewishHoliday.ROSH_HASHANA;
					// The fast moves to Sunday when 3 Tishre is Shabbos.
					if ((day == 3 && dow != DayOfWeek.Saturday) || (day == 4 && dow == DayOfWeek.Sunday)) return JewishHoliday.TZOM_GEDALYAH;
					if (day == 10) return JewishHoliday.YOM_KIPPUR;
					if (day == 15 || (day == 16 && !inIsrael)) return JewishHoliday.SUCCOS;
					if (day >= 16 && day <= 20) return JewishHoliday.CHOL_HAMOED_SUCCOS;
					if (day == 21) return JewishHoliday.HOSHANA_RABBA;
					if (day == 22) return JewishHoliday.SHEMINI_ATZERES;
					if (day == 23 && !inIsrael) return JewishHoliday.SIMCHAS_TORAH;
					break;
				case JewishMonth.Kislev:
					if (day >= 25) return JewishHoliday.CHANUKAH;
					break;
				case JewishMonth.Teves:
					// Chanukah's eight days end on 2 Teves after a 30-day Kislev, else on 3 Teves.
					int lastChanukahDay = GetJewishDaysInMonth(year, JewishMonth.Kislev) == 30 ? 2 : 3;
					if (day <= lastChanukahDay) return JewishHoliday.CHANUKAH;
					if (day == 10) return JewishHoliday.ASARAH_BETEVES;
					break;
				case JewishMonth.Shevat:
					if (day == 15) return JewishHoliday.TU_BESHVAT;
					break;
				case JewishMonth.Adar1:
				case JewishMonth.Adar2:
					// Purim is in the year's last Adar.
					if (leap && month == JewishMonth.Adar1) break;
					// The fast moves back to Thursday when 13 Adar is Shabbos.
					if ((day == 13 && dow != DayOfWeek.Saturday) || (day == 11 && dow == DayOfWeek.Thursday)) return JewishHoliday.TAANIS_ESTHER;
					if (day == 14) return JewishHoliday.PURIM;
					if (day == 15) return JewishHoliday.SHUSHAN_PURIM;
					break;
				case JewishMonth.Nisan:
					if (day == 15 || day == 21 || (!inIsrael && (day == 16 || day == 22))) return JewishHoliday.PESACH;
					if (day >= 16 && day <= 20) return JewishHoliday.CHOL_HAMOED_PESACH;
					break;
				case JewishMonth.Sivan:
					if (day == 6 || (day == 7 && !inIsrael)) return JewishHoliday.SHAVUOS;
					break;
				case JewishMonth.Tamuz:
					// The fasts of Tammuz and Av move to Sunday when their day is Shabbos.
					if ((day == 17 && dow != DayOfWeek.Saturday) || (day == 18 && dow == DayOfWeek.Sunday)) return JewishHoliday.SHIVA_ASAR_BETAMMUZ;
					break;
				case JewishMonth.Av:
					if ((day == 9 && dow != DayOfWeek.Saturday) || (day == 10 && dow == DayOfWeek.Sunday)) return JewishHoliday.TISHA_BEAV;
					if (day == 15) return JewishHoliday.TU_BEAV;
					break;
			}
			return JewishHoliday.INVALID;
		}

		/// <summary>Yom Tov days on which work is forbidden (Yom Kippur included).</summary>
		public bool IsYomTovAssurBemelacha(DateTime dt, bool inIsrael)
		{
			switch (GetJewishHoliday(dt, inIsrael))
			{
				case JewishHoliday.ROSH_HASHANA:
				case JewishHoliday.YOM_KIPPUR:
				case JewishHoliday.SUCCOS:
				case JewishHoliday.SHEMINI_ATZERES:
				case JewishHoliday.SIMCHAS_TORAH:
				case JewishHoliday.PESACH:
				case JewishHoliday.SHAVUOS:
					return true;
			}
			return false;
		}

		// HebrewCalendar counts months from Tishrei: 1..12, or 1..13 in a leap year where 6 is
		// Adar I and 7 Adar II.
		private JewishMonth ToJewishMonth(int year, int hebrewCalendarMonth)
		{
			bool leap = IsLeapYear(year);
			if (hebrewCalendarMonth <= 5) return (JewishMonth)(hebrewCalendarMonth + 6);
			if (hebrewCalendarMonth == 6) return JewishMonth.Adar1;
			if (leap && hebrewCalendarMonth == 7) return JewishMonth.Adar2;
			return (JewishMonth)(hebrewCalendarMonth - (leap ? 7 : 6));
		}

		// Adar2 in a regular year is taken as that year's only Adar.
		private int ToHebrewCalendarMonth(int year, JewishMonth month)
		{
			bool leap = IsLeapYear(year);
			if (month < JewishMonth.Nisan || month > JewishMonth.Adar2)
				throw new ArgumentOutOfRangeException("month", month, "Not a Jewish month");
			if (month >= JewishMonth.Tishre && month <= JewishMonth.Adar1) return (int)month - 6;
			if (month == JewishMonth.Adar2) return leap ? 7 : 6;
			return (int)month + (leap ? 7 : 6);
		}
	}
}
