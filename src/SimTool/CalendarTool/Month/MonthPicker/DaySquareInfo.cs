/*
 * Layout and content for one calendar cell. targetSquare is the pooled DaySquare drawing it and is
 * null while its row is off screen; isScrolling records the colouring mode it was last drawn in.
 */
using UnityEngine;
using System;
using Zmanim.JewishCalendar;

namespace PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker {
    public class DaySquareInfo {

        public DateTime dt;
        public bool isBlank;
        public bool isShabbos;
        public bool hasCandles;
        public Vector3 position;
        public string hebrewLabel;
        public string gregorianLabel;

        public JewishCalendar.JewishMonth month;

        public DaySquare targetSquare;

        public bool isScrolling;
    }
}
