/*
 * Keeps six text pickers (a Hebrew and a Gregorian day, month and year) pointing at one date, and
 * reports each change to calendarTool. A picker choice arrives in OnTextChosen, which stores its
 * index and rebuilds the lists with redrawPickers. It then turns the chosen calendar's fields into
 * a DateTime, realigns both calendars through SetPickersToDate, and calls DateChanged. State is
 * shared through the *SelectedIndex fields, which redrawPickers applies with JumpToIndex, and
 * through the value arrays, which map a picker index back to a year, month or day. Years must be
 * settled before months, and months before days, since each list depends on the one above.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Zmanim.JewishCalendar;
using Zmanim.Utilities;
using PRIVIVEX.Interactions.TextPicker;
using PRIVIVEX.Interactions;
using PRIVIVEX.Utils;


namespace PRIVIVEX.SimTool.CalendarTool.TopNav
{
	public class TopNavController : MonoBehaviour
	{
		public ToggleButton inIsraelToggle;
		public Button todayButton;
		/// <summary>
		/// futureYears and pastYears bound the year pickers around the current date; redrawPickers
		/// shows how the range is counted.
		/// </summary>
		public int futureYears;
		public int pastYears;
		public CalendarTool calendarTool;
		/// <summary>
		/// Passed to DateUtils.GetJewishDateInfoListForYear together with the selected Hebrew year
		/// to build the month list.
		/// </summary>
		public JewishCalendar.JewishMonth firstMonthOfYear;

		public TextPickerController gDayPicker;
		public TextPickerController gMonthPicker;
		public TextPickerController gYearPicker;
		public TextPickerController hDayPicker;
		public TextPickerController hMonthPicker;
		public TextPickerController hYearPicker;



		/// <summary>
		/// Static, so every instance shares these calendar helpers.
		/// </summary>
		static JewishCalendar jCal = new JewishCalendar();
		static System.Globalization.GregorianCalendar gCal = new System.Globalization.GregorianCalendar();
		static HebrewDateFormatter hDateFormatter = new HebrewDateFormatter();

		/// <summary>
		/// Rewritten at the end of every redrawPickers call, from the Hebrew pickers alone.
		/// </summary>
		private DateTime selectedDt;
		
		
		private List<DateUtils.JewishDateInfo> monthsOfYearList;

		/// <summary>
		/// Value arrays parallel to each picker's labels: entry i is the year, month or day shown
		/// at picker index i.
		/// </summary>
		private int[] hYearList;
        private int[] gYearList;
		private int[] hDayList;
        private int[] gDayList;
        private int[] gMonthList;
        private JewishCalendar.JewishMonth[] hMonthList;


		/// <summary>
		/// Desired picker indices. SetPickersToDate resets them to -1 before searching, and
		/// redrawPickers clamps any that are too large to the last entry.
		/// </summary>
		private int hDaySelectedIndex;
		private int hMonthSelectedIndex;
		private int hYearSelectedIndex;

		private int gDaySelectedIndex;
		private int gMonthSelectedIndex;
		private int gYearSelectedIndex;
		

		#region Base Overrides
		/// <summary>
		/// Adds the toggle sound as an extra click listener on the in-Israel toggle and on the
		/// today button.
		/// </summary>
		private void Start ()
		{
            (inIsraelToggle.GetComponent<Button>() ).onClick.AddListener( playToggleButtonSound );
    	    todayButton.onClick.AddListener( playToggleButtonSound );
		}


        private void playToggleButtonSound()
        {
            calendarTool.soundController.Play( SoundController.FX.TOP_BUTTON_TOGGLE );
        }
		#endregion


		#region Public  Methods
		/// <summary>
		/// Shows the pickers each mission needs and lays out the visible ones by anchored x. DAY
		/// shows all six pickers plus the toggle, MONTH drops the day pickers, and YEAR keeps only
		/// the two year pickers and hides the toggle. Any other mission leaves visibility and
		/// positions as they were.
		/// </summary>
		public void MissionChanged()
		{
			MISSION currentMission = Globals.currentMission;
			if (currentMission == MISSION.DAY)
			{
				inIsraelToggle.gameObject.SetActive( true );
				gDayPicker.gameObject.SetActive( true );
                gMonthPicker.gameObject.SetActive(true);
                gYearPicker.gameObject.SetActive(true);
                hDayPicker.gameObject.SetActive(true);
                hMonthPicker.gameObject.SetActive(true);
                hYearPicker.gameObject.SetActive(true);

				setRectX( hDayPicker.rectTransform , 10 );
				setRectX( gDayPicker.rectTransform , 100 );
				setRectX( hMonthPicker.rectTransform , -22 );
				setRectX( gMonthPicker.rectTransform , 137.7f );
				setRectX( hYearPicker.rectTransform , -80 );
				setRectX( gYearPicker.rectTransform , 262.7f );

			}
            else if (currentMission == MISSION.MONTH)
			{
				inIsraelToggle.gameObject.SetActive( true );
				gDayPicker.gameObject.SetActive( false );
                gMonthPicker.gameObject.SetActive(true);
                gYearPicker.gameObject.SetActive(true);
                hDayPicker.gameObject.SetActive(false);
                hMonthPicker.gameObject.SetActive(true);
                hYearPicker.gameObject.SetActive(true);
				setRectX( hMonthPicker.rectTransform , 10 );
				setRectX( gMonthPicker.rectTransform , 100 );
				setRectX( hYearPicker.rectTransform , -70 );
				setRectX( gYearPicker.rectTransform , 225 );
			}
			else if (currentMission == MISSION.YEAR)
			{
                            
				inIsraelToggle.gameObject.SetActive( false );
				gDayPicker.gameObject.SetActive( false );
                gMonthPicker.gameObject.SetActive(false);
                gYearPicker.gameObject.SetActive(true);
                hDayPicker.gameObject.SetActive(false);
                hMonthPicker.gameObject.SetActive(false);
                hYearPicker.gameObject.SetActive(true);
				setRectX( hYearPicker.rectTransform , 10 );
				setRectX( gYearPicker.rectTransform , 100 );
			}
		}


		private void setRectX(RectTransform targetRectTransform, float xVal)
		{
			targetRectTransform.anchoredPosition = new Vector2( xVal, targetRectTransform.anchoredPosition.y );
		}


		/// <summary>
		/// With dispatchAfter false, only the pickers move and calendarTool is not called. With
		/// true, it passes MISSION.NONE as the picker type.
		/// </summary>
		public void SetToToday (bool dispatchAfter)
		{
			SetPickersToDate( DateTime.Now );
			if (dispatchAfter == true)
			{
				calendarTool.DateChanged( DateTime.Now, MISSION.NONE );
			}
		}


		/// <summary>
		/// Reads the Hebrew year at the year picker's current index, so it follows the picker
		/// rather than selectedDt.
		/// </summary>
		public bool isLeapYear()
		{
			return jCal.IsLeapYear( hYearList[ hYearPicker.selectedIndex ] );
		}


		public DateTime GetCurrentDt()
		{
			return selectedDt;
		}


		public JewishCalendar.JewishMonth selectedHebrewMonth
		{
			get
			{
				// Reads the picker's index, not hMonthSelectedIndex, so it matches what is shown.
				return hMonthList[ hMonthPicker.selectedIndex ];
			}
			set
			{
				// Matches by month value, and a month absent from the current year's list leaves
				// everything unchanged. On a match, redrawPickers recomputes selectedDt with the
				// new month, and SetPickersToDate then brings the Gregorian pickers to that date.
				for( int i = 0; i < hMonthList.Length; i++ )
				{
					if ( hMonthList[i] == value ) 
					{
						hMonthSelectedIndex = i;
						redrawPickers();
						SetPickersToDate(selectedDt);
						break;
					}
				}				
			}
		}
		

		public List<DateUtils.JewishDateInfo> GetCurrentMonthsOfYearList()
		{
			return monthsOfYearList;
		}

		private void redrawPickers ()
		{
			string[] data;
            int daysInMonth;
            int yearStart;
            int yearEnd;
			

            // The Hebrew range comes from converting now plus and minus the year offsets. The list
            // runs downward from yearEnd and holds yearEnd - yearStart entries, so yearStart
            // itself is left out. Example: with Y+5 and Y-5, the picker shows ten years, from Y+5
            // down to Y-4.
            yearEnd = jCal.GetYear(DateTime.Now.AddYears(futureYears));
			yearStart = jCal.GetYear(DateTime.Now.AddYears(-pastYears));

			data = new string[yearEnd - yearStart];
			// Lists are rebuilt only when the entry count changes, so labels and value arrays
			// persist while the count stays the same.
			if (data.Length != hYearPicker.Length)
			{
				hYearList = new int[data.Length];

				int index = 0;
				for (int i = yearEnd; index < data.Length; i--)
                {
                    string hebString =  HebrewUtils.ReverseString( hDateFormatter.formatHebrewNumber( i ) );
					data[index] = i + " " + hebString;
					hYearList[ index ] = i;
					++index;
                }
                hYearPicker.SetData(data);

				if (hYearSelectedIndex >= data.Length)
				{
					hYearSelectedIndex = data.Length - 1;
				}
			}
            // JumpToIndex runs even without a rebuild. The following steps read
            // hYearPicker.selectedIndex, so the year must be placed before the month list is
            // built.
            hYearPicker.JumpToIndex(hYearSelectedIndex, false);
			monthsOfYearList = DateUtils.GetJewishDateInfoListForYear( firstMonthOfYear, hYearList[ hYearPicker.selectedIndex ] );
			data = new string[ monthsOfYearList.Count ];
			bool isLY = isLeapYear();
			// Month labels use the leap flag of the selected year. Going from 12 months to 13
			// changes the count, so the list is rebuilt.
			if (data.Length != hMonthPicker.Length)
			{
				hMonthList = new JewishCalendar.JewishMonth[data.Length];
				for (int i = 0; i < hMonthList.Length; ++i)
				{
		            data[i] = HebrewUtils.ReverseString(DateUtils.JewishMonthToHebrewStringWithoutNikkud(monthsOfYearList[i].month, isLY));
					hMonthList[i] = monthsOfYearList[i].month;
				}
				hMonthPicker.SetData(data);

				// Example of the clamp: index 12, chosen in a 13-month year, becomes 11 when a
				// 12-month year gives 12 entries.
				if (hMonthSelectedIndex >= data.Length)
				{
					hMonthSelectedIndex = data.Length - 1;
				}
			}
            hMonthPicker.JumpToIndex(hMonthSelectedIndex, false);

			// Days depend on both the year and the month just placed. For example, moving from a
			// 30-day month to a 29-day one rebuilds the list, and a selected index of 29 clamps to
			// 28.
			daysInMonth = jCal.GetJewishDaysInMonth( hYearList[ hYearPicker.selectedIndex ], hMonthList[ hMonthPicker.selectedIndex ] );
			data = new string[daysInMonth];
			if (data.Length != hDayPicker.Length)
			{
				hDayList = new int[data.Length];
			
				int index = 0;
				for (int i = 1; index < daysInMonth; i++)
                {
                    data[index] = HebrewUtils.NumberToString(i);
					hDayList[index] = i;
					++index;
                }
                hDayPicker.SetData(data);

				if (hDaySelectedIndex >= data.Length)
				{
					hDaySelectedIndex = data.Length - 1;
				}
			}
            hDayPicker.JumpToIndex(hDaySelectedIndex, false);


			// The Gregorian year range is counted the same way, independently of the Hebrew one.
			yearEnd = gCal.GetYear(DateTime.Now.AddYears(futureYears));
			yearStart = gCal.GetYear(DateTime.Now.AddYears(-pastYears));
			data = new string[yearEnd - yearStart];
			if (data.Length != gYearPicker.Length)
			{
				gYearList = new int[data.Length];
			
				int index = 0;
				for (int i = yearEnd; index < data.Length; i--)
                {
                    data[index] = i.ToString();
					gYearList[index] = i;
					++index;
                }
                gYearPicker.SetData(data);

				if (gYearSelectedIndex >= data.Length)
				{
					gYearSelectedIndex = data.Length - 1;
				}
			}
            gYearPicker.JumpToIndex(gYearSelectedIndex, false);

			// The twelve months never change count, so after the first build this list is kept.
			data = new string[12];
			if (data.Length != gMonthPicker.Length)
			{
				gMonthList = new int[ 12 ];
				for (int i = 0; i < gMonthList.Length; ++i)
				{
		            data[i] = DateUtils.GregorianMonthToString( i + 1 );
					gMonthList[i] = i + 1;
				}
				gMonthPicker.SetData(data);

				if (gMonthSelectedIndex >= data.Length)
				{
					gMonthSelectedIndex = data.Length - 1;
				}
			}
            gMonthPicker.JumpToIndex(gMonthSelectedIndex, false);

			// Days follow the selected Gregorian year and month, so February in a leap year gives
			// 29 entries.
			daysInMonth = gCal.GetDaysInMonth( gYearList[ gYearPicker.selectedIndex ], gMonthList[ gMonthPicker.selectedIndex ] );
			data = new string[daysInMonth];
			if (data.Length != gDayPicker.Length)
			{
				gDayList = new int[data.Length];
			
				int index = 0;
				for (int i = 1; index < daysInMonth; i++)
                {
                    // Two-digit labels, so day 7 shows as 07.
                    data[index] = i.ToString("D2");
					gDayList[index] = i;
					++index;
                }
                gDayPicker.SetData(data);

				if (gDaySelectedIndex >= data.Length)
				{
					gDaySelectedIndex = data.Length - 1;
				}
			}
            gDayPicker.JumpToIndex(gDaySelectedIndex, false);

			// Only the Hebrew pickers feed selectedDt; the Gregorian ones are not read here.
			selectedDt = jCal.GetJewishDateTime( hYearList[ hYearPicker.selectedIndex ], hMonthList[ hMonthPicker.selectedIndex ], hDayList[ hDayPicker.selectedIndex ] );
		}
	

		/// <summary>
		/// Puts both calendars on dt in year, month, day order, redrawing between steps so each
		/// search runs over lists that match the step above. The Hebrew day index found here is
		/// applied by the redraws in the Gregorian half, and the last redraw applies the Gregorian
		/// day. A field not found in its list, such as a year outside the range, keeps index -1.
		/// </summary>
		public void SetPickersToDate(DateTime dt)
		{
			/*
			 * HEBREW
			 */
			int year = jCal.GetYear( dt );
			JewishCalendar.JewishMonth month = jCal.GetJewishMonth( dt );
			int day = jCal.GetDayOfMonth( dt );
			// The old year index is kept so that a rebuild for the year happens only when the
			// found year index differs.
			int oldSel = hYearSelectedIndex;
			hYearSelectedIndex = -1;
			hMonthSelectedIndex = -1;
			hDaySelectedIndex = -1;
			// The first call has no lists yet, so they are built before searching.
			if ( hYearList == null ) 
			{
				redrawPickers();
			}

			for( int i = 0; i < hYearList.Length; i++ )
			{
				if ( year == hYearList[i] ) 
				{
					hYearSelectedIndex = i;
					if ( oldSel != hYearSelectedIndex ) 
					{
						redrawPickers();
					}
					break;
				}
			}

			for( int i = 0; i < hMonthList.Length; i++ )
			{
				if ( month == hMonthList[i] ) 
				{
					hMonthSelectedIndex = i;
					break;
				}
			}
			// Rebuilds the day list for the found month before the day is searched.
			redrawPickers();

			for( int i = 0; i < hDayList.Length; i++ )
			{
				if ( day == hDayList[i] ) 
				{
					hDaySelectedIndex = i;
					break;
				}
			}

			/*
			 * GREGORIAN
			 */
			year = gCal.GetYear( dt );
			int gmonth = gCal.GetMonth( dt );
			day = gCal.GetDayOfMonth( dt );
				  
			oldSel = gYearSelectedIndex;
			gYearSelectedIndex = -1;
			gMonthSelectedIndex = -1;
			gDaySelectedIndex = -1;
			if ( gYearList == null ) 
			{
				redrawPickers();
			}

			for( int i = 0; i < gYearList.Length; i++ )
			{
				if ( year == gYearList[i] ) 
				{
					gYearSelectedIndex = i;
					if ( oldSel != gYearSelectedIndex ) 
					{
						redrawPickers();
					}
					break;
				}
			}

			for( int i = 0; i < gMonthList.Length; i++ )
			{
				if ( gmonth == gMonthList[i] ) 
				{
					gMonthSelectedIndex = i;
					break;
				}
			}
			redrawPickers();

			for( int i = 0; i < gDayList.Length; i++ )
			{
				if ( day == gDayList[i] ) 
				{
					gDaySelectedIndex = i;
					break;
				}
			}
			redrawPickers();
		}

		/// <summary>
		/// pickerId names which of the six pickers fired. An unknown id keeps MISSION.NONE and
		/// takes the Gregorian branch below.
		/// </summary>
		public void OnTextChosen (string pickerId, int dataIndex, string label)
		{
			MISSION pickerType = MISSION.NONE;
			// Captured before any index changes, so the month can be restored by value after a
			// Hebrew year change.
			JewishCalendar.JewishMonth hMonthBefore = selectedHebrewMonth;
			switch( pickerId )
			{
				case "hYear":
					hYearSelectedIndex = dataIndex;
					pickerType = MISSION.YEAR;
					break;
				case "hMonth":
					hMonthSelectedIndex = dataIndex;
					pickerType = MISSION.MONTH;
					break;
				case "hDay":
					hDaySelectedIndex = dataIndex;
					pickerType = MISSION.DAY;
					break;
				case "gYear":
					gYearSelectedIndex = dataIndex;
					pickerType = MISSION.YEAR;
					break;
				case "gMonth":
					gMonthSelectedIndex = dataIndex;
					pickerType = MISSION.MONTH;
					break;
				case "gDay":
					gDaySelectedIndex = dataIndex;
					pickerType = MISSION.DAY;
					break;
				default:
					break;
			}
			redrawPickers();
			if ( pickerId == "hYear" )
			{
				// A leap year lists one more month before Nisan, so the month is found again by name.
				selectedHebrewMonth = hMonthBefore;
			}
			DateTime dt;
			if ( pickerId == "hYear" || pickerId == "hMonth" || pickerId == "hDay" )
			{
				dt = jCal.GetJewishDateTime( hYearList[ hYearPicker.selectedIndex ], hMonthList[ hMonthPicker.selectedIndex ], hDayList[ hDayPicker.selectedIndex ] );
			} 
			else 
			{
				dt = gCal.ToDateTime( gYearList[ gYearPicker.selectedIndex ], gMonthList[ gMonthPicker.selectedIndex ], gDayList[ gDayPicker.selectedIndex ], 1, 0, 0, 0 );
			}
			// Aligns both calendars' pickers to dt before calendarTool is notified and the
			// analytics event records the date.
			SetPickersToDate( dt );
			calendarTool.DateChanged( dt, pickerType );
			Analytics.CustomEvent( "CALENDAR_TOOL_DATE_CHANGED", new Dictionary<string, object> { { "date", dt.ToString() } } );
		}

		#endregion
	}
}
