// The calendar tool prefab ("Ji/SimTool/CalendarToolPrefab") as the editor holds it: its canvas and
// cameras, the sounds, the top nav with its six text pickers, the top date bar, the date media,
// and the day, month and year views. The canvas is seen by an orthographic camera one unit a
// pixel, so a UI object's world position is its screen point.
using System;
using System.Linq;
using System.Reflection;
using PRIVIVEX.Interactions;
using PRIVIVEX.Interactions.HorizontalPicker;
using PRIVIVEX.Interactions.TextPicker;
using PRIVIVEX.SimTool.CalendarTool;
using PRIVIVEX.SimTool.CalendarTool.Day;
using PRIVIVEX.SimTool.CalendarTool.Month;
using PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker;
using PRIVIVEX.SimTool.CalendarTool.TopNav;
using PRIVIVEX.SimTool.CalendarTool.Year;
using PRIVIVEX.TopDateContainer;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zmanim.JewishCalendar;
using Holiday = Zmanim.JewishCalendar.JewishCalendar.JewishHoliday;
using Month = Zmanim.JewishCalendar.JewishCalendar.JewishMonth;
using ZmanType = PRIVIVEX.SimTool.CalendarTool.Day.DayView.ZmanType;
using DayType = PRIVIVEX.SimTool.CalendarTool.Day.DayView.DayType;

namespace Host.Scenes
{
	/// <summary>
	/// Build returns the prefab root as a template, with every part made under it. The constants
	/// here are the layout's pixel sizes, shared by the helpers that place the pickers, the day
	/// strip, the month grid and the year wheels.
	/// </summary>
	public static class Calendar
	{
		/// <summary>
		/// A picker view is 120 / 40 = 3 cells tall. The weather strip is exactly one 100-pixel
		/// cell wide, so it shows one weather at a time.
		/// </summary>
		public const float PickerCellHeight = 40f, PickerViewHeight = 120f, WeatherCellWidth = 100f;
		/// <summary>
		/// A month row holds six regular squares and one Shabbos square: 6 · 60 + 90 = 450 pixels
		/// wide, with 50-pixel rows.
		/// </summary>
		public const float SquareWidth = 60f, ShabbosSquareWidth = 90f, SquareHeight = 50f;
		/// <summary>
		/// Month slices span radius 230 to 300, and 300 is also the month wheels' circle collider
		/// radius.
		/// </summary>
		public const float WheelSliceInner = 230f, WheelSliceOuter = 300f;
		/// <summary>Where Nisan's slice sits on a wheel turned to 0: at the top.</summary>
		public const float NisanAngle = 90f;
		/// <summary>
		/// The same point (512, 330) where the day view places its zman strip.
		/// </summary>
		public static readonly Vector2 WheelCentre = new Vector2(512, 330);
		/// <summary>
		/// The order of this array sets each weather cell's place in the strip (index i at x = i ·
		/// 100). It also sets the order of the WeatherPicker's image list.
		/// </summary>
		public static readonly WeatherType[] Weathers =
		{
			WeatherType.SUN, WeatherType.SUNNY_CLOUD, WeatherType.CLOUDY, WeatherType.VERY_CLOUDY, WeatherType.FOGGY,
			WeatherType.RAINY, WeatherType.THUNDER, WeatherType.LIGHTENING, WeatherType.SNOWY, WeatherType.TORNADO,
		};

		/// <summary>A UI object at a local position (its pivot's place) with a size.</summary>
		static RectTransform Ui(string name, Transform parent, float x, float y, float w, float h, bool active = true)
		{
			var rt = (RectTransform)Host.Build.UiNode(name, parent, active).transform;
			rt.anchoredPosition = new Vector2(x, y);
			rt.sizeDelta = new Vector2(w, h);
			return rt;
		}

		/// <summary>A prefab root: made a template before anything is added, so nothing wakes; active, as its copies are.</summary>
		static GameObject Template(string name, float w, float h, Vector2 pivot)
		{
			// The size and pivot are set before MakeTemplate, so they belong to the template. The
			// method returns go itself, not MakeTemplate's result.
			var go = Host.Build.UiNode(name, null, false);
			var rt = (RectTransform)go.transform;
			rt.sizeDelta = new Vector2(w, h);
			rt.pivot = pivot;
			EngineHost.MakeTemplate(go);
			go.SetActive(true);
			return go;
		}

		static Sprite[] Sprites(string prefix, int count)
		{
			// Numbering starts at 1, so Sprites("moon_", 29) gives moon_1 to moon_29.
			return Enumerable.Range(1, count).Select(i => Art.Sprite(prefix + i)).ToArray();
		}

		public static GameObject Build()
		{
			// Same pattern as Template: the root becomes a template while inactive and is then
			// switched on.
			var root = Host.Build.UiNode("CalendarTool", null, false);
			EngineHost.MakeTemplate(root);
			root.SetActive(true);
			var rootRect = (RectTransform)root.transform;
			rootRect.sizeDelta = new Vector2(Screen.width, Screen.height);
			// The root is the size of the screen, with its pivot at the bottom-left corner.
			rootRect.pivot = Vector2.zero;
			var t = root.transform;
			var tool = Host.Build.Add<CalendarTool>(root);

			var cameraObject = Host.Build.Node("UICamera", t);
			cameraObject.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, -10f);
			// A half-screen orthographic size makes the view exactly Screen.height world units
			// tall. For example, a 768-pixel screen gives size 384, centred on the camera at
			// (Screen.width / 2, 384).
			tool.UICanvasCamera = Host.Build.Add<Camera>(cameraObject, c => { c.orthographic = true; c.orthographicSize = Screen.height / 2f; });
			tool.UICanvas = Host.Build.Add<Canvas>(root, c => { c.renderMode = RenderMode.ScreenSpaceCamera; c.worldCamera = tool.UICanvasCamera; });

