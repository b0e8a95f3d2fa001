/*
 * Drives the calendar year screen, keeping a months wheel, a chagim wheel and two weather wheels
 * in step with the selected Hebrew month and the leap-year state. SetDate rotates the wheels to
 * the selected month, and resetVisibility shows the matching leap or regular pair. Update starts a
 * drag on one hovered wheel, and monthWheelTapped turns a months-wheel selection into a switch to
 * the month mission. The leap or regular choice is read from calendarTool.topNav at each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Zmanim.JewishCalendar;
using Zmanim.Utilities;
using PRIVIVEX.Utils;
using PRIVIVEX.Interactions;

namespace PRIVIVEX.SimTool.CalendarTool.Year {
	public class YearView : MonoBehaviour {
		public Transform commonCenter;
		public Camera UICamera;
		public CalendarTool calendarTool;
		public MonthWheel monthsWheelRegular;
		public MonthWheel monthsWheelLeap;
		public YearWheel weatherWheelInIsrael;
		public YearWheel weatherWheelAtHome;
		public YearWheel chagimWheelRegular;
		public YearWheel chagimWheelLeap;
		public ToggleButton israelWeatherToggle;
		public ToggleButton homeWeatherToggle;
		public ToggleButton chagimToggle;

		/// <summary>
		/// Every wheel maps the pointer through this camera, so it must be set before any wheel's
		/// isHovered or startRotation runs.
		/// </summary>
		void Awake() {
			monthsWheelRegular.targetCamera = UICamera;
			monthsWheelLeap.targetCamera = UICamera;
			weatherWheelInIsrael.targetCamera = UICamera;
			weatherWheelAtHome.targetCamera = UICamera;
			chagimWheelRegular.targetCamera = UICamera;
			chagimWheelLeap.targetCamera = UICamera;
		}

		/// <summary>
		/// Each month step is 27 degrees in a leap year and 30 otherwise. For example, a
		/// regular-year month with enum value 4 gives 30 * -(4 - 1) = -90. Only the wheel pair for
		/// the current year type is rotated.
		/// </summary>
		public void SetDate(DateTime dt, MISSION fromPickerType) {
			resetVisibility(false);

			GeoLocation location = Settings.Location.GetGeoLocation();
			LocationUtils.HemisphereInfo hemInfo = LocationUtils.GetHemisphereInfo(location.Latitude, location.Longitude);

			float startAngle;
			if (calendarTool.topNav.isLeapYear()) {
				startAngle = 27 * (float)(-((int)calendarTool.topNav.selectedHebrewMonth - 1));
				monthsWheelLeap.rotationAngle = startAngle;
				chagimWheelLeap.rotationAngle = startAngle;
			}
			else {
				startAngle = 30 * (float)(-((int)calendarTool.topNav.selectedHebrewMonth - 1));
				monthsWheelRegular.rotationAngle = startAngle;
				chagimWheelRegular.rotationAngle = startAngle;
			}
			weatherWheelInIsrael.rotationAngle = startAngle;
			// The home weather wheel turns half a turn further in the southern hemisphere, where
			// the seasons are opposite, so -90 becomes 90.
			if (hemInfo.isSouth()) {
				startAngle += 180;
			}
			weatherWheelAtHome.rotationAngle = startAngle;
		}

		public void resetVisibility() {
			resetVisibility(true);
		}

		/// <summary>
		/// Weather wheels follow their own toggles. Of the months and chagim wheels, only the pair
		/// for the current year type can show.
		/// </summary>
		public void resetVisibility(bool playSound) {
			if (playSound) {
				calendarTool.soundController.Play(SoundController.FX.YEAR_TOGGLE);
			}
			weatherWheelInIsrael.gameObject.SetActive(israelWeatherToggle.selected);
			weatherWheelAtHome.gameObject.SetActive(homeWeatherToggle.selected);

			if (calendarTool.topNav.isLeapYear()) {
				monthsWheelLeap.gameObject.SetActive(true);
				chagimWheelLeap.gameObject.SetActive(chagimToggle.selected);
				monthsWheelRegular.gameObject.SetActive(false);
				chagimWheelRegular.gameObject.SetActive(false);
				// NO_MONTH marks "no selection" on the hidden wheel. monthWheelTapped treats it as
				// nothing chosen.
				monthsWheelRegular.selectedMonth = MonthWheel.NO_MONTH;
				monthsWheelLeap.selectedMonth = calendarTool.topNav.selectedHebrewMonth;
			}
			else {
				monthsWheelRegular.gameObject.SetActive(true);
				chagimWheelRegular.gameObject.SetActive(chagimToggle.selected);
				monthsWheelLeap.gameObject.SetActive(false);
				chagimWheelLeap.gameObject.SetActive(false);
				monthsWheelLeap.selectedMonth = MonthWheel.NO_MONTH;
				monthsWheelRegular.selectedMonth = calendarTool.topNav.selectedHebrewMonth;
			}
		}

		private MonthWheel monthsWheel {
			get {
				if (calendarTool.topNav.isLeapYear()) {
					return monthsWheelLeap;
				}
				return monthsWheelRegular;
			}
		}

		/// <summary>
		/// The month is written to the top navigation before the mission changes, so GetCurrentDt
		/// already reflects it.
		/// </summary>
		public void monthWheelTapped() {
			JewishCalendar.JewishMonth selectedMonth = monthsWheel.selectedMonth;
			Debug.LogFormat("Selected month: {0}", selectedMonth);
			if (selectedMonth == MonthWheel.NO_MONTH) {
				return;
			}
			calendarTool.topNav.selectedHebrewMonth = selectedMonth;
			Analytics.CustomEvent("CALENDAR_TOOL_YEAR_MONTH_SELECTED", new Dictionary<string, object>() {
				{ "month", selectedMonth.ToString() }
			});
			calendarTool.changeMissionAndDate(MISSION.MONTH, calendarTool.topNav.GetCurrentDt());
		}

		private YearWheel chagimWheel {
			get {
				if (calendarTool.topNav.isLeapYear()) {
					return chagimWheelLeap;
				}
				return chagimWheelRegular;
			}
		}

		/// <summary>
		/// One press starts at most one drag. The wheels are checked in the order Israel weather,
		/// chagim, home weather, months, so where wheels overlap the earlier one wins.
		/// </summary>
		void Update() {
			if (Input.GetMouseButtonDown(0)) {
				YearWheel toCheck = null;
				if (weatherWheelInIsrael.gameObject.activeSelf && weatherWheelInIsrael.isHovered()) {
					toCheck = weatherWheelInIsrael;
				} else if (chagimWheel.gameObject.activeSelf && chagimWheel.isHovered()) {
					toCheck = chagimWheel;
				} else if (weatherWheelAtHome.gameObject.activeSelf && weatherWheelAtHome.isHovered()) {
					toCheck = weatherWheelAtHome;
				} else if (monthsWheel.gameObject.activeSelf && monthsWheel.isHovered()) {
					toCheck = monthsWheel;
				}

				if (toCheck != null) {
					toCheck.startRotation();
				}
			}
		}

		/// <summary>
		/// true starts the outer rotation loop; false stops the shared loop sequence, whichever
		/// clip it is playing.
		/// </summary>
		public void OuterRotate(bool flag) {
			if (flag == false) {
				calendarTool.soundController.loop.StopSequence();
			}
			else {
				calendarTool.soundController.Play(SoundController.LOOP.YEAR_WHEEL_ROTATE);
			}
		}

		public void InnerRotate(bool flag) {
			if (flag == false) {
				calendarTool.soundController.loop.StopSequence();
			}
			else {
				calendarTool.soundController.Play(SoundController.LOOP.YEAR_WHEEL_INNER_ROTATE);
			}
		}
	}
}
