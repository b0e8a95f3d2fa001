// The prefab "Ji/SimTool/SimulationsPrefab" as the editor holds it: the SimulationsController with
// the scene camera, the Sun, the Earth and the Moon with their colliders, the window, the quiz UI,
// the space kid and the four simulations with their window pictures, clips, phase settings and
// questions. The camera looks along +z at the Sun; the Earth sits EarthOrbit units to its right.
using System.Collections.Generic;
using PRIVIVEX.Character;
using PRIVIVEX.SimTool.Simulation;
using PRIVIVEX.SimTool.Simulation.Day;
using PRIVIVEX.SimTool.Simulation.Month;
using PRIVIVEX.SimTool.Simulation.Quiz;
using PRIVIVEX.SimTool.Simulation.Week;
using PRIVIVEX.SimTool.Simulation.Year;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.UI;
using WindowSprite = PRIVIVEX.SimTool.Simulation.WindowController.WindowSprite;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the simulations prefab in code and keeps the sizes the scene is laid out by. Build
	/// returns the root after Template has made it a template.
	/// </summary>
	public static class Simulations
	{
		public const string Path = "Ji/SimTool/SimulationsPrefab";
		/// <summary>
		/// Sizes are in world units. EarthRadius sizes the Earth's sphere collider and lines.
		/// MoonOrbit is both the Moon's local height above the Earth and MonthOrbit's orbit
		/// distance. EarthOrbit is the x of the Earth group and of CueEarth. The camera stands
		/// CameraDistance back along -z.
		/// </summary>
		public const float EarthRadius = 10f, MoonOrbit = 30f, EarthOrbit = 45f, CameraDistance = 150f;
		/// <summary>
		/// Eight periods of three hours each: picture i spans hours 3i to 3i + 3, so night covers 0
		/// to 3 and evening covers 21 to 24.
		/// </summary>
		public static readonly string[] DayPeriods = { "night", "dawn", "sunrise", "morning", "noon", "afternoon", "sunset", "evening" };
		/// <summary>
		/// The order of the names gives the day numbers 1 to 7 used by the week pictures and
		/// questions.
		/// </summary>
		public static readonly string[] WeekDays = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Shabbat" };

		/// <summary>A root built inactive, so nothing in it wakes; made a template, then active again as the asset is.</summary>
		public static GameObject Template(GameObject root, System.Action<Transform> build)
		{
			root.SetActive(false);
			build(root.transform);
			EngineHost.MakeTemplate(root);
			root.SetActive(true);
			return root;
		}

		static AudioClip Say(string name) { return Art.Clip(name, 1f); }

		/// <summary>
		/// Adds one Animator on go with one state per name, in the given order. The camera rig gets
		/// Day, Week, Month and Year; the Moon camera gets Default and Big.
		/// </summary>
		static Animator States(GameObject go, params string[] names)
		{
			var animator = Host.Build.Add<Animator>(go);
			foreach (var n in names) animator.HostAddState(n, 1f);
			return animator;
		}

		/// <summary>
		/// A window picture named by one key. Picture("noon", 12, 15, true) uses the sprites noon
		/// and label_noon and the clip say_noon, shows over counter values 12 to 15, and has
		/// transitionPerc 0.75. Without labelAudio the clip is null.
		/// </summary>
		static WindowSprite Picture(string name, float min, float max, bool labelAudio = false)
		{
			return new WindowSprite
			{
				environment = Art.Sprite(name), label = Art.Sprite("label_" + name),
				labelAudio = labelAudio ? Art.Clip("say_" + name, 0.2f) : null,
				minVal = min, maxVal = max, transitionPerc = 0.75f
			};
		}

		/// <summary>
		/// Calls picture once per index from 0 to count - 1, so each slot's range can be worked out
		/// from its index alone.
		/// </summary>
		static WindowSprite[] Pictures(int count, System.Func<int, WindowSprite> picture)
		{
			var list = new WindowSprite[count];
			for (int i = 0; i < count; i++) list[i] = picture(i);
			return list;
		}

		/// <summary>A simulation on its own object, named after its class, with its window pictures.</summary>
		static T Simulation<T>(Transform root, SimulationsController c, WindowSprite[] pictures) where T : BaseSimulation
		{
			// Each simulation gets its own child node named after its class, such as
			// DaySimulation, and is wired to the shared controller and its pictures in the
			// configure callback.
			return Host.Build.Add<T>(Host.Build.Node(typeof(T).Name, root), s => { s.simulationsController = c; s.windowSpriteList = pictures; });
		}

		/// <summary>
		/// One answer range, min to max inclusive, with the feedback clip that goes with it.
		/// </summary>
		static PhaseAnswer Answer(int min, int max, string feedback) { return new PhaseAnswer { min = min, max = max, feedback = Say(feedback) }; }

		/// <summary>A question whose right answers are min to max; the rest of 1 to last is wrong.</summary>
		static PhaseQuestion Question(string name, int min, int max, int last)
		{
			var wrong = new List<PhaseAnswer>();
			// For example, Question("noon", 12, 13, 24) gives a right range of 12 to 13
			// (noon_right) and wrong ranges of 1 to 11 (noon_too_early) and 14 to 24
			// (noon_too_late). When min is 1, no early range is made.
			if (min > 1) wrong.Add(Answer(1, min - 1, name + "_too_early"));
			// When max equals last, no late range is made, so a right range covering 1 to last
			// leaves the question with no wrong answers at all.
			if (max < last) wrong.Add(Answer(max + 1, last, name + "_too_late"));
			return new PhaseQuestion { introAudio = Say(name + "_question"), correct = new[] { Answer(min, max, name + "_right") }, wrong = wrong.ToArray() };
		}

		public static GameObject Build()
		{
			// Build order matters where later parts refer to earlier ones. The scene camera comes
			// before the touch cameras of the year orbit, DayAxis and MonthOrbit, the sounds come
			// before the parts that play them, and the cues come before the year simulation.
			return Template(Host.Build.Node("SimulationsPrefab"), root =>
			{
				var go = root.gameObject;
				var c = Host.Build.Add<SimulationsController>(go);
				c.debugSettings.startPhase = -1;
				c.debugSettings.startQuestionIndex = -1;
				Host.Build.Add<AudioSource>(go, a => a.playOnAwake = false);
				c.effectsController = Host.Build.Add<AudioEffectsController>(go, e => e.changeMission = Art.Clip("mission_change", 0.5f));

				// Cameras and sounds.
				var rig = Host.Build.Node("CameraRig", root);
				c.cameraAnimator = States(rig, "Day", "Week", "Month", "Year");
				var cameraObject = Host.Build.Node("SceneCamera", rig.transform);
				// The MainCamera tag lets Camera.main return this camera once the prefab is in a
				// scene.
				cameraObject.tag = "MainCamera";
				// Places the camera at (0, 0, -150), under the rig whose animator has one state
				// per simulation.
				cameraObject.transform.position = new Vector3(0, 0, -CameraDistance);
				c.sceneCamera = Host.Build.Add<Camera>(cameraObject);
				var moonCamera = Host.Build.Node("MoonCamera", root);
				c.moonCameraAnimator = States(moonCamera, "Default", "Big");
				var soundsObject = Host.Build.Node("UniverseSounds", root);
				// The spin and orbit clips play through their own sequencer and AudioSource on
				// UniverseSounds, separate from the kid's voice sequencer.
				var sounds = c.universeSoundController = Host.Build.Add<UniverseSoundController>(soundsObject, u =>
				{
					u.sequencer = Host.Build.Add<AudioSequencer>(soundsObject, s => s.audioSource = Host.Build.Add<AudioSource>(soundsObject, a => a.playOnAwake = false));
					u.EARTH_SPIN = Art.Clip("earth_spin", 2f);
					u.MOON_ORBIT = Art.Clip("moon_orbit", 2f);
					u.EARTH_ORBIT = Art.Clip("earth_orbit", 2f);
				});

				// The Sun, the Earth's orbit round it (one clockwise turn of the pivot) and the cues it carries.
				c.sunLight = new TransformInfo { transform = Host.Build.Node("SunLight", root).transform };
				var pivot = Host.Build.Node("EarthPivotSun", root);
				c.earthPivotSun = new TransformInfo { transform = pivot.transform };
				c.earthOrbitAnimator = Host.Build.Add<Animator>(pivot);
				c.earthOrbitAnimator.HostAddState("EarthPivotSunAnimation", 1f).HostTurn(pivot.transform, Vector3.zero, new Vector3(0, 0, -360));
				var cueEarth = Host.Build.Node("CueEarth", pivot.transform);
				// CueEarth is a child of the pivot and starts at (45, 0, 0), the Earth group's
				// position, so the pivot's turn carries it round on the Earth's orbit. CueLight
				// stays at the pivot's own position.
				cueEarth.transform.position = new Vector3(EarthOrbit, 0, 0);
				var cueLight = Host.Build.Node("CueLight", pivot.transform);
				c.EllipticalOrbitMarker = Host.Build.Node("EllipticalOrbitMarker", root);
				var yearOrbitObject = Host.Build.Node("YearOrbit", root);
				yearOrbitObject.transform.rotation = Quaternion.Euler(-90, 0, 0);
				// The collider is rotated -90 degrees about x, so its thin local y becomes world
				// z. It is a 120 by 120 square, 2 * (45 + 15), in the x-y plane of the Earth's
				// orbit, reaching 15 units past the orbit.
				Host.Build.Add<BoxCollider>(yearOrbitObject, b => b.size = new Vector3(2 * (EarthOrbit + 15), 0.01f, 2 * (EarthOrbit + 15)));
				c.yearOrbit = Host.Build.Add<YearOrbit>(yearOrbitObject, y => { y.touchCamera = c.sceneCamera; y.soundController = sounds; });

				// The Earth and the Moon.
				var group = Host.Build.Node("EarthMoonGroup", root);
				// The Earth group sits at the same (45, 0, 0) as CueEarth but under root rather
				// than the pivot, so the pivot's turn does not move it.
				group.transform.position = new Vector3(EarthOrbit, 0, 0);
				c.earthMoonGroup = new TransformInfo { transform = group.transform };
				// Everything that must lean with the Earth's axis is a child of the tilt group:
				// the Earth, its axis marker, the axis arrows and the flag.
				var tilt = Host.Build.Node("EarthTiltGroup", group.transform);
				c.earthTiltGroup = new TransformInfo { transform = tilt.transform };
				var earth = Host.Build.Node("Earth", tilt.transform);
				c.dayAxis = Host.Build.Add<DayAxis>(earth, d =>
				{
					// The sphere collider shares EarthRadius, 10, with EarthLines, so touches land
					// on the drawn globe.
					d.targetCollider = Host.Build.Add<SphereCollider>(earth, s => s.radius = EarthRadius);
					d.scrollSpeed = 360f;
					d.touchCamera = c.sceneCamera;
					d.soundController = sounds;
				});
				Host.Build.Add<EarthLines>(earth, l => l.radius = EarthRadius);
				c.EarthAxisMarker = Host.Build.Node("EarthAxisMarker", tilt.transform);
				c.axisDeco = Host.Build.Picture("AxisArrows", tilt.transform, "axis_arrows").gameObject;
				c.IsraelFlag = Host.Build.Picture("IsraelFlag", tilt.transform, "israel_flag").gameObject;
				var moonOrbitObject = Host.Build.Node("MoonOrbit", group.transform);
				// This box is not rotated, so it lies in the group's x-y plane. It is 76 by 76, 2
				// * (30 + 8), which puts its edge 8 units beyond the Moon's orbit, and MonthOrbit
				// takes it as its orbit collider.
				var moonOrbitCollider = Host.Build.Add<BoxCollider>(moonOrbitObject, b => b.size = new Vector3(2 * (MoonOrbit + 8), 2 * (MoonOrbit + 8), 0.01f));
				c.MoonOrbitMarker = Host.Build.Node("MoonOrbitMarker", group.transform);
				c.MoonObject = Host.Build.Node("Moon", group.transform);
				// The Moon starts at local (0, 30, 0), on its orbit radius straight above the
				// Earth, which matches the orbitDistance given to MonthOrbit.
				c.MoonObject.transform.localPosition = new Vector3(0, MoonOrbit, 0);
				c.monthOrbit = Host.Build.Add<MonthOrbit>(c.MoonObject, m =>
				{
					m.orbitCollider = moonOrbitCollider;
					m.touchCamera = c.sceneCamera;
					m.orbitDistance = MoonOrbit;
					m.moonCamera = moonCamera.transform;
					m.soundController = sounds;
				});

				// The labels over the scene and the window with its counter.
				var canvas = Host.Build.UiNode("SimulationsCanvas", root).transform;
				c.monthOrbitLabel = Host.Build.Picture("MonthOrbitLabel", canvas, "month_orbit_label").gameObject;
				c.monthLunarLabel = Host.Build.Picture("MonthLunarLabel", canvas, "month_lunar_label").gameObject;
				c.yearOrbitLabel = Host.Build.Picture("YearOrbitLabel", canvas, "year_orbit_label").gameObject;
				c.yearIsraelFlag = Host.Build.Picture("YearIsraelFlag", canvas, "israel_flag").gameObject;
				var windowObject = Host.Build.UiNode("Window", canvas);
				// The window is the only entry of stuffToHideIfQuest.
				c.stuffToHideIfQuest = new[] { windowObject };
				// The window gets previous and next picture slots, a label picture, and a counter
				// panel holding a label text and a counter text.
				c.window = Host.Build.Add<WindowController>(windowObject, w =>
				{
					w.prevImage = Host.Build.Picture("WindowPrev", windowObject.transform);
					w.nextImage = Host.Build.Picture("WindowNext", windowObject.transform);
					w.imageLabel = Host.Build.Picture("WindowLabel", windowObject.transform);
					w.counterPanelContainer = Host.Build.UiNode("CounterPanel", windowObject.transform);
					w.counterLabel = Host.Build.Label("CounterLabel", w.counterPanelContainer.transform);
					w.counter = Host.Build.Label("Counter", w.counterPanelContainer.transform);
				});
				c.quizUI = Quiz(canvas, c);

				// The space kid, whose voice the sequencer plays.
				var kid = c.spaceKid = Kid.Create(root, CharacterType.SPACEKID);
				kid.containerAnimator.HostAddState("FaceForward", 1f);
				kid.containerAnimator.HostAddState("FaceCam", 1f);
				kid.modelAnimator.HostAddState("Idle", 1f);
				kid.modelAnimator.HostAddState("Talk", 1f);
				// Sad carries a Kid.Events behaviour tagged SPACEKID whose end event is named
				// sadFinished.
				kid.modelAnimator.HostAddState("Sad", 1f, "Idle").behaviours.Add(Kid.Events(CharacterType.SPACEKID, onEnd: "sadFinished"));
				c.audioSequencer = Host.Build.Add<AudioSequencer>(kid.gameObject, s => s.audioSource = kid.audioSource);

				// The simulations.
				var day = c.daySimulation = Simulation<DaySimulation>(root, c, Pictures(DayPeriods.Length, i => Picture(DayPeriods[i], 3 * i, 3 * i + 3, true)));
				day.initSettings.windowCounterLabel = "Hour";
				var dp = day.phaseSettings;
				dp.phase1 = new DayPhase1.PhaseSettings { introAudioClips = new[] { Say("day_learn_intro") }, wrongAudio = Say("day_wrong_way"), endThreshhold = 180f, moveThreshhold = 0.001f };
				dp.phase2 = new DayPhase2.PhaseSettings
				{
					startSpinTime = 1f, hideSpinTime = 1f, flagTweenTime = 0.5f, startFlagScale = 0.1f, endFlagScale = 1f,
					introAudioClips = new[] { Say("day_israel"), Say("day_counter") },
				};
				dp.phase3 = new DayPhase3.PhaseSettings
				{
					targetMin = 6, targetMax = 8, hideSpinTime = 0.5f, moveDetectionThreshhold = 0.5f,
					introAudioClip = Say("day_find_sunrise"), successAudio = Say("day_sunrise_found"),
				};
				dp.phase4 = new DayPhase4.PhaseSettings { introAudioClip = Say("day_watch_a_day"), finishedClip = Say("day_finished"), tweenTime = 2f };
				// Day questions run over hours 1 to 24. Sunrise is right at 5 to 7 and wrong at 1
				// to 4 and at 8 to 24.
				dp.questionsPhase.questions = new[]
				{
					Question("sunrise", 5, 7, 24), Question("morning", 8, 11, 24), Question("noon", 12, 13, 24),
					Question("afternoon", 14, 17, 24), Question("sunset", 18, 19, 24),
					new PhaseQuestion { introAudio = Say("midnight_question"), correct = new[] { Answer(0, 24, "midnight_right"), Answer(1, 0, "midnight_right") }, wrong = new[] { Answer(2, 23, "midnight_wrong") } },
				};

				// Week picture i spans i + 0.5 to i + 1.5, so Sunday covers 0.5 to 1.5 and Shabbat
				// covers 6.5 to 7.5, which centres each day on its number from 1 to 7.
				var week = c.weekSimulation = Simulation<WeekSimulation>(root, c, Pictures(WeekDays.Length, i => Picture(WeekDays[i], i + 0.5f, i + 1.5f)));
				week.initSettings.windowCounterLabel = "Day of the week";
				// For example, Question("Friday", 6, 6, 7) gives Friday_too_early for 1 to 5 and
				// Friday_too_late for 7.
				week.phaseSettings.questionsPhase.questions = new[]
				{
					Question("Sunday", 1, 1, 7), Question("Monday", 2, 2, 7), Question("Tuesday", 3, 3, 7), Question("Wednesday", 4, 4, 7), Question("Friday", 6, 6, 7),
					new PhaseQuestion { introAudio = Say("Shabbat_question"), correct = new[] { Answer(0, 7, "Shabbat_right") }, wrong = new[] { Answer(1, 6, "Shabbat_too_early") } },
				};

				// There are thirty Moon pictures, moon_day_1 to moon_day_30. Picture i covers i +
				// 0.5 to i + 1.5, so day 15 spans 14.5 to 15.5.
				var month = c.monthSimulation = Simulation<MonthSimulation>(root, c, Pictures(30, i => Picture("moon_day_" + (i + 1), i + 0.5f, i + 1.5f)));
				month.initSettings.windowCounterLabel = "Day of the month";
				var mp = month.phaseSettings;
				mp.phase1 = new MonthPhase1.PhaseSettings
				{
					preIntroAudioClips = new[] { Art.Clip("month_moon_big", 4f), Art.Clip("month_moon_orbit", 4f) },
					introAudioClip = Say("month_intro"), pushAudioClip = Say("month_push"),
				};
				mp.phase2 = new MonthPhase2.PhaseSettings { introAudioClip = Say("month_go_round"), completedAudioClip = Say("month_lunar_month") };
				mp.phase3 = new MonthPhase3.PhaseSettings { introAudioClip = Say("month_go_back"), completedAudioClip = Say("month_finished") };
				mp.questionsPhase.questionTodayMonthIndex = 0;
				// The new moon question is built by hand because its right days sit at both ends,
				// 1 and 29 to 30, with 2 to 28 wrong. Question can make only one right range.
				mp.questionsPhase.questions = new[]
				{
					Question("today", 15, 15, 30), Question("full_moon", 14, 16, 30), Question("first_quarter", 7, 8, 30),
					Question("last_quarter", 21, 23, 30), Question("crescent", 3, 5, 30),
					new PhaseQuestion { introAudio = Say("new_moon_question"), correct = new[] { Answer(1, 1, "new_moon_right"), Answer(29, 30, "new_moon_right") }, wrong = new[] { Answer(2, 28, "new_moon_wrong") } },
				};

				// There are thirteen month pictures, month_1 to month_13, each covering one
				// counter unit and having label audio; month_1 covers 0 to 1.
				var year = c.yearSimulation = Simulation<YearSimulation>(root, c, Pictures(13, i => Picture("month_" + (i + 1), i, i + 1, true)));
				year.initSettings.windowCounterLabel = "Month";
				// The cues built under the pivot go to the year simulation.
				year.cueEarth = cueEarth.transform;
				year.cueLight = cueLight.transform;
				var yp = year.phaseSettings;
				yp.phase1 = new YearPhase1.PhaseSettings { introAudioClip = Say("year_intro"), secondClip = Say("year_orbit"), lastClip = Say("year_seasons") };
				yp.phase2 = new YearPhase2.PhaseSettings { introAudioClip = Say("year_months"), lastClip = Say("year_finished") };
				// Year questions count months 1 to 13. Tishrei (1) is wrong at 2 to 13, and Shevat
				// (5) is too early at 1 to 4 and too late at 6 to 13.
				yp.questionsPhase.questions = new[]
				{
					Question("Tishrei", 1, 1, 13), Question("Cheshvan", 2, 2, 13), Question("Kislev", 3, 3, 13), Question("Tevet", 4, 4, 13), Question("Shevat", 5, 5, 13),
				};
			});
		}

		/// <summary>The quiz UI: the regular and runner containers, each with stars and bottom buttons, and the star pool.</summary>
		static QuizUI Quiz(Transform canvas, SimulationsController controller)
		{
			var q = Host.Build.Add<QuizUI>(Host.Build.UiNode("Quiz", canvas));
			var t = q.transform;
			q.simulationsController = controller;
			q.AskQuestionString = "Ask";
			q.NextQuestionString = "Next question";
			q.FinishedQuestString = "Finished!";
			q.singleCorrectSound = Art.Clip("quiz_correct", 0.5f);
			q.allCorrectSound = Art.Clip("quiz_all_correct", 0.5f);
			q.wrongSound = Art.Clip("quiz_wrong", 0.5f);
			q.dayRunnerIntroSound = Say("runner_day_intro");
			q.weekRunnerIntroSound = Say("runner_week_intro");
			q.monthRunnerIntroSound = Say("runner_month_intro");
			q.yearRunnerIntroSound = Say("runner_year_intro");
			// The cast picks the UnityAction<bool[]> delegate type for the method group, so the
			// controller's FinishedQuiz receives the bool array that the event raises.
			q.OnQuizFinished.HostAddPersistentListener((UnityEngine.Events.UnityAction<bool[]>)controller.FinishedQuiz);

			// Both containers get their button pair from this local function. Ask and Check are
			// QuizCalls extension methods, so each delegate targets q itself.
			BottomButtons Buttons(string name, Transform parent)
			{
				var b = Host.Build.Add<BottomButtons>(Host.Build.UiNode(name, parent));
				var ask = Host.Build.Button("AskButton", b.transform, q.Ask, "Ask");
				b.askQuestionButton = ask.gameObject;
				// Passing includeInactive as true finds the button's Text even while it is
				// inactive.
				b.askQuestionText = ask.GetComponentInChildren<Text>(true);
				b.checkAnswerButton = Host.Build.Button("CheckButton", b.transform, q.Check, "Check").gameObject;
				return b;
			}
			// The regular and runner quizzes each have their own container, star row and buttons.
			// Only the runner container adds the powerup icon and the button back to the runner.
			q.regularObjectContainer = Host.Build.UiNode("RegularQuiz", t);
			q.starsContainerRegular = Host.Build.UiNode("RegularStars", q.regularObjectContainer.transform).transform;
			q.bottomButtonsRegular = Buttons("RegularButtons", q.regularObjectContainer.transform);
			q.runnerObjectContainer = Host.Build.UiNode("RunnerQuiz", t);
			q.starsContainerRunner = Host.Build.UiNode("RunnerStars", q.runnerObjectContainer.transform).transform;
			q.bottomButtonsRunner = Buttons("RunnerButtons", q.runnerObjectContainer.transform);
			q.powerupImage = Host.Build.Picture("PowerupIcon", q.runnerObjectContainer.transform);
			PowerupIconSpritesInfo(q.powerupIconSprites);
			q.quitToRunnerButton = Host.Build.Button("QuitToRunnerButton", q.runnerObjectContainer.transform, q.QuitToRunner, "Back to the runner").gameObject;

			// The star is built as its own template root, not under the quiz, and becomes the
			// pool's only prefab. It starts on the star_empty sprite and holds its correct, wrong
			// and empty sprites plus a highlight child.
			var star = Template(Host.Build.UiNode("Star"), s =>
			{
				Host.Build.Add<Image>(s.gameObject, i => i.sprite = Art.Sprite("star_empty"));
				Host.Build.Add<Star>(s.gameObject, x =>
				{
					x.correct = Art.Sprite("star_correct");
					x.wrong = Art.Sprite("star_wrong");
					x.empty = Art.Sprite("star_empty");
					x.hilight = Host.Build.Picture("StarHilight", s, "star_hilight").gameObject;
				});
			});
			q.starsPool = Host.Build.Add<ObjectPool>(Host.Build.Node("StarsPool", t), p => { p.prefabs = new[] { star }; p.initialSize = 5; p.expandEachTime = 1; });
			return q;
		}

		/// <summary>
		/// Each of the four powerups gets a locked and an unlocked sprite named from one key, such
		/// as flashlight_locked and flashlight_unlocked, together with its POWERUP value.
		/// </summary>
		static void PowerupIconSpritesInfo(QuizUI.PowerupIconSprites icons)
		{
			QuizUI.PowerupIconSprites.Info Info(string name, PRIVIVEX.POWERUP type)
			{
				return new QuizUI.PowerupIconSprites.Info { locked = Art.Sprite(name + "_locked"), unlocked = Art.Sprite(name + "_unlocked"), powerupType = type };
			}
			icons.flashlight = Info("flashlight", PRIVIVEX.POWERUP.FLASHLIGHT);
			icons.shoes = Info("shoes", PRIVIVEX.POWERUP.SHOES);
			icons.jetpack = Info("jetpack", PRIVIVEX.POWERUP.JETPACK);
			icons.shield = Info("shield", PRIVIVEX.POWERUP.SHIELD);
		}
	}

	/// <summary>
	/// The quiz buttons' inspector calls, ChangeState with its string, bound to the QuizUI (not to a
	/// closure) so that a copy of the prefab calls its own copy, as Unity's persistent calls do.
	/// </summary>
	static class QuizCalls
	{
		/// <summary>
		/// Bound to the Ask button of both the regular and the runner container.
		/// </summary>
		public static void Ask(this QuizUI q) { q.ChangeState("asking"); }
		/// <summary>
		/// Bound to the Check button of both containers.
		/// </summary>
		public static void Check(this QuizUI q) { q.ChangeState("checking"); }
	}
}
