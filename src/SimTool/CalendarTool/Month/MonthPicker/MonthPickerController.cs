/*
 * Turns pointer input on the scrolling month grid into month snaps and day selections.
 * OnScrollChanged marks a drag as soon as the content moves while the button is held. Update then
 * waits for the release and for the scroll to slow below velocityThreshhold, and snaps to the
 * month whose label is nearest the view centre. JumpToIndex resizes and places the view around
 * that month, has MonthScrollContent redraw in static colours, and raises onSnappedEvent. A tap
 * without a drag is hit-tested against the day squares in use and opens the day view for the
 * tapped date.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Events;
using PRIVIVEX.Utils;
using Zmanim.JewishCalendar;


namespace PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker {
    public class MonthPickerController : MonoBehaviour {

        public Camera UICamera;
        public CalendarTool calendarTool;
        public MonthView monthViewController;
        public MonthScrollContent scrollContent;
        public RectTransform[] ignoreTouchRects;
        public float velocityThreshhold;

        [HideInInspector]
        public RectTransform rectTransform;

        [Serializable]
        public class UnitySnapEvent : UnityEvent<int, JewishCalendar.JewishMonth> { }
        public UnitySnapEvent onSnappedEvent;

        /// <summary>
        /// Set by OnScrollChanged and cleared by JumpToIndex; while it is set, a release leads to a
        /// snap instead of a day selection.
        /// </summary>
        bool WaitingForRelease;
        ScrollRect scrollRect;

        /// <summary>
        /// Captured once in Awake; every snap offsets from this position, so offsets never build
        /// up.
        /// </summary>
        Vector2 originalViewPosition;


        void Awake() {
            scrollRect = GetComponent<ScrollRect>();
            rectTransform = GetComponent<RectTransform>();

            originalViewPosition = rectTransform.anchoredPosition;

        }

        void Update() {

            // While the 3D canvas camera is in use, this controller handles no input.
            if (monthViewController.use3DCanvasCam) {
                return;
            }

            if (WaitingForRelease && !Input.GetMouseButton(0)) {

                // The swipe sound plays only on the frame of release, not on the later frames
                // spent waiting for the scroll to slow.
                if (Input.GetMouseButtonUp(0)) {
                    calendarTool.soundController.Play(SoundController.FX.MONTH_SWIPE);
                }

                float verticalVelocity = Mathf.Abs(scrollRect.velocity.y);

                // Inertia keeps the content moving after release; this check repeats each frame
                // until the speed falls below the threshold, and only then snaps.
                if (verticalVelocity < velocityThreshhold) {
                    var closest = getClosestMonthInfo();
                    JumpToIndex(closest.index);
                }

            } else if (!WaitingForRelease && Input.GetMouseButtonUp(0)) {
                // A tap inside any rect in ignoreTouchRects is dropped before any hit test.
                foreach (var ignore in ignoreTouchRects) {
                    if (RectTransformUtility.RectangleContainsScreenPoint(ignore, Input.mousePosition, UICamera)) {
                        return;
                    }
                }

                // Touch outside UI
                if (RectTransformUtility.RectangleContainsScreenPoint(this.rectTransform, Input.mousePosition, UICamera)) {
                    // The click was within our maskcontainer
                    bool anyDaySelected = false;
                    // Regular squares are searched before Shabbos squares. The first square under
                    // the pointer ends the search even when it is a blank, and a blank selects
                    // nothing.
                    foreach (var gObj in scrollContent.regularDaySquarePool.GetObjectsInUse()) {
                        var daySquare = gObj.GetComponent<DaySquare>();
                        if (RectTransformUtility.RectangleContainsScreenPoint(daySquare.rectTransform, Input.mousePosition, UICamera)) {
                            if (daySquare.isEnabled()) {
                                // Analytics
                                Analytics.CustomEvent("CALENDAR_TOOL_MONTH_DAY_SELECTED", new Dictionary<string, object> {
                                    {"date", daySquare.dt.ToString()}
                                });

                                calendarTool.soundController.Play(SoundController.FX.MONTH_DAY_SELECT);
                                calendarTool.changeMissionAndDate(MISSION.DAY, daySquare.dt);
                            }

                            anyDaySelected = true;
                            break;
                        }
                    }

                    if (!anyDaySelected) {
                        foreach (var gObj in scrollContent.shabbosDaySquarePool.GetObjectsInUse()) {
                            var daySquare = gObj.GetComponent<DaySquare>();
                            if (RectTransformUtility.RectangleContainsScreenPoint(daySquare.rectTransform, Input.mousePosition, UICamera)) {
                                if (daySquare.isEnabled()) {
                                    // Analytics
                                    Analytics.CustomEvent("CALENDAR_TOOL_MONTH_DAY_SELECTED", new Dictionary<string, object> {
                                        {"date", daySquare.dt.ToString()}
                                    });

                                    calendarTool.soundController.Play(SoundController.FX.MONTH_DAY_SELECT);
                                    calendarTool.changeMissionAndDate(MISSION.DAY, daySquare.dt);
                                }

                                anyDaySelected = true;
                                break;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Shows or hides the Gregorian label on every square drawn right now; squares drawn later
        /// go through DaySquare.Clear and start with that label hidden.
        /// </summary>
        public bool overlay {
            set {
                foreach (var gObj in scrollContent.regularDaySquarePool.GetObjectsInUse()) {
                    var daySquare = gObj.GetComponent<DaySquare>();
                    daySquare.englishDay.gameObject.SetActive(value);
                }

                foreach (var gObj in scrollContent.shabbosDaySquarePool.GetObjectsInUse()) {
                    var daySquare = gObj.GetComponent<DaySquare>();
                    daySquare.englishDay.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Measures the vertical world distance from this rect's centre to each month label; on a
        /// tie the earlier month wins. Needs at least one month.
        /// </summary>
        public MonthInfo getClosestMonthInfo() {
            int index = 0;
            float minDistance = 0;

            float myCenterY = rectTransform.TransformPoint(rectTransform.rect.center).y;

            for (int i = 0; i < scrollContent.monthInfos.Count; i++) {
                var monthInfo = scrollContent.monthInfos[i];

                var labelWorldPt = monthInfo.label.worldPoint;
                var distance = Mathf.Abs(myCenterY - labelWorldPt.y);

                if (i == 0 || distance < minDistance) {
                    index = i;
                    minDistance = distance;
                }
            }

            return scrollContent.monthInfos[index];
        }

        /// <summary>
        /// Snaps to the first month with that value without raising onSnappedEvent; nothing happens
        /// when no month matches.
        /// </summary>
        public void JumpToMonth(JewishCalendar.JewishMonth targetMonth) {
            for (int i = 0; i < scrollContent.monthInfos.Count; i++) {
                var monthInfo = scrollContent.monthInfos[i];
                if (monthInfo.month == targetMonth) {
                    JumpToIndex(i, false);
                    break;
                }
            }
        }

        public void JumpToIndex(int index) {
            JumpToIndex(index, true);
        }

        public void JumpToIndex(int index, bool dispatchAfter) {

            // The rect takes the tallest month's height while the scroll position is set and the
            // rows are redrawn, and this month's own height only at the end.
            MonthInfo targetMonthInfo = scrollContent.monthInfos[index];

            rectTransform.sizeDelta = new Vector2(targetMonthInfo.width, scrollContent.maxMonthHeight);

            // Stops any inertia, so leftover velocity does not move the content away from the
            // position set below.
            scrollRect.StopMovement();

            float heightNeeded = Mathf.Abs(scrollContent.rows[scrollContent.monthInfos[scrollContent.monthInfos.Count - 1].rowEnd - 1].days[0].position.y);
            // Scroll fraction is this month's first row over the last month's first row: rowStart
            // 10 out of 40 gives pct 0.25 and a normalized y of 0.75, where 1 is the top; the last
            // month lands at 0.
            float pct = (float)targetMonthInfo.rowStart / ((float)scrollContent.monthInfos[scrollContent.monthInfos.Count - 1].rowStart);

            scrollRect.normalizedPosition = new Vector2(0, 1 - pct);

            var finalPosition = originalViewPosition;
            // Raises the view by half the height this month lacks compared with the tallest month:
            // 6 rows against 5 rows of 100 units moves it up by 50, which centres shorter months.
            finalPosition.y += (scrollContent.maxMonthHeight - targetMonthInfo.height) / 2;

            rectTransform.anchoredPosition = finalPosition;


            // The drag state ends before the redraw, which then uses this month: static colours,
            // hidden labels.
            WaitingForRelease = false;

            scrollContent.UpdateVisibleRows(targetMonthInfo);

            rectTransform.sizeDelta = new Vector2(targetMonthInfo.width, targetMonthInfo.height);



            // Only JumpToIndex(int) passes true here; JumpToMonth passes false.
            if (dispatchAfter && onSnappedEvent != null) {
                onSnappedEvent.Invoke(index, targetMonthInfo.month);
            }
            Debug.LogFormat("DONE B");


        }

        /// <summary>
        /// Drag state begins only when the content moves while the button is held. Once set, it
        /// stays until a snap, and every change in the meantime redraws the rows in scrolling mode.
        /// </summary>
        public void OnScrollChanged(Vector2 newPos) {
            if (!WaitingForRelease && Input.GetMouseButton(0)) {
                WaitingForRelease = true;
            }

            if (WaitingForRelease) {
                scrollContent.UpdateVisibleRows(null);
            }
        }
    }
}
