/*
 * Date helpers: Unix epoch seconds, a spoken hours-and-minutes string, Jewish and Gregorian month
 * names, and a month-by-month list of Jewish calendar data. GetJewishDateInfoListForYear walks
 * months through the JewishMonth enum by adding an offset to a base month. It wraps from the
 * year's last Adar back to Nisan and moves to the next year number at Tishrei, stopping when the
 * start month comes round again.
 */
using System;
using System.Collections.Generic;

using Zmanim.JewishCalendar;
namespace PRIVIVEX.Utils
{
	public static class DateUtils
	{
        /// <summary>
        /// The Unix epoch as a UTC instant; dates are converted to UTC before it is subtracted.
        /// </summary>
        private static DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetUnixEpochSeconds()
        {
            return GetUnixEpochSeconds(DateTime.Now);
        }

        public static long GetUnixEpochSeconds(this DateTime dt)
        {
            // ToUniversalTime treats Local and Unspecified kinds as local time, and the cast drops
            // fractional seconds; e.g. 60.9 s after the epoch gives 60.
            return (long)(dt.ToUniversalTime() - epochStart).TotalSeconds;
        }

        //https://stackoverflow.com/questions/474203/formatting-time-span-in-terms-of-hours-and-minutes
        public static string SecondsToTimecode(long seconds) {

            string timecode = string.Empty;
            Double num;
            // Seconds are first cut to whole minutes, then split into hours and leftover minutes:
            // 3720 s is 62 min, so num is 1 and time is 2, giving "1 hour,2 minutes"; 7200 s gives
            // "2 hours".
            long time = seconds / 60L;
            num = Math.Floor(time / 60d);
            time -= (long)(num * 60);
            string hourDisplayString = num == 1 ? "hour" : "hours";
            string minuteDisplayString = time == 1 ? "minute" : "minutes";

            hourDisplayString = " " + hourDisplayString;
            minuteDisplayString = " " + minuteDisplayString;

            // Zero parts are left out, so zero or anything under 60 s returns an empty string.
            if (num > 0)
              timecode += num + hourDisplayString;

            if (time > 0)
            {
              if(timecode != string.Empty)
              {
                timecode += ",";
              }
              timecode += time + minuteDisplayString; 

            }



            return timecode;
        }


        public static string JewishMonthToString(JewishCalendar.JewishMonth month, bool isLeapYear)
        {
            // Only Adar1 depends on isLeapYear: it reads "Adar I" in a leap year and "Adar"
            // otherwise, since Adar2 exists only in leap years. Any value outside these cases
            // returns an empty string.
            switch(month){
            case JewishCalendar.JewishMonth.Tishre:
                return "Tishrei";
            case JewishCalendar.JewishMonth.Heshvan:
                return "Cheshvan";
            case JewishCalendar.JewishMonth.Kislev:
                return "Kislev";
            case JewishCalendar.JewishMonth.Teves:
                return "Tevet";
            case JewishCalendar.JewishMonth.Shevat:
                return "Shevat";
            case JewishCalendar.JewishMonth.Adar1:
                return (isLeapYear) ? "Adar I" : "Adar";
            case JewishCalendar.JewishMonth.Adar2:
                return "Adar II";
            case JewishCalendar.JewishMonth.Nisan:
                return "Nissan";
            case JewishCalendar.JewishMonth.Iyar:
                return "Iyar";
            case JewishCalendar.JewishMonth.Sivan:
                return "Sivan";
            case JewishCalendar.JewishMonth.Tamuz:
                return "Tammuz";
            case JewishCalendar.JewishMonth.Av:
                return "Av";
            case JewishCalendar.JewishMonth.Elul:
                return "Elul";
            }
            return string.Empty;
        }

        public static string JewishMonthToHebrewStringWithoutNikkud(JewishCalendar.JewishMonth month, bool isLeapYear)
        {
            // Same mapping as JewishMonthToString but with Hebrew names, the same leap handling
            // for Adar1, and an empty string for unknown values.
            switch (month)
            {
                case JewishCalendar.JewishMonth.Tishre:
                    return "תשרי";
                case JewishCalendar.JewishMonth.Heshvan:
                    return "חשוון";
                case JewishCalendar.JewishMonth.Kislev:
                    return "כסלו";
                case JewishCalendar.JewishMonth.Teves:
                    return "טבת";
                case JewishCalendar.JewishMonth.Shevat:
                    return "שבט";
                case JewishCalendar.JewishMonth.Adar1:
                    return (isLeapYear) ? "אדר א'" : "אדר";
                case JewishCalendar.JewishMonth.Adar2:
                    return "אדר ב'";
                case JewishCalendar.JewishMonth.Nisan:
                    return "ניסן";
                case JewishCalendar.JewishMonth.Iyar:
                    return "אייר";
                case JewishCalendar.JewishMonth.Sivan:
                    return "סיוון";
                case JewishCalendar.JewishMonth.Tamuz:
                    return "תמוז";
                case JewishCalendar.JewishMonth.Av:
                    return "אב";
                case JewishCalendar.JewishMonth.Elul:
                    return "אלול";
            }
            return string.Empty;
        }