			// The UICanvas and UICanvasCamera assignments above must come first. The weather
			// items, the WeatherPicker, the month view and the year view all read them from tool
			// while being built.
			tool.soundController = Sounds(t);
			tool.dateMedia = Media();
			tool.topNav = TopNav(t, tool);
			TopDateBar(t);
			tool.dayView = Day(t, tool);
			// The 3D camera's node starts inactive and is handed only to the month view.
			var camera3D = Host.Build.Node("UICanvas3DCamera", t, false);
			tool.monthView = MonthViewOf(t, tool, Host.Build.Add<Camera>(camera3D));
			tool.yearView = YearViewOf(t, tool);
			return root;
		}

		static SoundController Sounds(Transform parent)
		{
			var sounds = Host.Build.Add<SoundController>(Host.Build.Node("CalendarSounds", parent));
			// Each sequencer gets its own child node and AudioSource, so the fx and loop
			// sequencers play through separate sources.
			AudioSequencer Sequencer(string name)
			{
				var go = Host.Build.Node(name, sounds.transform);
				var source = Host.Build.Add<AudioSource>(go, a => a.playOnAwake = false);
				return Host.Build.Add<AudioSequencer>(go, s => s.audioSource = source);
			}
			sounds.fx = Sequencer("CalendarFx");
			sounds.loop = Sequencer("CalendarLoop");
			sounds.FX_TOP_BUTTON_TOGGLE = Art.Clip("top_button_toggle", 0.3f);
			sounds.FX_DAY_WEATHER_PLACE_GENERIC = Art.Clip("weather_place", 0.5f);
			sounds.FX_DAY_WEATHER_PLACE_SUN = Art.Clip("weather_place_sun", 0.5f);
			sounds.FX_DAY_WEATHER_PLACE_LIGHTENING = Art.Clip("weather_place_lightening", 0.5f);
			sounds.FX_DAY_WEATHER_PLACE_RAINY = Art.Clip("weather_place_rainy", 0.5f);
			sounds.FX_DAY_WEATHER_PLACE_SNOWY = Art.Clip("weather_place_snowy", 0.5f);
			sounds.FX_DAY_WEATHER_PLACE_THUNDER = Art.Clip("weather_place_thunder", 0.5f);
			sounds.FX_DAY_WEATHER_PLACE_TORNADO = Art.Clip("weather_place_tornado", 0.5f);
			sounds.FX_DAY_CHANGE_SWIPE = Art.Clip("day_swipe", 0.4f);
			sounds.FX_MONTH_DAY_SELECT = Art.Clip("month_day_select", 0.3f);
			sounds.FX_MONTH_OVERLAY = Art.Clip("month_overlay", 0.5f);
			sounds.FX_MONTH_SWIPE = Art.Clip("month_swipe", 0.4f);
			sounds.FX_YEAR_TOGGLE = Art.Clip("year_toggle", 0.3f);
			sounds.FX_YEAR_MONTH_SELECT = Art.Clip("year_month_select", 0.3f);
			sounds.LOOP_YEAR_WHEEL_ROTATE = Art.Clip("year_wheel_rotate", 2f);
			sounds.LOOP_YEAR_WHEEL_INNER_ROTATE = Art.Clip("year_wheel_inner_rotate", 2f);
			sounds.LOOP_DAY_WEATHER_SCROLL = Art.Clip("day_weather_scroll", 2f);
			return sounds;
		}

		/// <summary>The holidays', months' and weekdays' art.</summary>
		static DateMedia Media()
		{
			// Sprite names come from the holiday's enum name, as in chag_header_ and chag_icon_
			// followed by that name.
			DateMedia.ChagInfo Chag(Holiday h, string name) { return new DateMedia.ChagInfo { holiday = h, header = Art.Sprite("chag_header_" + name), icon = Art.Sprite("chag_icon_" + name) }; }
			// INVALID is left out of the list. Distinct drops the repeated values Enum.GetValues
			// returns when two names share a value.
			var holidays = Enum.GetValues(typeof(Holiday)).Cast<Holiday>().Where(h => h != Holiday.INVALID).Distinct();
			return new DateMedia
			{
				chagInfoList = holidays.Select(h => Chag(h, h.ToString())).ToArray(),
				lagBOmer = Chag(Holiday.INVALID, "LAG_BOMER"),
				roshChodeshEndOfMonth = Chag(Holiday.ROSH_CHODESH, "ROSH_CHODESH_END_OF_MONTH"),
				shminiAtzeretSimchatTorahIsrael = Chag(Holiday.SHEMINI_ATZERES, "SHEMINI_ATZERES_SIMCHAS_TORAH"),
				monthInfoList = Enum.GetValues(typeof(Month)).Cast<Month>().Distinct()
					.Select(m => new DateMedia.MonthInfo { month = m, header = Art.Sprite("month_" + DateUtils.JewishMonthToString(m, false)) }).ToArray(),
				adarAlef = new DateMedia.MonthInfo { month = Month.Adar1, header = Art.Sprite("month_Adar I") },
				dayOfWeekYomSprites = Enum.GetNames(typeof(DayOfWeek)).Select(d => Art.Sprite("yom_" + d)).ToArray(),
			};
		}

