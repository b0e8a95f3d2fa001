/*
 * Shows a moon-phase sprite for a Hebrew day of the month, set from the current date in Awake and
 * replaced whenever DayView assigns dayOfMonth.
 */
using Zmanim.JewishCalendar;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.SimTool.CalendarTool.Day
{
	public class MoonUI : MonoBehaviour {
		public Sprite[] moonImages;
		private Image image;

		private void Awake() {
			image = GetComponent<Image>();
			var jCal = new JewishCalendar();
			dayOfMonth = jCal.GetDayOfMonth(DateTime.Now);
		}

		void Update() {
        }

		public int dayOfMonth {
			set { 
                // Day 1 maps to index 0, and day 30 is clamped to 29, so it maps to index 28;
                // moonImages needs at least 29 entries.
                image.sprite = moonImages[Mathf.Min(value, 29)-1];
			}
		}
	}
}