        public static string JewishMonthToHebrewStringWithNikkud(JewishCalendar.JewishMonth month, bool isLeapYear)
        {
            // As the version without nikkud, but the names carry vowel marks.
            switch (month)
            {
                case JewishCalendar.JewishMonth.Tishre:
                    return "תִּשׁרִי";
                case JewishCalendar.JewishMonth.Heshvan:
                    return "חֶשְׁוָן";
                case JewishCalendar.JewishMonth.Kislev:
                    return "כִּסְלֵו";
                case JewishCalendar.JewishMonth.Teves:
                    return "טֵבֵת";
                case JewishCalendar.JewishMonth.Shevat:
                    return "שְׁבָט";
                case JewishCalendar.JewishMonth.Adar1:
                    return (isLeapYear) ? "אֲדָר א׳" : "אֲדָר";
                case JewishCalendar.JewishMonth.Adar2:
                    return "אֲדָר ב׳";
                case JewishCalendar.JewishMonth.Nisan:
                    return "נִיסָן";
                case JewishCalendar.JewishMonth.Iyar:
                    return "אִיָּר";
                case JewishCalendar.JewishMonth.Sivan:
                    return "סִיוָן";
                case JewishCalendar.JewishMonth.Tamuz:
                    return "תַּמּוּז";
                case JewishCalendar.JewishMonth.Av:
                    return "אָב";
                case JewishCalendar.JewishMonth.Elul:
                    return "אֱלוּל";
            }
            return string.Empty;
        }

        public static string GregorianMonthToString(int month)
        {
            // The month is 1-based; 0, 13 or any other number returns an empty string.
            switch(month)
            {
                case 1:
                    return "January";
                case 2:
                    return "February";
                case 3:
                    return "March";
                case 4:
                    return "April";
                case 5:
                    return "May";
                case 6:
                    return "June";
                case 7:
                    return "July";
                case 8:
                    return "August";
                case 9:
                    return "September";
                case 10:
                    return "October";
                case 11:
                    return "November";
                case 12:
                    return "December";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// One month in the list built by GetJewishDateInfoListForYear: dt is the DateTime of day 1
        /// of that Jewish month, and year is the Jewish year the month belongs to.
        /// </summary>
        public class JewishDateInfo
        {
            public DateTime dt;
            public JewishCalendar.JewishMonth month; 
            public int year;
            public int daysInMonth; 
        }

        /// <summary>
        /// Gets the jewish date info list for year.
        /// </summary>
        /// <returns>The jewish date info list for year.</returns>
        /// <param name="startMonth">Start month.</param>
        /// <param name="currentYear">Current year.</param>
        public static List<JewishDateInfo> GetJewishDateInfoListForYear(
          JewishCalendar.JewishMonth startMonth,
          int currentYear) 
        {
          var jCal = new JewishCalendar();
          var result = new List<JewishDateInfo> ();
          var currentMonth = startMonth;
          // The year's last month before the wrap to Nisan: Adar2 in a leap year, Adar1 otherwise.
          var endMonth = jCal.IsLeapYear (currentYear) ? JewishCalendar.JewishMonth.Adar2 : JewishCalendar.JewishMonth.Adar1;
          int i = 0;
          // s counts sightings of startMonth; the first sighting passes and the second ends the
          // loop.
          int s = 0;
          while (true) {
            JewishDateInfo info = new JewishDateInfo ();
            // The month is base plus offset, so the walk follows the enum's numeric order from
            // currentMonth.
            info.month = currentMonth + i;
            info.year = currentYear;
            info.daysInMonth = jCal.GetJewishDaysInMonth (info.year, info.month); 
            info.dt = jCal.GetJewishDateTime (info.year, info.month, 1);

            // The break comes before Add, so the repeated startMonth is not added. E.g. starting
            // at Nisan of year Y gives Nisan to Elul of Y, then Tishrei to Adar of Y+1, and the
            // next Nisan ends the loop: 12 months, or 13 when Y+1 is leap.
            if (info.month == startMonth && s++ > 0)
              break;

            if (info.month == endMonth) {
              // After the last Adar the base becomes Nisan with i at -1, so the i++ at the bottom
              // makes the next month Nisan plus 0.
              currentMonth = JewishCalendar.JewishMonth.Nisan;
              i = -1;
            }


            // The Jewish year number changes at Tishrei, so the year and its last Adar are
            // recomputed there, and Tishrei itself is taken from the new year. The Count check
            // stops a list that starts at Tishrei from leaving currentYear.
            if (info.month == JewishCalendar.JewishMonth.Tishre && result.Count > 0) {
              endMonth = jCal.IsLeapYear (++currentYear) ? JewishCalendar.JewishMonth.Adar2 : JewishCalendar.JewishMonth.Adar1;
              info.year = currentYear;
              // Overwrites the days and first-day date computed above with the old year.
              info.daysInMonth = jCal.GetJewishDaysInMonth (info.year, info.month);
              info.dt = jCal.GetJewishDateTime (info.year, info.month, 1);
            }

            result.Add (info);
            i++;

          }

          return result;
        }

        public static bool IsToday(DateTime dt)
        {
            // Compares only the calendar date with the local current date, so any time on today's
            // date matches, whatever dt's Kind.
            if (dt.Date == DateTime.Now.Date)
                return true;
      
            return false;
        }
	}
}
