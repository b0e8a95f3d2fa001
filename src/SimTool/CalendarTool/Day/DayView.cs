/*
 * Builds the day screen of the calendar tool from a chosen date. SetDate stores the date and
 * location, then showZmanSlices computes each configured time from ComplexZmanimCalendar objects
 * for yesterday, today and tomorrow and stacks them as pooled ZmanSlice rows. After that,
 * showGregorianDays sizes the two Gregorian day labels around the night-midpoint row, so it must
 * run after the slices exist. The Hebrew day, month header, day-of-week image, moon phase and
 * holiday header come from the shared JewishCalendar. Each frame, Update turns up or down input
 * over the slice area into a one-day change through calendarTool and drives the weather-scroll
 * sound loop.
 */
using PRIVIVEX.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Zmanim;
using Zmanim.JewishCalendar;
using Zmanim.Utilities;
using PRIVIVEX.InputProcessor;
using DG.Tweening;

namespace PRIVIVEX.SimTool.CalendarTool.Day
{
	public class DayView : MonoBehaviour {	
	
		/// <summary>
		/// Selects which civil day's calendar a row's time is computed from.
		/// </summary>
		public enum DayType { YESTERDAY, TODAY };
		public enum ZmanType {
			NONE, SHKIAH, BEIN_HASHEMASHOT, TZEIT, MOTZEI_SHABBAT, CHATZOT_LAILA, ALOT, NEITZ, SOF_ZMAN_KRIYAT_SHEMA, SOF_ZMAN_TEFILLAH, CHATZOT_YOM, MINCHA_GEDOLAH, MINCHA_KETANAH, PLAG_HAMINCHA
		};


		/// <summary>
		/// One Inspector-configured row. The order of zmanSliceInfos is the display order from top
		/// to bottom, and it should be chronological, because each row's duration is measured up to
		/// the next shown row.
		/// </summary>
		[System.Serializable]
		public class ZmanSliceInfo {
			[Tooltip("Color for midpoint - gradient will interpolate using this")]
			public Color color;
			[Tooltip("Label for text display")]
			public Sprite hebrewSprite;
			public string englishText;
			[Tooltip("The icon to display")]
			public Sprite iconSprite;


			[Tooltip("Don't change this, it's pre-configured already!")]
			public ZmanType zmanType;
			[Tooltip("Don't change this, it's pre-configured already!")]
			public DayType dayType;
			[Tooltip("Don't change this, it's pre-configured already!")]
			public bool isAdvancedOnly;
			[Tooltip("Don't change this, it's pre-configured already!")]
			public bool isShabbatOnly;
		}

		public CalendarTool calendarTool;
		
		public Button advancedButton;
		public MoonUI moonUI;
		public RectTransform gregorianDay1Rect;
		public RectTransform gregorianDay2Rect;
		public Text gregorianDay1Text;
		public Text gregorianDay2Text;
		public Text monthHeaderDayText;
		public Image dayOfWeek;
		public Image chagHeaderTextImage;
		public Image chagIcon;
		public Image monthHeaderTextImage;
		public ScrollRect weatherScrollRect;
		public Image CurrentWeatherImage;
		public Image CurrentWeatherTextImage;
		public PRIVIVEX.Interactions.ToggleButton isAdvancedButton;

        public RectTransform sliceHolder;
		public ZmanSliceInfo[] zmanSliceInfos;
		public float hebrewImagePositionUS = 0;
		public float hebrewImagePositionIntl = 0;

		[Tooltip("Not included as a holiday, so need to set separately")]
		public Sprite lagBOmerHeaderTextImage;
		[Tooltip("Not included as a holiday, so need to set separately")]
		public Sprite lagBOmerIcon;

		/// <summary>
		/// Shared by every DayView and only queried with an explicit DateTime.
		/// </summary>
		private static JewishCalendar jCal = new JewishCalendar();
		/// <summary>
		/// Sum in seconds of the gaps between consecutive shown rows, rebuilt on every
		/// showZmanSlices call.
		/// </summary>
		private double totalTime;
		private List<ZmanSlice> zmanSlices = new List<ZmanSlice>();
		private ObjectPool objectPool;
		private DateTime todayDt;
		private GeoLocation geoLocation;

