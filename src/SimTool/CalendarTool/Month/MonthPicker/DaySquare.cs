/*
 * A pooled calendar cell: it holds the label, overlay and background widgets for one day and the
 * date it shows, and Clear resets it to a bare background before each redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVIVEX.Utils;
using System;

namespace PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker {
    public class DaySquare : MonoBehaviour {

        public Text hebrewDay;
        public Text englishDay;
        public Image bgImage;
        public Image chagOverlay;
        public GameObject selectedOverlay;
        public GameObject weatherOverlay;
        public GameObject candles;
        public Image todayOverlayImage;
        public Image roshChodeshOverlay;
        public GameObject container;


        public bool isShabbos;

        [HideInInspector]
        public DateTime dt;

        [HideInInspector]
        public int weekNumber;

        [HideInInspector]
        public RectTransform rectTransform;

        public enum MODE {
            SCROLLING,
            STATIC_ENABLED,
            STATIC_DISABLED
        }

        /// <summary>
        /// Caches the RectTransform used for hit tests and positioning, then starts the cell
        /// hidden.
        /// </summary>
        void Awake() {
            rectTransform = GetComponent<RectTransform>();

            Clear();

        }

        // Update is called once per frame
        void Update() {

        }

        /// <summary>
        /// Hides both day labels and every overlay but keeps the background, so a reused cell shows
        /// nothing of the day it last displayed.
        /// </summary>
        public void Clear() {
            hebrewDay.gameObject.SetActive(false);
            englishDay.gameObject.SetActive(false);
            chagOverlay.gameObject.SetActive(false);
            selectedOverlay.SetActive(false);
            todayOverlayImage.enabled = false;
            weatherOverlay.SetActive(false);
            roshChodeshOverlay.gameObject.SetActive(false);
            candles.SetActive(false);
            bgImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// A cell counts as enabled once either day label is shown; blank padding cells never
        /// activate a label, so taps on them select nothing.
        /// </summary>
        public bool isEnabled() {
            if (englishDay.gameObject.activeSelf || hebrewDay.gameObject.activeSelf) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Centre of the cell's rect, converted to world space.
        /// </summary>
        public Vector3 worldPoint {
            get {
                return rectTransform.TransformPoint(rectTransform.rect.center);
            }
        }
    }
}
