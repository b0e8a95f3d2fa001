using System;
using System.Collections.Generic;
using UnityEngine;
using Zmanim.JewishCalendar;
using PRIVIVEX.Utils;

namespace PRIVIVEX.SimTool.CalendarTool {
	[Serializable]
	public class DateMedia {

		[Serializable]
		public class ChagInfo {
			public JewishCalendar.JewishHoliday holiday;
			public Sprite header;
			public Sprite icon;
		}

		[Serializable]
		public class MonthInfo {
			public JewishCalendar.JewishMonth month;
			public Sprite header;
		}

		public ChagInfo[] chagInfoList;
		public ChagInfo lagBOmer;
		public ChagInfo roshChodeshEndOfMonth;
		public ChagInfo shminiAtzeretSimchatTorahIsrael;

		public MonthInfo[] monthInfoList;
		public MonthInfo adarAlef;

		public Sprite[] dayOfWeekYomSprites;

		private Dictionary<JewishCalendar.JewishHoliday, ChagInfo> _chagim;
		private Dictionary<JewishCalendar.JewishMonth, MonthInfo> _months;
		/// <summary>
		/// Built once, on first read, from chagInfoList; a later array entry for the same holiday
		/// replaces an earlier one, and later edits to the array are not seen.
		/// </summary>
		private Dictionary<JewishCalendar.JewishHoliday, ChagInfo> chagim {
			get {
				if (_chagim == null) {
					_chagim = new Dictionary<JewishCalendar.JewishHoliday, ChagInfo>();
					foreach (var item in chagInfoList) {
						_chagim[item.holiday] = item;
					}
				}
				return _chagim;
			}
		}

		/// <summary>
		/// Same lazy index for monthInfoList, keyed by month, with the same rules for duplicates
		/// and later edits.
		/// </summary>
		private Dictionary<JewishCalendar.JewishMonth, MonthInfo> months {
			get {
				if (_months == null) {
					_months = new Dictionary<JewishCalendar.JewishMonth, MonthInfo>();
					foreach (var item in monthInfoList) {
						_months[item.month] = item;
					}
				}
				return _months;
			}
		}

		private static JewishCalendar jCal = new JewishCalendar();

		public MonthInfo GetMonthForYear(JewishCalendar.JewishMonth month, bool leapYear) {
			// In a leap year ADAR is answered with adarAlef instead of the month table; any other
			// month missing from monthInfoList makes the dictionary lookup throw
			// KeyNotFoundException.
			if (month == JewishCalendar.JewishMonth.ADAR && leapYear) {
				return adarAlef;
			}

			return months[month];
		}
		
		public ChagInfo GetChagInfo(DateTime dt, bool inIsrael) {
			var holiday = jCal.GetJewishHoliday(dt, inIsrael);

			// Checks run in order: a holiday reported by GetJewishHoliday first, then day 33 of
			// the Omer, then Rosh Chodesh; a date that matches none of them gives null.
			if (holiday != JewishCalendar.JewishHoliday.INVALID && chagim[holiday] != null) {
				return chagim[holiday];

			} else if (jCal.GetDayOfOmer(dt) == 33) {
				return lagBOmer;

			} else if (jCal.IsRoshChodesh(dt)) {
				return chagim[JewishCalendar.JewishHoliday.ROSH_CHODESH];

			}	

			return null;
		}

		public ChagInfo GetChagInfoDirect(JewishCalendar.JewishHoliday holiday) {
			return chagim[holiday];
		}
	}
}
