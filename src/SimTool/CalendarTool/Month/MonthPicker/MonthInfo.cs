/*
 * Placement of one month in the picker's grid of week rows, used to snap to the month and centre
 * the view on it.
 */
using UnityEngine;
using Zmanim.JewishCalendar;

namespace PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker {
    public class MonthInfo {

        public JewishCalendar.JewishMonth month;
        public MonthLabel label;
        public int index;
        public int rowStart;
        public int rowEnd;
        public int columnStart;
        public int columnEnd;
        public float width;
        public float dayHeight;

        /// <summary>
        /// Counts rowEnd as an included row: rowStart 4 and rowEnd 8 give 5 rows, so height is 5 *
        /// dayHeight.
        /// </summary>
        public int rowCount {
            get {
                return rowEnd - rowStart + 1;
            }
        }

        public float height {
            get {
                return rowCount * dayHeight;
            }
        }
    }
}