		private InputController inputController;

		private void Awake() {
			objectPool = GetComponent<ObjectPool>();
		}
		
		void Start() {		
			inputController = new InputController();

			advancedButton.onClick.AddListener(() => {
				playToggleButtonSound();
			});
		}

		void playToggleButtonSound(){
			calendarTool.soundController.Play (SoundController.FX.TOP_BUTTON_TOGGLE);
		}
		
		/// <summary>
		/// The order matters: todayDt and geoLocation must be set before showZmanSlices reads them,
		/// and showGregorianDays reads the row layout that showZmanSlices has just produced.
		/// </summary>
		public void SetDate(DateTime dt, MISSION fromPickerType) {
			todayDt = dt;
			geoLocation = Settings.Location.GetGeoLocation();
			showZmanSlices();
			showGregorianDays();

			moonUI.dayOfMonth = jCal.GetDayOfMonth(dt);
			dayOfWeek.sprite = calendarTool.dateMedia.dayOfWeekYomSprites[(int)jCal.GetDayOfWeek(dt)];
			monthHeaderTextImage.sprite = calendarTool.dateMedia.GetMonthForYear(jCal.GetJewishMonth(dt), jCal.IsLeapYearFromDateTime(dt)).header;
			var dayOfMonth = jCal.GetDayOfMonth(dt);
			var hebrewDateFormatter = new Zmanim.JewishCalendar.HebrewDateFormatter();
			monthHeaderDayText.text = HebrewUtils.ReverseString(hebrewDateFormatter.formatHebrewNumber(dayOfMonth));
			ResetChag();
		}
		/// <summary>
		/// The in-Israel toggle decides which holiday is found, and in Israel Shemini Atzeret is
		/// replaced by the combined Shemini Atzeret and Simchat Torah entry. When no holiday is
		/// found, both images are cleared.
		/// </summary>
		public void ResetChag()
		{
			var chagInfo = calendarTool.dateMedia.GetChagInfo(todayDt, calendarTool.topNav.inIsraelToggle.selected);
			if (chagInfo != null) {
				if (chagInfo.holiday == JewishCalendar.JewishHoliday.SHEMINI_ATZERES && calendarTool.topNav.inIsraelToggle.selected) {
					chagInfo = calendarTool.dateMedia.shminiAtzeretSimchatTorahIsrael;
				}
				chagHeaderTextImage.sprite = chagInfo.header;
				chagIcon.sprite = chagInfo.icon;
			}
			else {
				chagHeaderTextImage.sprite = null;
				chagIcon.sprite = null;
			}
			// Visibility follows whether a sprite was assigned, so a holiday entry without an icon
			// hides only the icon.
			chagHeaderTextImage.gameObject.SetActive(chagHeaderTextImage.sprite != null);
			chagIcon.gameObject.SetActive(chagIcon.sprite != null);
		}

		/// <summary>
		/// If UP and DOWN are both set in one frame, DOWN wins because it is assigned second. The
		/// new date is based on topNav's current date, not on the todayDt field.
		/// </summary>
		void Update() {
			inputController.Update();
            int advanceDays = 0;
            if (inputController.actions[InputType.UP] && mouseInSwipeArea()){
				advanceDays = 1;
            }
            if (inputController.actions[InputType.DOWN] && mouseInSwipeArea()){
                advanceDays = -1;
            }
			if (advanceDays != 0){
				var todayDt = calendarTool.topNav.GetCurrentDt();
				calendarTool.changeMissionAndDate(MISSION.DAY, todayDt.AddDays(advanceDays));
				calendarTool.soundController.Play(SoundController.FX.DAY_SWIPE);
            }
            // The loop sound starts only while the weather strip moves horizontally, is not
            // restarted while it is already playing, and is stopped in every frame where the
            // velocity is exactly zero.
            if (weatherScrollRect.velocity.x != 0){
                if(!calendarTool.soundController.loop.isPlaying){
					calendarTool.soundController.Play(SoundController.LOOP.DAY_WEATHER_SCROLL);
                }
            }
            else{
				calendarTool.soundController.loop.StopSequence();
            }
		}
		private bool mouseInSwipeArea(){
			if (RectTransformUtility.RectangleContainsScreenPoint(sliceHolder, Input.mousePosition, calendarTool.UICanvasCamera)){
				return true;
			}
			return false;
		}