		/// <summary>
		/// An inspector call with an argument: a static method closed over the component, so a copy
		/// of the prefab calls its own component.
		/// </summary>
		static UnityAction Call<T>(T target, string method) where T : Component
		{
			// Binding a static method to a target makes a closed delegate, so the target fills the
			// method's first parameter. GetMethod looks only for non-public static methods of
			// Calendar. A misspelt name makes it return null, and CreateDelegate then throws.
			return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, typeof(Calendar).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static));
		}

		/// <summary>
		/// Must stay a non-public static method of Calendar, taking the component as its only
		/// parameter, for Call to find and bind it.
		/// </summary>
		static void TodayPressed(TopNavController nav) { nav.SetToToday(true); }

		static TopNavController TopNav(Transform parent, CalendarTool tool)
		{
			// The nav bar spans the screen width at y 680 and is one picker view (120 pixels)
			// tall.
			var nav = Host.Build.Add<TopNavController>(Ui("TopNav", parent, 0, 680, Screen.width, PickerViewHeight).gameObject);
			nav.calendarTool = tool;
			nav.futureYears = 5;
			nav.pastYears = 5;
			nav.firstMonthOfYear = Month.Tishre;
			// The toggle's sprites are IsraelToggle_on and IsraelToggle_off, and flipping it calls
			// tool.IsraelSettingsChanged.
			nav.inIsraelToggle = Host.Build.Toggle("IsraelToggle", nav.transform, tool.IsraelSettingsChanged, "_on", "_off");
			nav.todayButton = Host.Build.Button("TodayButton", nav.transform, Call<TopNavController>(nav, nameof(TodayPressed)), "Today");
			// Each id prefixes the picker's object names and becomes its pickerId. The third
			// argument is the picker's width in pixels.
			nav.hDayPicker = Picker("hDay", nav, 100f);
			nav.hMonthPicker = Picker("hMonth", nav, 120f);
			nav.hYearPicker = Picker("hYear", nav, 140f);
			nav.gDayPicker = Picker("gDay", nav, 60f);
			nav.gMonthPicker = Picker("gMonth", nav, 140f);
			nav.gYearPicker = Picker("gYear", nav, 100f);
			return nav;
		}

		/// <summary>
		/// A text picker: a ScrollRect over a viewport whose top is the view's top, the content and
		/// its labels container, a pool of cells hanging from their top edge, the snap to OnTextChosen.
		/// </summary>
		static TextPickerController Picker(string id, TopNavController nav, float width)
		{
			var picker = Ui(id + "Picker", nav.transform, 0, 0, width, PickerViewHeight);
			// The viewport's anchors stretch it over the picker. It sits at y = 120 / 2 = 60 with
			// a top pivot, so its top edge meets the view's top.
			var viewport = Ui(id + "Viewport", picker, 0, PickerViewHeight / 2f, 0, 0);
			viewport.anchorMin = Vector2.zero; viewport.anchorMax = Vector2.one; viewport.pivot = new Vector2(0.5f, 1f);
			// The content starts at zero height with a top pivot, so anything it grows to hangs
			// down from the viewport's top.
			var content = Ui(id + "Content", viewport, 0, 0, width, 0);
			content.pivot = new Vector2(0.5f, 1f);
			var labels = Ui(id + "Labels", content, 0, 0, width, 0);

			var cell = Template(id + "Cell", width, PickerCellHeight, new Vector2(0.5f, 1f));
			var cellView = Host.Build.Add<CellView>(cell);
			cellView.textField = Host.Build.Add<Text>(cell);

			// The pool sits on the picker object, with 8 cells to start and 2 more each time it
			// runs out.
			Host.Build.Add<ObjectPool>(picker.gameObject, p => { p.prefabs = new[] { cell }; p.initialSize = 8; p.expandEachTime = 2; });
			// The controller is added before the ScrollRect, because the ScrollRect's listener
			// refers to it.
			var controller = Host.Build.Add<TextPickerController>(picker.gameObject);
			Host.Build.Add<ScrollRect>(picker.gameObject, r =>
			{
				r.content = content;
				r.viewport = viewport;
				Host.Build.Persist(r.onValueChanged, (UnityAction<Vector2>)controller.OnScrollChanged);
			});
			controller.pickerId = id;
			controller.selectedColor = Color.white;
			controller.deselectedColor = new Color(1f, 1f, 1f, 0.5f);
			controller.contentRect = content;
			controller.labelsContainer = labels;
			controller.velocityThreshhold = 100f;
			controller.cellSize = new Vector2(width, PickerCellHeight);
			controller.textAlignment = TextAnchor.MiddleCenter;
			// A snap reports two strings and an int to nav.OnTextChosen.
			Host.Build.Persist(controller.onSnappedEvent, (UnityAction<string, int, string>)nav.OnTextChosen);
			return controller;
		}

		static void TopDateBar(Transform parent)
		{
			// The bar is centred horizontally at y 750, 36 pixels tall, across the screen's width.
			var bar = Host.Build.Add<TopDateContainerController>(Ui("TopDateBar", parent, Screen.width / 2f, 750, Screen.width, 36).gameObject);
			var t = bar.transform;
			bar.gregorianLastNight = Host.Build.Label("LastNightDate", t);
			bar.gregorianToday = Host.Build.Label("TodayDate", t);
			bar.jewishDayOfMonth = Host.Build.Label("HebrewDayOfMonth", t);
			bar.jewishYearNumber = Host.Build.Label("HebrewYearNumber", t);
			bar.jewishYearLetters = Host.Build.Label("HebrewYearLetters", t);
			bar.jewishDayOfWeek = Host.Build.Picture("HebrewDayOfWeek", t);
			bar.jewishMonth = Host.Build.Picture("HebrewMonth", t);
			bar.daySprites = Enum.GetNames(typeof(DayOfWeek)).Select(d => Art.Sprite("bar_yom_" + d)).ToArray();
			// Bar month sprites are named with JewishMonthToString(m, true), while Media names its
			// month headers with false. Plain Adar has its own adarRegular sprite.
			bar.monthSpritesList = Enum.GetValues(typeof(Month)).Cast<Month>().Distinct()
				.Select(m => new TopDateContainerController.MonthSprite { month = m, sprite = Art.Sprite("bar_month_" + DateUtils.JewishMonthToString(m, true)) }).ToArray();
			bar.adarRegular = Art.Sprite("bar_month_Adar");
		}

		static DayView.ZmanSliceInfo Zman(ZmanType type, DayType day, string english, Color color, bool advanced = false, bool shabbat = false, string icon = null)
		{
			// The Hebrew sprite is named zman_ plus the zman type; the icon stays null unless a
			// name is given.
			return new DayView.ZmanSliceInfo
			{
				zmanType = type, dayType = day, englishText = english, color = color, isAdvancedOnly = advanced, isShabbatOnly = shabbat,
				hebrewSprite = Art.Sprite("zman_" + type), iconSprite = icon == null ? null : Art.Sprite(icon),
			};
		}

		/// <summary>The strip's zmanim in time order, from yesterday's sunset to today's.</summary>
		static DayView.ZmanSliceInfo[] ZmanSlices()
		{
			// SHKIAH appears twice, and only its dayType (YESTERDAY or TODAY) tells the two apart.
			// Slices marked advanced or shabbat carry those flags into isAdvancedOnly and
			// isShabbatOnly.
			return new[]
			{
				Zman(ZmanType.SHKIAH, DayType.YESTERDAY, "Sunset", new Color(0.9f, 0.5f, 0.2f), icon: "icon_sunset"),
				Zman(ZmanType.BEIN_HASHEMASHOT, DayType.YESTERDAY, "Twilight", new Color(0.5f, 0.3f, 0.5f), advanced: true),
				Zman(ZmanType.TZEIT, DayType.YESTERDAY, "Nightfall", new Color(0.2f, 0.2f, 0.4f), icon: "icon_stars"),
				Zman(ZmanType.CHATZOT_LAILA, DayType.YESTERDAY, "Midnight", new Color(0.05f, 0.05f, 0.2f), icon: "icon_moon"),
				Zman(ZmanType.ALOT, DayType.TODAY, "Dawn", new Color(0.3f, 0.3f, 0.6f)),
				Zman(ZmanType.NEITZ, DayType.TODAY, "Sunrise", new Color(1f, 0.7f, 0.3f), icon: "icon_sunrise"),
				Zman(ZmanType.SOF_ZMAN_KRIYAT_SHEMA, DayType.TODAY, "Latest Shema", new Color(0.6f, 0.8f, 1f)),
				Zman(ZmanType.SOF_ZMAN_TEFILLAH, DayType.TODAY, "Latest Shacharis", new Color(0.6f, 0.85f, 1f), advanced: true),
				Zman(ZmanType.CHATZOT_YOM, DayType.TODAY, "Midday", new Color(0.7f, 0.9f, 1f), icon: "icon_sun"),
				Zman(ZmanType.MINCHA_GEDOLAH, DayType.TODAY, "Earliest Mincha", new Color(0.65f, 0.85f, 1f), advanced: true),
				Zman(ZmanType.MINCHA_KETANAH, DayType.TODAY, "Mincha Ketana", new Color(0.6f, 0.8f, 0.95f), advanced: true),
				Zman(ZmanType.PLAG_HAMINCHA, DayType.TODAY, "Plag HaMincha", new Color(0.6f, 0.7f, 0.9f), advanced: true),
				Zman(ZmanType.SHKIAH, DayType.TODAY, "Sunset", new Color(0.9f, 0.5f, 0.2f), icon: "icon_sunset"),
				Zman(ZmanType.MOTZEI_SHABBAT, DayType.TODAY, "Motzei Shabbat", new Color(0.2f, 0.2f, 0.4f), shabbat: true, icon: "icon_havdalah"),
			};
		}

		static ZmanSlice SliceTemplate()
		{
			// The width is 0, but the anchors stretch across the top of the parent, so a slice is
			// as wide as its holder, 40 pixels tall and hanging from its top edge.
			var go = Template("ZmanSlice", 0, 40, new Vector2(0.5f, 1f));
			var rt = (RectTransform)go.transform;
			rt.anchorMin = new Vector2(0, 1); rt.anchorMax = new Vector2(1, 1);
			var slice = Host.Build.Add<ZmanSlice>(go);
			slice.gradientShader = Shader.Find("Ji/VerticalGradient");
			slice.panel = Host.Build.Picture("ZmanPanel", go.transform).gameObject;
			slice.icon = Host.Build.Picture("ZmanIcon", go.transform);
			slice.timeText = Host.Build.Label("ZmanTime", go.transform);
			slice.hebrewImage = Host.Build.Picture("ZmanHebrew", go.transform);
			slice.englishText = Host.Build.Label("ZmanName", go.transform);
			return slice;
		}

		static DayView Day(Transform parent, CalendarTool tool)
		{
			var go = Ui("DayView", parent, 0, 0, Screen.width, Screen.height).gameObject;
			((RectTransform)go.transform).pivot = Vector2.zero;
			var t = go.transform;
			// The pool starts with 16 slices, enough for the 14 entries of ZmanSlices before it
			// has to grow.
			Host.Build.Add<ObjectPool>(go, p => { p.prefabs = new[] { SliceTemplate().gameObject }; p.initialSize = 16; p.expandEachTime = 2; });
			var day = Host.Build.Add<DayView>(go);
			day.calendarTool = tool;
			day.zmanSliceInfos = ZmanSlices();
			// The 560-pixel strip is centred at y 330, so its top is at 330 + 280 = 610.
			// GregorianDay1 hangs from that top edge and GregorianDay2 from the strip's middle.
			day.sliceHolder = Ui("ZmanStrip", t, 512, 330, 300, 560);
			day.gregorianDay1Rect = Ui("GregorianDay1", t, 300, 610, 160, 0);
			day.gregorianDay1Rect.pivot = new Vector2(0.5f, 1f);
			day.gregorianDay1Text = Host.Build.Add<Text>(day.gregorianDay1Rect.gameObject);
			day.gregorianDay2Rect = Ui("GregorianDay2", t, 300, 330, 160, 0);
			day.gregorianDay2Rect.pivot = new Vector2(0.5f, 1f);
			day.gregorianDay2Text = Host.Build.Add<Text>(day.gregorianDay2Rect.gameObject);
			day.monthHeaderDayText = Host.Build.Label("HebrewDay", t);
			day.monthHeaderTextImage = Host.Build.Picture("HebrewMonthHeader", t);
			day.dayOfWeek = Host.Build.Picture("HebrewDayOfWeekHeader", t);
			day.chagHeaderTextImage = Host.Build.Picture("ChagHeader", t);
			day.chagIcon = Host.Build.Picture("ChagIcon", t);
			// The moon has 29 images, moon_1 to moon_29.
			day.moonUI = Host.Build.Add<MoonUI>(Host.Build.Picture("Moon", t).gameObject, m => m.moonImages = Sprites("moon_", 29));
			day.isAdvancedButton = Host.Build.Toggle("AdvancedButton", t, tool.MissionChanged, "_on", "_off");
			// Toggle built its ToggleButton on a Button, so the advanced button is taken from the
			// same object.
			day.advancedButton = day.isAdvancedButton.GetComponent<Button>();
			// These are the same sprite names Media gives its lagBOmer entry.
			day.lagBOmerHeaderTextImage = Art.Sprite("chag_header_LAG_BOMER");
			day.lagBOmerIcon = Art.Sprite("chag_icon_LAG_BOMER");
			Weather(day, tool);
			return day;
		}

		/// <summary>
		/// The weather strip (a horizontal picker whose cells are the palette's items) and the drop
		/// area above it with its target.
		/// </summary>
		static void Weather(DayView day, CalendarTool tool)
		{
			var t = day.transform;
			// The strip is at (850, 80), one 100-pixel cell wide, while the content below holds
			// all 10 cells: 10 · 100 = 1000 pixels.
			var strip = Ui("WeatherStrip", t, 850, 80, WeatherCellWidth, 100);
			// Stretched anchors with a zero size make the viewport fill the strip.
			var viewport = Ui("WeatherViewport", strip, 0, 0, 0, 0);
			viewport.anchorMin = Vector2.zero; viewport.anchorMax = Vector2.one;
			var content = Ui("WeatherContent", viewport, 0, 0, WeatherCellWidth * Weathers.Length, 100);
			var cells = Ui("WeatherCells", content, 0, 0, 0, 0);
			var picker = Host.Build.Add<HorizontalPickerController>(strip.gameObject, p =>
			{
				p.velocityThreshhold = 100f;
				p.cellsContainer = cells;
				// A snap passes the chosen index and cell object to day.WeatherChange.
				Host.Build.Persist(p.onSnappedEvent, (UnityAction<int, GameObject>)day.WeatherChange);
			});
			day.weatherScrollRect = Host.Build.Add<ScrollRect>(strip.gameObject, r =>
			{
				r.content = content; r.viewport = viewport; r.horizontal = true; r.vertical = false;
				// The strip scrolls only horizontally, and each scroll change goes to the picker's
				// OnScrollChanged.
				Host.Build.Persist(r.onValueChanged, (UnityAction<Vector2>)picker.OnScrollChanged);
			});
			for (int i = 0; i < Weathers.Length; i++)
			{
				var w = Weathers[i];
				// Each underscore-separated part is capitalised and joined, so SUNNY_CLOUD gives
				// WeatherSunnyCloud and VERY_CLOUDY gives WeatherVeryCloudy.
				var name = "Weather" + string.Concat(w.ToString().Split('_').Select(s => s[0] + s.Substring(1).ToLowerInvariant()));
				// Cell i sits at x = i · 100, so TORNADO, the tenth weather, sits at 900.
				var cell = Ui(name, cells, i * WeatherCellWidth, 0, WeatherCellWidth, 100);
				Host.Build.Add<Image>(cell.gameObject, im => im.sprite = Art.Sprite("weather_" + w));
				Host.Build.Picture(name + "Caption", cell, "weather_caption_" + w);
				Host.Build.Add<WeatherItem>(cell.gameObject, it => { it.weatherType = w; it.UICam = tool.UICanvasCamera; });
			}
			day.CurrentWeatherImage = Host.Build.Picture("CurrentWeather", t);
			day.CurrentWeatherTextImage = Host.Build.Picture("CurrentWeatherCaption", t);

			var drop = Ui("WeatherDropArea", t, 700, 200, 300, 300);
			// With a bottom-left pivot at (700, 200), the 300-pixel square covers x 700 to 1000
			// and y 200 to 500. The target at (850, 420) lies inside it.
			drop.pivot = Vector2.zero;
			var target = Host.Build.Picture("WeatherTarget", t, "weather_target");
			target.rectTransform.anchoredPosition = new Vector2(850, 420);
			target.rectTransform.sizeDelta = new Vector2(120, 120);
			// The draggable template has a centred pivot, and its WeatherItemDraggable draws
			// through an Image on the same object. That component becomes the WeatherPicker's
			// prefab.
			var draggable = Template("WeatherDraggable", WeatherCellWidth, 100, new Vector2(0.5f, 0.5f));
			var item = Host.Build.Add<WeatherItemDraggable>(draggable, d => d.img = Host.Build.Add<Image>(draggable));
			Host.Build.Add<WeatherPicker>(Host.Build.Node("WeatherPicker", t), w =>
			{
				w.calendarTool = tool;
				w.container = t;
				w.UICam = tool.UICanvasCamera;
				w.prefab = item;
				w.targetImage = target;
				w.targetImageText = Host.Build.Label("WeatherTargetHint", target.transform, "Drag the weather here").gameObject;
				w.viewportRect = drop;
				w.scrollRect = day.weatherScrollRect;
				// The image list uses the same weather_ sprite names as the strip's cells, in
				// Weathers order.
				w.weatherImageList = Weathers.Select(x => new WeatherPicker.WeatherImage { weatherType = x, sprite = Art.Sprite("weather_" + x) }).ToArray();
			});
		}

		static DaySquare SquareTemplate(string name, float width, bool shabbos)
		{
			// The pivot is the square's top-right corner, matching the grid's days laid right to
			// left from its right edge.
			var go = Template(name, width, SquareHeight, Vector2.one);
			var t = go.transform;
			var square = Host.Build.Add<DaySquare>(go);
			square.isShabbos = shabbos;
			// isShabbos picks the background sprite: square_shabbos or square.
			square.bgImage = Host.Build.Picture("SquareBg", t, shabbos ? "square_shabbos" : "square");
			square.container = Host.Build.UiNode("SquareContainer", t);
			square.hebrewDay = Host.Build.Label("DayHebrew", t);
			square.englishDay = Host.Build.Label("DayGregorian", t);
			square.chagOverlay = Host.Build.Picture("ChagMark", t);
			square.selectedOverlay = Host.Build.Picture("SelectedDay", t, "selected_day").gameObject;
			square.weatherOverlay = Host.Build.Picture("WeatherMark", t, "weather_mark").gameObject;
			square.candles = Host.Build.Picture("Candles", t, "candles").gameObject;
			square.todayOverlayImage = Host.Build.Picture("TodayMark", t, "today_mark");
			square.roshChodeshOverlay = Host.Build.Picture("RoshChodeshMark", t);
			return square;
		}

		static ObjectPool Pool(string name, Transform parent, GameObject prefab, int size, int expand)
		{
			// Each pool gets its own node, with the given starting size and growth step.
			return Host.Build.Add<ObjectPool>(Host.Build.Node(name, parent), p => { p.prefabs = new[] { prefab }; p.initialSize = size; p.expandEachTime = expand; });
		}

		static MonthScrollContent.DayColors Colors(Color regular, Color shabbat) { return new MonthScrollContent.DayColors { regular = regular, shabbat = shabbat }; }

		/// <summary>
		/// The month view: the picker (its top edge at its pivot, the grid's content hanging from
		/// it, the days laid right to left from its right edge), the pools of squares and labels,
		/// the header, the Gregorian overlay's button and the 3D camera's target.
		/// </summary>
		static MonthView MonthViewOf(Transform parent, CalendarTool tool, Camera camera3D)
		{
			var go = Ui("MonthView", parent, 0, 0, Screen.width, Screen.height).gameObject;
			((RectTransform)go.transform).pivot = Vector2.zero;
			var t = go.transform;
			var view = Host.Build.Add<MonthView>(go);
			view.calendarTool = tool;
			view.UICanvas = tool.UICanvas;
			view.UICanvasCamera = tool.UICanvasCamera;
			view.UICanvas3DCamera = camera3D;
			// The 3D camera's target sits 600 units in front of the canvas at (Screen.width / 2,
			// 100), tilted 20 degrees up around x.
			view.target3DCamTransform = Host.Build.Node("Target3DCamera", t).transform;
			view.target3DCamTransform.position = new Vector3(Screen.width / 2f, 100f, -600f);
			view.target3DCamTransform.eulerAngles = new Vector3(-20f, 0f, 0f);
			view.monthName = Host.Build.Picture("MonthName", t);

			float width = SquareWidth * 6 + ShabbosSquareWidth;
			// The picker is 450 wide and 6 · 50 = 300 tall, with its top edge at y 620 in the
			// screen's middle.
			var pickerRect = Ui("MonthPicker", t, Screen.width / 2f, 620, width, SquareHeight * 6);
			pickerRect.pivot = new Vector2(0.5f, 1f);
			var contentRect = Ui("MonthContent", pickerRect, 0, 0, width, 0);
			contentRect.pivot = new Vector2(0.5f, 1f);
			var content = Host.Build.Add<MonthScrollContent>(contentRect.gameObject);
			content.calendarTool = tool;
			// x = 450 / 2 = 225 from the content's centre, which is the grid's right edge.
			content.daysContainer = Ui("MonthDays", contentRect, width / 2f, 0, 0, 0);
			// The labels hang a row below the squares' top edges: a label then sits in the middle of
			// its month's rows, where the picker's centre is once it snaps there.
			content.labelsContainer = Ui("MonthLabels", contentRect, 0, -SquareHeight, 0, 0);
			content.dayColors1 = Colors(new Color(0.85f, 0.9f, 1f), new Color(0.7f, 0.8f, 1f));
			content.dayColors2 = Colors(new Color(1f, 0.9f, 0.85f), new Color(1f, 0.8f, 0.7f));
			content.staticColorsEnabled = Colors(Color.white, new Color(1f, 0.95f, 0.8f));
			content.staticColorsDisabled = Colors(Color.gray, new Color(0.5f, 0.45f, 0.4f));
			content.regularPrefab = SquareTemplate("DaySquare", SquareWidth, false);
			content.shabbosPrefab = SquareTemplate("ShabbosSquare", ShabbosSquareWidth, true);
			var label = Template("MonthLabel", 200, 40, new Vector2(0.5f, 0.5f));
			content.labelPrefab = Host.Build.Add<MonthLabel>(label, l => l.img = Host.Build.Add<Image>(label));
			// The three pools sit under the month view itself, each making copies of the template
			// the content also holds.
			content.regularDaySquarePool = Pool("DaySquarePool", t, content.regularPrefab.gameObject, 48, 6);
			content.shabbosDaySquarePool = Pool("ShabbosSquarePool", t, content.shabbosPrefab.gameObject, 9, 2);
			content.labelPool = Pool("MonthLabelPool", t, label, 13, 1);

			var picker = Host.Build.Add<MonthPickerController>(pickerRect.gameObject);
			Host.Build.Add<ScrollRect>(pickerRect.gameObject, r =>
			{
				r.content = contentRect;
				Host.Build.Persist(r.onValueChanged, (UnityAction<Vector2>)picker.OnScrollChanged);
			});
			picker.UICamera = tool.UICanvasCamera;
			picker.calendarTool = tool;
			picker.monthViewController = view;
			picker.scrollContent = content;
			picker.velocityThreshhold = 100f;
			// A snap hands the view an int and the chosen month.
			Host.Build.Persist(picker.onSnappedEvent, (UnityAction<int, Month>)view.OnMonthSquaresChosen);
			// The content and the view both hold the same picker.
			content.monthPicker = picker;
			view.monthPicker = picker;

			var button = Host.Build.Button("GregorianButton", t, view.ToggleOverlay, "Gregorian dates");
			// x = Screen.width / 2 − 225 + 45 is half a Shabbos square in from the grid's left
			// edge, and y = 620 − 25 is the middle of the top row. Sized as a Shabbos square, the
			// button covers the top row's leftmost cell.
			RectOf(button).anchoredPosition = new Vector2(Screen.width / 2f - width / 2f + ShabbosSquareWidth / 2f, 620 - SquareHeight / 2f);
			RectOf(button).sizeDelta = new Vector2(ShabbosSquareWidth, SquareHeight);
			// The button's rect is the only one handed to the picker in ignoreTouchRects.
			picker.ignoreTouchRects = new[] { RectOf(button) };
			view.overlay = Host.Build.UiNode("GregorianOverlay", t);
			Host.Build.Label("GregorianOverlayText", view.overlay.transform, "Gregorian dates");
			return view;
		}

		/// <summary>
		/// The cast throws InvalidCastException when the component's transform is not a
		/// RectTransform.
		/// </summary>
		static RectTransform RectOf(Component c) { return (RectTransform)c.transform; }

		static YearWheel Wheel<T>(string name, Transform parent, float radius, UnityAction<bool> rotateState, UnityAction tap = null) where T : YearWheel
		{
			// The picture's sprite is named after the wheel. The picture is a 2r square with a
			// circle collider of radius r around it.
			var go = Host.Build.Picture(name, parent, name).gameObject;
			((RectTransform)go.transform).sizeDelta = new Vector2(2 * radius, 2 * radius);
			Host.Build.Add<CircleCollider2D>(go, c => c.radius = radius);
			var wheel = Host.Build.Add<T>(go);
			// onRotateState passes a bool to rotateState; onTap is wired only when a tap action is
			// given.
			Host.Build.Persist(wheel.onRotateState, rotateState);
			if (tap != null) Host.Build.Persist(wheel.onTap, tap);
			return wheel;
		}

		/// <summary>
		/// A month wheel: a slice per month, month m at step·(m−1) degrees on from Nisan, each slice
		/// placed at its middle with its wedge as a polygon around it.
		/// </summary>
		static MonthWheel MonthWheelOf(string name, Transform parent, YearView view, bool leap)
		{
			// Wheel returns the YearWheel base type, so the MonthWheel it made is cast back here.
			var wheel = (MonthWheel)Wheel<MonthWheel>(name, parent, WheelSliceOuter, view.OuterRotate, view.monthWheelTapped);
			// A regular year's 12 slices of 30 degrees fill 360. A leap year's 13 slices of 27
			// degrees cover 351.
			float step = leap ? 27f : 30f;
			int months = leap ? 13 : 12;
			for (int m = 1; m <= months; m++)
			{
				var month = (Month)m;
				// For example, regular month 4 gets 90 + 30 · 3 = 180, which points left.
				float mid = NisanAngle + step * (m - 1);
				// Angles are measured counter-clockwise from +x, so 90 degrees points straight up.
				Vector2 At(float r, float degrees) { return new Vector2(Mathf.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad)) * r; }
				// The slice sits midway along its radius: (230 + 300) / 2 = 265.
				var centre = At((WheelSliceInner + WheelSliceOuter) / 2f, mid);
				var slice = Host.Build.Picture("Slice" + DateUtils.JewishMonthToString(month, leap).Replace(" ", ""), wheel.transform, "slice_" + month);
				slice.rectTransform.anchoredPosition = centre;
				// Five angles at quarter steps across the slice. For mid 90 and step 30 they are
				// 75, 82.5, 90, 97.5 and 105.
				var edge = Enumerable.Range(0, 5).Select(i => mid - step / 2f + step * i / 4f).ToList();
				// The ten points run along the outer arc, then back along the inner arc, tracing
				// the wedge in order. Each is offset by centre, because the collider sits on the
				// slice placed there.
				Host.Build.Add<PolygonCollider2D>(slice.gameObject, c => c.points = edge.Select(a => At(WheelSliceOuter, a) - centre)
					.Concat(Enumerable.Reverse(edge).Select(a => At(WheelSliceInner, a) - centre)).ToArray());
				Host.Build.Add<MonthSlice>(slice.gameObject, s => s.month = month);
			}
			return wheel;
		}

		/// <summary>
		/// The year view: the wheels around one centre, innermost first as the view tests them (the
		/// Israel weather, the holidays, the home weather, the months outermost), and the toggles.
		/// </summary>
		static YearView YearViewOf(Transform parent, CalendarTool tool)
		{
			var go = Ui("YearView", parent, 0, 0, Screen.width, Screen.height).gameObject;
			((RectTransform)go.transform).pivot = Vector2.zero;
			var view = Host.Build.Add<YearView>(go);
			view.calendarTool = tool;
			view.UICamera = tool.UICanvasCamera;
			// A zero-size node at WheelCentre; every wheel is its child, so they all turn about
			// one point.
			view.commonCenter = Ui("YearWheels", go.transform, WheelCentre.x, WheelCentre.y, 0, 0);
			var c = view.commonCenter;
			// The radii are months 300, home weather 220, holidays 160 and Israel weather 100. The
			// regular and leap versions of the month and holiday wheels are both built.
			view.monthsWheelRegular = MonthWheelOf("MonthsWheelRegular", c, view, false);
			view.monthsWheelLeap = MonthWheelOf("MonthsWheelLeap", c, view, true);
			view.weatherWheelAtHome = Wheel<YearWheel>("HomeWeatherWheel", c, 220f, view.InnerRotate);
			view.chagimWheelRegular = Wheel<YearWheel>("ChagimWheelRegular", c, 160f, view.InnerRotate);
			view.chagimWheelLeap = Wheel<YearWheel>("ChagimWheelLeap", c, 160f, view.InnerRotate);
			view.weatherWheelInIsrael = Wheel<YearWheel>("IsraelWeatherWheel", c, 100f, view.InnerRotate);
			// The three toggles start selected, and each calls view.resetVisibility when flipped.
			view.israelWeatherToggle = Host.Build.Toggle("IsraelWeatherToggle", go.transform, view.resetVisibility, "_on", "_off", true);
			view.homeWeatherToggle = Host.Build.Toggle("HomeWeatherToggle", go.transform, view.resetVisibility, "_on", "_off", true);
			view.chagimToggle = Host.Build.Toggle("ChagimToggle", go.transform, view.resetVisibility, "_on", "_off", true);
			return view;
		}
	}
}
