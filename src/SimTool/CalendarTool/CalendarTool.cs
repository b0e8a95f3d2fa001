/*
 * Hosts the calendar tool's day, month and year views, showing only the one that matches
 * Globals.currentMission. Date changes and Israel-setting changes are routed to that view. Awake
 * hides all three views, and Init sets the top navigation pickers to a start date. After that,
 * MissionChanged and DateChanged keep the active view in step with the pickers.
 */
using PRIVIVEX.Runner;
using PRIVIVEX.SimTool.CalendarTool.Day;
using PRIVIVEX.SimTool.CalendarTool.Month;
using PRIVIVEX.SimTool.CalendarTool.TopNav;
using PRIVIVEX.SimTool.CalendarTool.Year;
using PRIVIVEX.SimTool.MenuOverlay;
using Zmanim.JewishCalendar;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;

namespace PRIVIVEX.SimTool.CalendarTool
{
	public class CalendarTool : MonoBehaviour
	{
		[Serializable]
		public class CalendarToolDebugSettings
		{
			public bool globalOff;

			public bool date;
			public int hDay;
			public JewishCalendar.JewishMonth hMonth;
			public int hYear;

			public void Sanitize()
			{
				// The debug date override is dropped when debugging is off globally or for this
				// tool.
				if (Globals.DEBUG_OFF || globalOff)
				{
					date = false;
				}
			}
		}

		public CalendarToolDebugSettings debugSettings;
		public MenuOverlayController menuOverlay;
		public Canvas UICanvas;
		public Camera UICanvasCamera;

		public SoundController soundController;

		public TopNavController topNav;
		public MonthView monthView;
		public DayView dayView;
		public YearView yearView;

		public float transitionDuration;

		public DateMedia dateMedia;

		RectTransform rectTransform;

		void Awake()
		{
			debugSettings.Sanitize();

			rectTransform = GetComponent<RectTransform>();

			dayView.gameObject.SetActive(false);
			monthView.gameObject.SetActive(false);
			yearView.gameObject.SetActive(false);
		}

		public void Init()
		{
			// With the debug date on, the pickers start at the Hebrew date built from hYear,
			// hMonth and hDay by JewishCalendar; otherwise they start at the current local time.
			if (debugSettings.date)
			{
				JewishCalendar JC = new JewishCalendar();
				topNav.SetPickersToDate(JC.GetJewishDateTime(debugSettings.hYear, debugSettings.hMonth, debugSettings.hDay));
			}
			else
			{
				topNav.SetPickersToDate(DateTime.Now);
			}

			// Completes every running DOTween tween at once, so no earlier transition is left
			// partway through.
			DOTween.CompleteAll();
			
			topNav.inIsraelToggle.selected = Settings.Location.inIsrael;

			Analytics.CustomEvent("CALENDAR_TOOL_START");
		}

		void Update()
		{
		}

		public void changeMissionAndDate(MISSION targetMission, DateTime targetDate)
		{
			// The pickers are set before the mission changes, so anything that reads
			// topNav.GetCurrentDt during the change, as MissionChanged does, sees targetDate.
			topNav.SetPickersToDate(targetDate);
			menuOverlay.ChangeMission(targetMission);
		}

		public void MissionChanged()
		{
			dayView.gameObject.SetActive(false);
			monthView.gameObject.SetActive(false);
			yearView.gameObject.SetActive(false);

			switch (Globals.currentMission)
			{
				case MISSION.DAY:
					dayView.gameObject.SetActive(true);
					break;

				case MISSION.MONTH:
					monthView.gameObject.SetActive(true);
					break;

				case MISSION.YEAR:
					yearView.gameObject.SetActive(true);
					break;
			}

			// The newly shown view gets the pickers' current date before topNav is told of the
			// mission change.
			DateChanged(topNav.GetCurrentDt(), MISSION.NONE);
			topNav.MissionChanged();
		}

		public void DateChanged(DateTime dt, MISSION fromPickerType)
		{
			switch (Globals.currentMission)
			{
				case MISSION.DAY:
					dayView.SetDate(dt, fromPickerType);
					break;

				case MISSION.MONTH:
					monthView.SetDate(dt, fromPickerType);
					break;

				case MISSION.YEAR:
					yearView.SetDate(dt, fromPickerType);
					break;
			}
		}

		public void IsraelSettingsChanged()
		{
			switch (Globals.currentMission)
			{
				case MISSION.DAY:
					dayView.ResetChag();
					break;

				case MISSION.MONTH:
					monthView.Redraw();
					break;

				case MISSION.YEAR:
					break;
			}
		}
	}
}