		/// <summary>
		/// All pooled rows are returned first, so repeated calls reuse the same objects instead of
		/// piling up rows.
		/// </summary>
		void showZmanSlices() {
			if (isAdvancedButton.selected) {
				
				Analytics.CustomEvent ("CALENDAR_TOOL_DAY_ADVANCED");
			}
			objectPool.ReturnAll();

			// Night midpoints need the following day's sunrise.
			var yesterdayCal = new ComplexZmanimCalendar(todayDt.AddDays(-1), geoLocation);
			var todayCal = new ComplexZmanimCalendar(todayDt, geoLocation);
			var tomorrowCal = new ComplexZmanimCalendar(todayDt.AddDays(1), geoLocation);

			totalTime = 0;
			zmanSlices = new List<ZmanSlice>();

			// With Sunday counted as 1, the value 7 is Saturday, so rows marked isShabbatOnly
			// appear only on Saturday.
			bool isDayShabbat = (jCal.GetJewishDayOfWeekSundayIsOne(todayDt) == 7);
			
			int i = 0;
			for (i = 0; i < zmanSliceInfos.Length; i++) {
				var zsi = zmanSliceInfos[i];
                
				ComplexZmanimCalendar cal = todayCal;
				DateTime? dt = null;
				if ((isDayShabbat == false) && zsi.isShabbatOnly) {
					continue;
				}
				
				if (zsi.dayType == DayType.TODAY) {
					cal = todayCal;
				}
				else if (zsi.dayType == DayType.YESTERDAY) {
					cal = yesterdayCal;
				}
				
				switch (zsi.zmanType) {				
					case ZmanType.SHKIAH: {
						dt = cal.GetSeaLevelSunset();
						break;
					}
					case ZmanType.BEIN_HASHEMASHOT: {
						dt = cal.GetBainHasmashosRT2Stars();
						break;
					}
					case ZmanType.TZEIT: {
						dt = cal.GetTzais();
						break;
					}
					case ZmanType.MOTZEI_SHABBAT: {
						dt = cal.GetTzais72();
						break;
					}
					case ZmanType.CHATZOT_LAILA: {
						// The midpoint of a night runs from one day's sunset to the next day's
						// sunrise. A YESTERDAY row covers the night before todayDt, and a TODAY
						// row covers the night after it.
						DateTime? sunset = null;
						DateTime? sunrise = null;
						if (zsi.dayType == DayType.YESTERDAY) {
							sunset = yesterdayCal.GetSunset();
							sunrise = todayCal.GetSunrise();
						}
						else if (zsi.dayType == DayType.TODAY) {
							sunset = todayCal.GetSunset();
							sunrise = tomorrowCal.GetSunrise();
						}
						
						if (sunset.HasValue && sunrise.HasValue) {
							// Adding half of (sunset minus sunrise) to sunrise gives the midpoint
							// whichever time is earlier. Example: sunset 19:00 and next sunrise
							// 06:00 give dif = -11 h and half = -5.5 h, so 06:00 - 5.5 h = 00:30.
							var dif = sunset.Value - sunrise.Value;
                            var half = new TimeSpan(dif.Ticks / 2);
							dt = sunrise + half;
						}
						
						break;
					}
					case ZmanType.ALOT: {
						dt = cal.GetAlosHashachar();
						break;
					}
					case ZmanType.NEITZ: {
						dt = cal.GetSunrise();
						break;
					}
					case ZmanType.SOF_ZMAN_KRIYAT_SHEMA: {		
						dt = cal.GetSofZmanShmaGRA();
						break;
					}
					case ZmanType.SOF_ZMAN_TEFILLAH: {
						dt = cal.GetSofZmanTfilaGRA();
						break;
					}
					case ZmanType.CHATZOT_YOM: {
						dt = cal.GetChatzos();
						break;
					}
					case ZmanType.MINCHA_GEDOLAH: {
						dt = cal.GetMinchaGedola();
						break;
					}
					case ZmanType.MINCHA_KETANAH: {
						dt = cal.GetMinchaKetana();
						break;
					}
					case ZmanType.PLAG_HAMINCHA: {
						dt = cal.GetPlagHamincha();
						break;
					}
				}
				
				// A time the library cannot compute for this date and location leaves dt null and
				// drops the row, so the number of rows can vary from day to day.
				if (dt.HasValue) {
					var slice = objectPool.GetObject().GetComponent<ZmanSlice>();
					slice.dt = dt.Value;

					if (zsi.iconSprite == null) {
						slice.icon.gameObject.SetActive(false);
					}
					else {
						slice.icon.sprite = zsi.iconSprite;
						slice.icon.gameObject.SetActive(true);
					}

					// An advanced-only row is still created and keeps its colour band, but its
					// time and labels stay blank unless the advanced toggle is selected.
					if (isAdvancedButton.selected && zsi.isAdvancedOnly || zsi.isAdvancedOnly == false) {
						var time = dt.Value.ToString("h:mm tt", CultureInfo.InvariantCulture);
						slice.hebrewImageRectTransform.anchoredPosition = new Vector2(hebrewImagePositionUS, slice.hebrewImageRectTransform.anchoredPosition.y);
						slice.timeText.text = time;
						slice.hebrewImage.sprite = zsi.hebrewSprite;
						slice.hebrewImage.enabled = true;
						slice.englishText.text = zsi.englishText;
					} else {
						slice.timeText.text = string.Empty;
						slice.englishText.text = string.Empty;
						slice.hebrewImage.enabled = false;
					}
					slice.info = zsi;
					
					// Add to slice onto previous list
					if (zmanSlices.Count > 0) {
						var prev = zmanSlices[zmanSlices.Count - 1];
						prev.timeLength = dt.Value.GetUnixEpochSeconds() - prev.dt.GetUnixEpochSeconds();

						if (prev.dt.Ticks > slice.dt.Ticks) {
							Debug.LogFormat("ERROR! Prev {0} {1} {2} > Now {3} {4} {5} - Diff: {6}", prev.dt, prev.info.zmanType, prev.info.dayType,
								slice.dt, slice.info.zmanType, slice.info.dayType, prev.timeLength);
							
						}

						totalTime += prev.timeLength;
					}
					
					zmanSlices.Add(slice);
				}
            }

			var pos = Vector2.zero;
			var scaledHeight = sliceHolder.rect.height;
			// Every row gets the same height no matter how long it lasts. Example: a 800-unit
			// holder with 10 rows gives 80 units each.
			var sliceHeight = scaledHeight / zmanSlices.Count;
			
			for (i = 0; i < zmanSlices.Count; i++) {
				Color prevColor;
				Color nextColor = Color.white;
				var slice = zmanSlices[i];

				slice.transform.SetParent(sliceHolder.transform);
				slice.transform.localScale = Vector3.one;
				slice.rectTransform.anchoredPosition = pos;
				slice.rectTransform.sizeDelta = new Vector2(0f, sliceHeight);
				slice.rectTransform.offsetMin = new Vector2(0, slice.rectTransform.offsetMin.y);
				slice.rectTransform.offsetMax = new Vector2(0, slice.rectTransform.offsetMax.y);
				// Rows are stacked downward from the top, so row i sits at y = -i * sliceHeight.
				pos.y -= sliceHeight;

				// Each row blends from its midpoint with the previous row's colour at the top to
				// its midpoint with the next row's colour at the bottom, so adjacent bands meet
				// with the same colour. The first and last rows use their own colour at the outer
				// edge.
				if (i > 0) {
					prevColor = Color.Lerp(zmanSlices[i-1].info.color, slice.info.color, 0.5f);
				}
				else {
					prevColor = slice.info.color;
				}
				
				if (i < zmanSlices.Count - 1) {
					nextColor = Color.Lerp(slice.info.color, zmanSlices[i+1].info.color, 0.5f);
				}
				else {
					nextColor = slice.info.color;	
				}
				
				slice.SetGradient(prevColor, slice.info.color, nextColor);
			}
		}
		void showGregorianDays() {
			
			
			// The first label is for the day before todayDt, matching the evening rows computed
			// from yesterday's calendar at the top of the column.
			var date = todayDt.AddDays(-1);
			string[] days = { "Sunday", "Monday","Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
			var dayOfWeekString = days[(int)date.DayOfWeek];
			string yellowDayFormat = "#D69813FF";
			string whiteImportantFormat = "#ffffffFF";
			string sizeFormat = "14";
		
			gregorianDay1Text.text = "<color=" + yellowDayFormat + ">" + dayOfWeekString + "</color>" + '\n' +
				   "<color=" + whiteImportantFormat + "><size=" + sizeFormat + ">" + date.ToString("MMMM d") + "</size></color>";
		
			date = todayDt;
			dayOfWeekString = days[(int)date.DayOfWeek];
			gregorianDay2Text.text = "<color=" + yellowDayFormat + ">" + dayOfWeekString + "</color>" + '\n' +
				   "<color=" + whiteImportantFormat + "><size=" + sizeFormat + ">" + date.ToString("MMMM d") + "</size></color>";

			gregorianDay1Rect.anchoredPosition = new Vector2(gregorianDay1Rect.anchoredPosition.x, sliceHolder.anchoredPosition.y);
			// Where no CHATZOT_LAILA slice was produced (no sunset or sunrise), sliceChatzot stays
			// null and the labels keep their sizes.
			ZmanSlice sliceChatzot = null;
			foreach (ZmanSlice zman in zmanSlices){
				if(zman.info.zmanType == ZmanType.CHATZOT_LAILA){
					sliceChatzot = zman;	
					break;
				}
			}
			if (sliceChatzot == null)
				return;
			Debug.Log(sliceChatzot.rectTransform.anchoredPosition.y);
			// The first label reaches from the top to the middle of the night-midpoint row.
			// Example: a row at y = -240 with height 80 gives 240 + 40 = 280. The second label
			// takes the rest of the holder and starts directly below the first one.
			gregorianDay1Rect.sizeDelta = new Vector2(gregorianDay1Rect.sizeDelta.x, Mathf.Abs(sliceChatzot.rectTransform.anchoredPosition.y)+sliceChatzot.rectTransform.rect.height/2);
			gregorianDay2Rect.sizeDelta = new Vector2(gregorianDay2Rect.sizeDelta.x, sliceHolder.rect.height - gregorianDay1Rect.sizeDelta.y);
			gregorianDay2Rect.anchoredPosition = new Vector2(gregorianDay2Rect.anchoredPosition.x, gregorianDay1Rect.anchoredPosition.y-gregorianDay1Rect.sizeDelta.y);
		}

		/// <summary>
		/// Copies the tapped item's sprite, and the sprite of only its first child, into the
		/// current-weather display.
		/// </summary>
		public void WeatherChange(int index, GameObject gameObj) {
			var weatherImage = gameObj.GetComponent<Image>();
			CurrentWeatherImage.sprite = weatherImage.sprite;
			foreach (Transform child in gameObj.transform)
			{
				var weatherTextImage = child.GetComponent<Image>();
				CurrentWeatherTextImage.sprite = weatherTextImage.sprite;
				break;
			}
		}
	}
}
