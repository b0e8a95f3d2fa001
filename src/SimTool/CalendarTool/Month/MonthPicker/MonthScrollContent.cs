/*
 * Lays out a run of Hebrew months as one grid of seven-cell week rows and keeps pooled day squares
 * only on rows near the view. SetData builds a DaySquareInfo for every cell and a MonthInfo for
 * every month and places the month labels; it has to run before the picker snaps or redraws.
 * UpdateVisibleRows then attaches squares from the regular and Shabbos pools to rows in range and
 * returns them for rows out of range. While scrolling it colours cells by month parity; around a
 * snapped month it colours them as enabled or disabled. Rows run right to left: x falls from 0
 * across a row and y falls by one cell height per row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PRIVIVEX.Utils;
using Zmanim.JewishCalendar;

namespace PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker {
    public class MonthScrollContent : MonoBehaviour {
        
        public CalendarTool calendarTool;
        public DayColors dayColors1;
        public DayColors dayColors2;
        public DayColors staticColorsEnabled;
        public DayColors staticColorsDisabled;

        public DaySquare regularPrefab;
        public DaySquare shabbosPrefab;
        public MonthLabel labelPrefab;
        public RectTransform daysContainer;
        public RectTransform labelsContainer;

        public MonthPickerController monthPicker;

        public ObjectPool regularDaySquarePool;
        public ObjectPool shabbosDaySquarePool;
        public ObjectPool labelPool;

        /// <summary>
        /// Week rows from top to bottom; each closed row holds seven cells, the last of them the
        /// Shabbos column.
        /// </summary>
        [HideInInspector]
        public List<RowOfDays> rows;

        [HideInInspector]
        public Vector2 daySquareSizeRegular;

        [HideInInspector]
        public Vector2 daySquareSizeShabbos;

        /// <summary>
        /// Most rows any month spans; it sets the view height and the padding given to the final
        /// month.
        /// </summary>
        [HideInInspector]
        public int maxRowsPerMonth;

        [HideInInspector]
        public List<MonthInfo> monthInfos;

        public class RowOfDays {
            public List<DaySquareInfo> days = new List<DaySquareInfo>();
        }

        [HideInInspector]
        public RectTransform rectTransform;

        float heightFor6;
        float heightFor5;

        /// <summary>
        /// Background colours for the two column kinds; while scrolling, dayColors1 and dayColors2
        /// alternate from month to month.
        /// </summary>
        [Serializable]
        public class DayColors {
            public Color regular;
            public Color shabbat;
        }

        static JewishCalendar jCal = new JewishCalendar();
        static GregorianCalendar gCal = new GregorianCalendar();

        public void Awake() {
            rectTransform = GetComponent<RectTransform>();
        }

        [Serializable]
        public class ChagImage {
            public JewishCalendar.JewishHoliday holiday;
            public Sprite icon;
        }

        [Serializable]
        public class MonthImage {
            public JewishCalendar.JewishMonth month;
            public Sprite sprite;
        }

        /// <summary>
        /// Rebuilds everything from monthsList, each entry giving a month, its Hebrew year and a
        /// date inside it. A running cell count, daysIntoShabbat, places each cell: a count whose
        /// remainder modulo 7 is 6 is the Shabbos column and closes its row. Rows carry across
        /// month boundaries, so a month that ends midweek shares its last row with the next month's
        /// first days.
        /// </summary>
        public void SetData(DateUtils.JewishDateInfo[] monthsList, bool inIsrael) {
            rows = new List<RowOfDays>();
            DaySquareInfo daySqInfo;

            //Cache Day Square Prefab Dimensions
            var calcInstShabbos = shabbosDaySquarePool.GetObject().GetComponent<DaySquare>();
            // One square from each pool is taken and returned only to read the prefab cell sizes
            // from which every position is built.
            var calcInstRegular = regularDaySquarePool.GetObject().GetComponent<DaySquare>();
            daySquareSizeRegular = new Vector2(calcInstRegular.rectTransform.rect.width, calcInstRegular.rectTransform.rect.height);
            daySquareSizeShabbos = new Vector2(calcInstShabbos.rectTransform.rect.width, calcInstShabbos.rectTransform.rect.height);
            shabbosDaySquarePool.ReturnObject(calcInstShabbos.gameObject);
            regularDaySquarePool.ReturnObject(calcInstRegular.gameObject);

            var currentRow = new RowOfDays();

            // Every square and label goes back to its pool; the new DaySquareInfo objects start
            // with no targetSquare, so UpdateVisibleRows fetches fresh squares.
            regularDaySquarePool.ReturnAll();
            shabbosDaySquarePool.ReturnAll();
            labelPool.ReturnAll();

            monthInfos = new List<MonthInfo>();
            // Counts cells placed since the grid's first column, blanks included.
            int daysIntoShabbat = 0;
            maxRowsPerMonth = 0;
            Vector2 pos = Vector2.zero;

            for (int j = 0; j < monthsList.Length; j++) {

                MonthInfo monthInfo = new MonthInfo();

                monthInfo.month = monthsList[j].month;
                monthInfo.index = j;

                monthInfo.label = labelPool.GetObject().GetComponent<MonthLabel>();
                monthInfo.label.transform.parent = labelsContainer.transform;
                monthInfo.label.transform.localScale = Vector3.one;
                monthInfo.label.sprite = calendarTool.dateMedia.GetMonthForYear(monthInfo.month, jCal.IsLeapYearFromDateTime(monthsList[j].dt)).header;

                // A month starts in whichever row is open, at the column the previous month
                // reached.
                monthInfo.rowStart = rows.Count;
                monthInfo.columnStart = currentRow.days.Count;

                int hebYear = monthsList[j].year;

                int daysInThisMonth = jCal.GetJewishDaysInMonth(hebYear, monthInfo.month);
                for (int k = 0; k < daysInThisMonth; k++) {

                    var jDt = jCal.GetJewishDateTime(hebYear, monthInfo.month, k + 1);


                    if (j == 0 && k == 0) {
                        // Only the grid's very first day gets leading blanks, one for each weekday
                        // before it: a first day on Tuesday, numbered 3, adds two blanks, so
                        // Saturday falls on count 6.
                        int blanksRequired = jCal.GetJewishDayOfWeekSundayIsOne(jDt) - 1;

                        for (int l = 0; l < blanksRequired; l++) {
                            daySqInfo = new DaySquareInfo();
                            daySqInfo.isBlank = true;
                            daySqInfo.position = pos;
                            daySqInfo.month = monthInfo.month;
                            currentRow.days.Add(daySqInfo);

                            pos.x -= daySquareSizeRegular.x;
                        }

                        daysIntoShabbat += blanksRequired;
                    }

                    daySqInfo = new DaySquareInfo();
                    daySqInfo.month = monthInfo.month;

                    daySqInfo.isBlank = false;
                    daySqInfo.hasCandles = false;
                    // Shabbos is read from the count alone; the leading blanks keep it aligned
                    // with Saturday.
                    daySqInfo.isShabbos = (daysIntoShabbat % 7) == 6;
                    daySqInfo.position = pos;

                    // The next cell sits one cell width further left, and a Shabbos cell advances
                    // by its own width.
                    if (daySqInfo.isShabbos) {
                        pos.x -= daySquareSizeShabbos.x;
                    } else {
                        // Move position to last position
                        pos.x -= daySquareSizeRegular.x;
                    }


                    // Open a new row
                    if ((daysIntoShabbat % 7) == 6) {
                        // After the Shabbos column, the next cell goes back to x 0, one row lower.
                        pos.x = 0;
                        pos.y -= daySquareSizeRegular.y;
                    }

                    daySqInfo.dt = jDt;

                    // The Hebrew label is the day number from HebrewUtils; the Gregorian label
                    // ends up as the abbreviated month and day, such as "Mar 5", formatted in the
                    // current culture.
                    daySqInfo.hebrewLabel = HebrewUtils.NumberToString(k + 1);
                    daySqInfo.gregorianLabel = gCal.GetDayOfMonth(jDt).ToString();
                    daySqInfo.gregorianLabel = jDt.ToString("MMM d");


                    // Candles mark Shabbos and any date that IsYomTovAssurBemelacha accepts for
                    // the given location flag.
                    if (daySqInfo.isShabbos || jCal.IsYomTovAssurBemelacha(jDt, inIsrael)) {
                        daySqInfo.hasCandles = true;
                    }

                    currentRow.days.Add(daySqInfo);

                    
                    // Only a Shabbos cell closes a row here, so every row added at this point has
                    // seven cells.
                    if (daySqInfo.isShabbos) {
                        rows.Add(currentRow);
                        currentRow = new RowOfDays();
                    }

                    daysIntoShabbat++;

                    // After the last day of the range, rows of blanks pad the final month until it
                    // reaches maxRowsPerMonth, so the last snap has as much room as any month.
                    // maxRowsPerMonth at this point covers only the earlier months; an open row is
                    // always closed, even when the final month needs no padding.
                    if (currentRow.days.Count != 0 && k == daysInThisMonth - 1 && j == monthsList.Length - 1) {
                        // This is the last day of the year - add any extra rows


                        for (int i = rows.Count - monthInfo.rowStart; i < maxRowsPerMonth || currentRow.days.Count != 0; i++) {
                            for (int l = currentRow.days.Count; l < 7; l++) {
                                daySqInfo = new DaySquareInfo();
                                daySqInfo.isBlank = true;
                                daySqInfo.position = pos;
                                daySqInfo.month = monthInfo.month;

                                // The seventh blank is flagged as Shabbos, so it is drawn with a
                                // Shabbos square and the Shabbos colour.
                                if (l == 6) {
                                    daySqInfo.isShabbos = true;
                                }

                                currentRow.days.Add(daySqInfo);

                                pos.x -= daySquareSizeRegular.x;
                            }

                            rows.Add(currentRow);
                            currentRow = new RowOfDays();
                            daysIntoShabbat++;
                            pos.x = 0;
                            pos.y -= daySquareSizeRegular.y;
                        }

                    }
                }

                // rowEnd becomes the inclusive index of the month's last row: the open row when
                // the month ends midweek, otherwise the last closed row after the decrement below.
                monthInfo.rowEnd = rows.Count;

                if (currentRow.days.Count == 0) {
                    monthInfo.rowEnd--;

                    // Trailing rows that begin with a blank are padding and are dropped from the
                    // month's span, so the padded final month keeps its own row count; the scan
                    // stops at the first row that starts with a real day.
                    int idx = monthInfo.rowEnd;
                    do {
                        if (rows[idx].days.Count > 0) {
                            if (rows[idx].days[0].isBlank) {
                                monthInfo.rowEnd--;
                            } else {
                                break;
                            }
                        }
                        idx--;
                    } while (idx > monthInfo.rowStart);

                }

                if (monthInfo.rowCount > maxRowsPerMonth) {
                    maxRowsPerMonth = monthInfo.rowCount;
                }

                // Every month is one full row wide: six regular cells plus a Shabbos cell.
                monthInfo.width = daySquareSizeRegular.x * 6 + daySquareSizeShabbos.x;
                monthInfo.dayHeight = daySquareSizeRegular.y;
                // Every closed row holds seven cells, so columnEnd is 7 here.
                monthInfo.columnEnd = rows[rows.Count - 1].days.Count;

                monthInfos.Add(monthInfo);
            }




            // Each label is centred vertically between the month's first cell and the cell at
            // rowEnd - 1, columnEnd - 1; its x stays at 0 inside labelsContainer.
            foreach (var monthInfo in monthInfos) {
                Vector2 startPos = rows[monthInfo.rowStart].days[monthInfo.columnStart].position;
                Vector2 endPs = rows[monthInfo.rowEnd - 1].days[monthInfo.columnEnd - 1].position;

                monthInfo.label.rectTransform.anchoredPosition = new Vector2(0, startPos.y + (endPs.y - startPos.y) / 2);
            }

            // All three containers get the height of every row together; a sizeDelta x of 0 leaves
            // their width to their anchors.
            var containerSize = new Vector2(0, rows.Count * daySquareSizeRegular.y);
            var lastMonthInfo = monthInfos[monthInfos.Count - 1];

            daysContainer.sizeDelta = containerSize;
            labelsContainer.sizeDelta = containerSize;
            rectTransform.sizeDelta = containerSize;

            Debug.LogFormat("Max Rows Per Month: {0}", maxRowsPerMonth);
        }

        /// <summary>
        /// Height of the tallest month; the picker uses it as the view height while snapping, and
        /// it bounds the window of visible rows.
        /// </summary>
        public float maxMonthHeight {
            get {
                return maxRowsPerMonth * daySquareSizeRegular.y;
            }
        }


        /// <summary>
        /// Pass null while scrolling: labels show and cells alternate colours by month. Pass the
        /// snapped month to hide the labels and dim every cell outside it. A cell is redrawn only
        /// when it gains a square or its mode has changed, so calling this on every scroll frame
        /// mostly attaches and releases squares at the edges.
        /// </summary>
        public void UpdateVisibleRows(MonthInfo monthInfo) {
            int squareCount = 0;

            bool scrolling = monthInfo == null;

            if (monthInfo == null) {
                labelsContainer.gameObject.SetActive(true);
            } else {
                labelsContainer.gameObject.SetActive(false);
            }

            for (int i = 0; i < rows.Count; i++) {
                RowOfDays rowOfDays = rows[i];

                DaySquareInfo firstDaySquare = rowOfDays.days[0];

                // Row y positions are negative going down, so top is the row's distance from the
                // content top and can be compared with the content's anchored y.
                var top = firstDaySquare.position.y * -1;
                var scrollTop = rectTransform.anchoredPosition.y;

                // The whole row lies above the view; its squares go back to the pool that matches
                // their column kind.
                if (top + daySquareSizeRegular.y < scrollTop) {
                    // Before our mask container


                    foreach (var daySquare in rowOfDays.days) {
                        if (daySquare.targetSquare != null) {

                            if (daySquare.isShabbos) {
                                shabbosDaySquarePool.ReturnObject(daySquare.targetSquare.gameObject);
                            } else {
                                regularDaySquarePool.ReturnObject(daySquare.targetSquare.gameObject);
                            }


                            daySquare.targetSquare = null;
                        }
                    }



                    continue;
                }


                // Rows are stored top to bottom, so once a row lies more than a row's height below
                // the window of maxRowsPerMonth rows, it and all later rows are released and the
                // pass ends. With 100-unit rows, 6 rows and scrollTop 1000, rows whose top is past
                // 1700 are released here, and rows whose bottom is above 1000 were released
                // earlier.
                if (top - daySquareSizeRegular.y > scrollTop + maxRowsPerMonth * daySquareSizeRegular.y) {
                    // After our mask container

                    for (int j = i; j < rows.Count; j++) {
                        RowOfDays rowOfDaysB = rows[j];

                        foreach (var daySquare in rowOfDaysB.days) {
                            if (daySquare.targetSquare != null) {
                                if (daySquare.isShabbos) {
                                    shabbosDaySquarePool.ReturnObject(daySquare.targetSquare.gameObject);
                                } else {
                                    regularDaySquarePool.ReturnObject(daySquare.targetSquare.gameObject);
                                }
                                daySquare.targetSquare = null;
                            }
                        }

                    }
                    return;
                }

                foreach (var daySquare in rowOfDays.days) {

                    bool alreadyExists = true;

                    if (daySquare.targetSquare == null) {
                        // The pool has to match the column kind, because release picks the pool by
                        // isShabbos.
                        daySquare.targetSquare = daySquare.isShabbos ? shabbosDaySquarePool.GetObject().GetComponent<DaySquare>() : regularDaySquarePool.GetObject().GetComponent<DaySquare>();
                        alreadyExists = false;
                    }

                    // A square already drawn in this mode keeps its content; its selected and
                    // today overlays are not refreshed until the mode flips or it is attached
                    // again.
                    if (alreadyExists && daySquare.isScrolling == scrolling) {
                        continue;
                    }

                    daySquare.isScrolling = scrolling;

                    var targetSquare = daySquare.targetSquare;

                    squareCount++;

                    // Clear hides everything from the square's previous use, including the
                    // Gregorian label, which this method never turns back on.
                    targetSquare.Clear();

                    targetSquare.transform.SetParent(daysContainer.transform);
                    targetSquare.transform.localScale = Vector3.one;
                    targetSquare.rectTransform.anchoredPosition = daySquare.position;


                    // Blank cells take the disabled colours and no labels in either mode.
                    if (daySquare.isBlank) {
                        if (daySquare.isShabbos) {
                            targetSquare.bgImage.color = staticColorsDisabled.shabbat;
                        } else {
                            targetSquare.bgImage.color = staticColorsDisabled.regular;
                        }
                        continue;
                    }

                    targetSquare.dt = daySquare.dt;
                    targetSquare.hebrewDay.text = daySquare.hebrewLabel;
                    targetSquare.englishDay.text = daySquare.gregorianLabel;
                    targetSquare.hebrewDay.gameObject.SetActive(true);


                    // The selected overlay follows the date shown in topNav; the today overlay
                    // follows the device clock.
                    if (daySquare.dt.Date == this.calendarTool.topNav.GetCurrentDt().Date) {
                        targetSquare.selectedOverlay.SetActive(true);
                    } else {
                        targetSquare.selectedOverlay.SetActive(false);
                    }

                    if (daySquare.dt.Date == DateTime.Now.Date) {
                        targetSquare.todayOverlayImage.enabled = true;
                    } else {
                        targetSquare.todayOverlayImage.enabled = false;
                    }

                    if (daySquare.hasCandles) {
                        targetSquare.candles.SetActive(true);
                    }


                    // The Israel toggle decides which holidays apply.
                    var chag = calendarTool.dateMedia.GetChagInfo(targetSquare.dt, calendarTool.topNav.inIsraelToggle.selected);

                    
                   
                        // On Rosh Chodesh, day 1 uses the ROSH_CHODESH entry; the other Rosh
                        // Chodesh day uses roshChodeshEndOfMonth.
                        if (jCal.IsRoshChodesh(targetSquare.dt)) {

                            var chagInfo = calendarTool.dateMedia.roshChodeshEndOfMonth;
                            if (jCal.GetDayOfMonth(daySquare.dt) == 1) {
                                chagInfo = calendarTool.dateMedia.GetChagInfoDirect(JewishCalendar.JewishHoliday.ROSH_CHODESH);
                            }

                            // That icon replaces a missing match or a plain Rosh Chodesh match.
                            // When GetChagInfo matched another holiday, that holiday keeps the
                            // main icon and the Rosh Chodesh icon moves to the separate overlay.
                            if (chag == null || chag.holiday == JewishCalendar.JewishHoliday.ROSH_CHODESH) {
                                chag = chagInfo;
                            }

                            if (chag != null && chag.holiday != JewishCalendar.JewishHoliday.ROSH_CHODESH) {
                                targetSquare.roshChodeshOverlay.gameObject.SetActive(true);
                                targetSquare.roshChodeshOverlay.sprite = chagInfo.icon;
                            }
                        }
                    

                    if (chag != null) {

                        // With the Israel toggle on, Shemini Atzeres uses the
                        // shminiAtzeretSimchatTorahIsrael entry instead.
                        if (chag.holiday == JewishCalendar.JewishHoliday.SHEMINI_ATZERES && calendarTool.topNav.inIsraelToggle.selected) {
                            chag = calendarTool.dateMedia.shminiAtzeretSimchatTorahIsrael;
                        }

                        targetSquare.chagOverlay.sprite = chag.icon;
                    } else {
                        targetSquare.chagOverlay.sprite = null;
                    }

                    // The chag overlay is shown only when an icon was found.
                    targetSquare.chagOverlay.gameObject.SetActive(targetSquare.chagOverlay.sprite != null);


                    // In scrolling mode a month with an even enum value gets dayColors1 and an odd
                    // one dayColors2; in snapped mode only the target month's cells get the
                    // enabled colours.
                    if (monthInfo == null) {
                        if (daySquare.isShabbos) {
                            targetSquare.bgImage.color = ((int)daySquare.month) % 2 == 0 ? dayColors1.shabbat : dayColors2.shabbat;
                        } else {
                            targetSquare.bgImage.color = ((int)daySquare.month) % 2 == 0 ? dayColors1.regular : dayColors2.regular;
                        }
                    } else {
                        if (daySquare.month == monthInfo.month) {
                            if (daySquare.isShabbos) {
                                targetSquare.bgImage.color = staticColorsEnabled.shabbat;
                            } else {
                                targetSquare.bgImage.color = staticColorsEnabled.regular;
                            }
                        } else {
                            if (daySquare.isShabbos) {
                                targetSquare.bgImage.color = staticColorsDisabled.shabbat;
                            } else {
                                targetSquare.bgImage.color = staticColorsDisabled.regular;
                            }
                        }
                    }
                }
            }

        }
    }
}
