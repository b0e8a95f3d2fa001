// The four mission prefabs the runner loads from Resources ("Ji/Runner/RUNNER-DAY", -WEEK, -MONTH,
// -YEAR) as the editor holds them: the mission controller and its camera, the piece pools and
// their prefabs, the intro with its narration, the sky animator with its question and message
// events, the JSON config of items and questions, and each mission's ending (the day's rocket,
// the week's doors, friend and Shabbos screen, the month's flight, the year's seasons).
using System;
using System.Collections.Generic;
using System.Linq;
using PRIVIVEX.Character;
using PRIVIVEX.Runner;
using PRIVIVEX.Runner.Intro;
using PRIVIVEX.Runner.Mission;
using PRIVIVEX.Runner.Mission.Week;
using PRIVIVEX.Runner.Mission.Year;
using PRIVIVEX.Runner.Rocket;
using PRIVIVEX.Runner.World;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PrefabInfo = PRIVIVEX.Utils.MultiWeightedObjectPool.PrefabInfo;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the four mission prefabs and registers them; every builder goes through
	/// Mission&lt;T&gt;, which makes the parts all missions share and then hands the controller,
	/// the root transform and the sky's RUN state to the mission's own callback, so that callback
	/// can add to what is already there.
	/// </summary>
	public static class Missions
	{
		/// <summary>Seconds of the sky's run at full speed (base speed 10 × sky multiplier 0.1).</summary>
		public const float RunLength = 90f, SkySpeedMultiplier = 0.1f;
		/// <summary>
		/// Normalized times on the sky's RUN state, used only by the year: with RunLength 90,
		/// "waterActive" comes 0.3 × 90 = 27 s in and "snowActive" 0.6 × 90 = 54 s in.
		/// </summary>
		public const float WaterActive = 0.3f, SnowActive = 0.6f;
		/// <summary>
		/// ShabbosStart is another normalized RUN time (0.75 × 90 = 67.5 s) for the week's
		/// "shabbosStart" message; DoorsOpenTime is the length of the doors' OPEN state that moves
		/// the friend; FriendFadePosition is passed unchanged to the week controller.
		/// </summary>
		public const float ShabbosStart = 0.75f, FriendFadePosition = 4f, DoorsOpenTime = 2f;
		public static readonly Vector3 CameraPosition = new Vector3(0, 2, -5);

		/// <summary>Each mission's items and questions: (id, right items, items left out).</summary>
		public static readonly Dictionary<string, (string[] items, (string id, string[] correct, string[] excluded)[] questions)> Content =
			new Dictionary<string, (string[], (string, string[], string[])[])>
			{
				// Keys must match the mission names passed to Mission<T> and Config, since both
				// index this dictionary directly and an unknown key throws KeyNotFoundException.
				// Every id a question names as correct or excluded is one of that mission's own
				// items, as in DAY, where candle is left out of day_begins.
				["DAY"] = (new[] { "sun", "moon", "stars", "rooster", "candle" }, new[]
				{
					("day_begins", new[] { "sun", "rooster" }, new[] { "candle" }),
					("night_begins", new[] { "stars", "moon" }, new string[0]),
				}),
				["WEEK"] = (new[] { "challah", "shabbos_candles", "wine", "shofar", "menorah" }, new[]
				{
					("shabbos_table", new[] { "challah", "shabbos_candles", "wine" }, new string[0]),
					("not_shabbos", new[] { "shofar", "menorah" }, new[] { "wine" }),
				}),
				["MONTH"] = (new[] { "new_moon", "half_moon", "full_moon", "sun" }, new[]
				{
					("rosh_chodesh", new[] { "new_moon" }, new string[0]),
					("mid_month", new[] { "full_moon" }, new[] { "sun" }),
				}),
				["YEAR"] = (new[] { "etrog", "shofar", "matzah", "menorah" }, new[]
				{
					("autumn_festivals", new[] { "etrog", "shofar" }, new string[0]),
					("spring_festival", new[] { "matzah" }, new[] { "etrog" }),
				}),
			};
		/// <summary>Where the sky asks each question (normalized time of its run).</summary>
		public static readonly float[] QuestionTimes = { 0.2f, 0.5f };

		/// <summary>
		/// Each builder returns its controller, whose root GameObject is registered under the path
		/// the runner loads; all four prefabs are built in full on every call.
		/// </summary>
		public static void Register()
		{
			EngineHost.RegisterResource("Ji/Runner/RUNNER-DAY", Day().gameObject);
			EngineHost.RegisterResource("Ji/Runner/RUNNER-WEEK", Week().gameObject);
			EngineHost.RegisterResource("Ji/Runner/RUNNER-MONTH", Month().gameObject);
			EngineHost.RegisterResource("Ji/Runner/RUNNER-YEAR", Year().gameObject);
		}

		/// <summary>A prefab root: a template from the start, so nothing in it runs.</summary>
		static GameObject Prefab(string name)
		{
			return EngineHost.MakeTemplate(Build.Node(name));
		}

		/// <summary>A piece prefab with a renderer of the given local box.</summary>
		static GameObject Piece<T>(string name, Bounds bounds, Action<T> set = null) where T : BasePiece
		{
			var go = Prefab(name);
			// No mesh is set: the given box goes straight into the renderer's local bounds, and
			// the material is looked up by the prefab's own name, so the "lamp" piece gets
			// Art.Material("lamp").
			var r = Build.Add<MeshRenderer>(go, m => { m.localBounds = bounds; m.sharedMaterial = Art.Material(name); });
			Build.Add<T>(go, p =>
			{
				// Only question and decoration pieces are given the renderer just made; the
				// caller's set runs after these links, and a null set is skipped.
				if (p is QuestionPiece q) q.meshRenderer = r;
				if (p is DecorationPiece d) d.meshRenderer = r;
				set?.Invoke(p);
			});
			return go;
		}

		/// <summary>
		/// A 3.5 × 0.1 × 3.15 slab whose top sits at y 0 (centre -0.05, half height 0.05) and which
		/// runs from z 0 to 3.15 (centre 1.575, half length 1.575).
		/// </summary>
		static GameObject Track(string name) { return Piece<TrackPiece>(name, new Bounds(new Vector3(0, -0.05f, 1.575f), new Vector3(3.5f, 0.1f, 3.15f))); }

		/// <summary>
		/// All obstacles share one 3 × 2.5 × 0.5 box standing on y 0 (centre 1.25); what each
		/// blocks is its list of (horizontal, vertical) lanes, copied in order into Block entries,
		/// so wallLeft blocks LEFT at BOTTOM, MIDDLE and TOP.
		/// </summary>
		static GameObject Obstacle(string name, ObstaclePiece.SPECIALTYPE type, params (HLANE h, VLANE v)[] blocks)
		{
			return Piece<ObstaclePiece>(name, new Bounds(new Vector3(0, 1.25f, 0), new Vector3(3f, 2.5f, 0.5f)), o =>
			{
				o.specialType = type;
				o.blocks = blocks.Select(b => new Block { horizontal = b.h, vertical = b.v }).ToArray();
			});
		}

		static PrefabInfo Info(GameObject obj, string id, int weight, int initial, int expand, bool disabled = false)
		{
			return new PrefabInfo { obj = obj, id = id, weight = weight, initialSize = initial, expandEachTime = expand, disabled = disabled };
		}

		static MultiWeightedObjectPool Pool(string name, Transform parent, params PrefabInfo[] prefabs)
		{
			return Build.Add<MultiWeightedObjectPool>(Build.Node(name, parent), p => p.prefabs = prefabs);
		}

		/// <summary>The JSON config in the shape QuestionsController.ProcessJson reads.</summary>
		public static string Config(string mission)
		{
			// Ids are written between quotes exactly as they stand, so the ids in Content are kept
			// to plain names that need no JSON escaping.
			var c = Content[mission];
			// An empty list, as for day's night_begins, gives [].
			string List(IEnumerable<string> ids) => "[" + string.Join(",", ids.Select(i => "\"" + i + "\"")) + "]";
			// Every item's names come from its id: "sun" gives texture_name "tex_sun",
			// correct_audio "aud_sun_correct" and wrong_audio "aud_sun_wrong", the same names
			// Mission<T> gives the textures and clips it builds, so the two must change together.
			var items = c.items.Select(i => "{\"id\":\"" + i + "\",\"texture_name\":\"tex_" + i + "\",\"correct_audio\":\"aud_" + i + "_correct\",\"wrong_audio\":\"aud_" + i + "_wrong\"}");
			// A question's audio and header texture follow the same pattern, so "day_begins" gives
			// "aud_day_begins" and "header_day_begins".
			var questions = c.questions.Select(q => "{\"id\":\"" + q.id + "\",\"audio\":\"aud_" + q.id + "\",\"header_tex_id\":\"header_" + q.id + "\",\"correct_ids\":" + List(q.correct) + ",\"excluded_ids\":" + List(q.excluded) + "}");
			return "{\"Items\":[" + string.Join(",", items) + "],\"Questions\":[" + string.Join(",", questions) + "]}";
		}

		/// <summary>What every mission holds; the mission's own parts are set by its builder.</summary>
		static T Mission<T>(string mission, int timerAmount, Action<T, Transform, AnimatorState> own) where T : MissionController
		{
			var root = Prefab("RUNNER-" + mission);
			var t = root.transform;
			var mc = Build.Add<T>(root);
			var content = Content[mission];
			// Item textures come first, then one header texture per question: DAY has 5 items and
			// 2 questions, so 7 textures.
			mc.collectibleAssets.allTextures = content.items.Select(i => Runner.Texture("tex_" + i))
				.Concat(content.questions.Select(q => Runner.Texture("header_" + q.id))).ToArray();
			// Two clips per item (right and wrong), then one per question: DAY gets 5 × 2 + 2 = 12
			// clips.
			mc.collectibleAssets.allAudioClips = content.items.SelectMany(i => new[] { Art.Clip("aud_" + i + "_correct", 1f), Art.Clip("aud_" + i + "_wrong", 1f) })
				.Concat(content.questions.Select(q => Art.Clip("aud_" + q.id, 2f))).ToArray();
			mc.jsonConfigText = new TextAsset(Config(mission));
			// timerAmount comes from each builder (24, 7, 30 or 12); the timer is set to run in
			// reverse in all four missions.
			mc.timerDisplayAmount = timerAmount;
			mc.timerReverse = true;
			mc.skySpeedMultiplier = SkySpeedMultiplier;

			var cameraObject = Build.Node("MissionCamera", t);
			// The MainCamera tag makes this a camera that Unity's Camera.main can return.
			cameraObject.tag = "MainCamera";
			cameraObject.transform.position = CameraPosition;
			mc.camera = Build.Add<Camera>(cameraObject);
			var cam = Build.Add<Animator>(cameraObject);
			cam.HostAddState("Start", 1f);
			cam.HostAddState("WaveIntro", 4f);
			cam.HostAddState("WaveFinished", 2f, "RunningStatic");
			cam.HostAddState("RunningStatic", 1f);
			cam.HostAddState("END", 3f);

			// One header prefab is shared by two pools: the decorations pool starts with 1 of it,
			// the question headers pool with 2.
			var header = Piece<DecorationPiece>("header", new Bounds(new Vector3(0, 3f, 0), new Vector3(3f, 1f, 0.1f)));
			// Every mission gets these four: a low barrier over all three bottom lanes, a high
			// barrier over all three middle lanes, and a full-height wall on either side, weighted
			// 3, 3, 2 and 2.
			var obstacles = new List<PrefabInfo>
			{
				Info(Obstacle("lowBarrier", ObstaclePiece.SPECIALTYPE.NONE, (HLANE.LEFT, VLANE.BOTTOM), (HLANE.MIDDLE, VLANE.BOTTOM), (HLANE.RIGHT, VLANE.BOTTOM)), "lowBarrier", 3, 3, 2),
				Info(Obstacle("highBarrier", ObstaclePiece.SPECIALTYPE.NONE, (HLANE.LEFT, VLANE.MIDDLE), (HLANE.MIDDLE, VLANE.MIDDLE), (HLANE.RIGHT, VLANE.MIDDLE)), "highBarrier", 3, 3, 2),
				Info(Obstacle("wallLeft", ObstaclePiece.SPECIALTYPE.NONE, (HLANE.LEFT, VLANE.BOTTOM), (HLANE.LEFT, VLANE.MIDDLE), (HLANE.LEFT, VLANE.TOP)), "wallLeft", 2, 2, 2),
				Info(Obstacle("wallRight", ObstaclePiece.SPECIALTYPE.NONE, (HLANE.RIGHT, VLANE.BOTTOM), (HLANE.RIGHT, VLANE.MIDDLE), (HLANE.RIGHT, VLANE.TOP)), "wallRight", 2, 2, 2),
			};
			// Only the year adds six single-lane pieces, a WATER puddle and a SNOW patch for each
			// of left, middle and right, each weighted 2, which makes ten obstacle entries against
			// four elsewhere.
			if (mission == "YEAR")
				foreach (var (lane, h) in new[] { ("Left", HLANE.LEFT), ("Middle", HLANE.MIDDLE), ("Right", HLANE.RIGHT) })
				{
					obstacles.Add(Info(Obstacle("puddle" + lane, ObstaclePiece.SPECIALTYPE.WATER, (h, VLANE.BOTTOM)), "puddle" + lane, 2, 2, 2));
					obstacles.Add(Info(Obstacle("snow" + lane, ObstaclePiece.SPECIALTYPE.SNOW, (h, VLANE.BOTTOM)), "snow" + lane, 2, 2, 2));
				}
			mc.obstaclePool = Pool("ObstaclePool", t, obstacles.ToArray());
			var cube = new Bounds(new Vector3(0, 0.25f, 0), new Vector3(0.5f, 0.5f, 0.5f));
			mc.collectiblesPool = Pool("CollectiblesPool", t,
				Info(Piece<CoinPiece>("coin", cube), "coin", 3, 8, 4),
				Info(Piece<QuestionPiece>("question", cube), "question", 2, 4, 2));
			// The lamp's box is centred at x 3, so it stands 3 units to the side of the track's
			// centre line, from y 0 to 3.
			mc.decorationsPool = Pool("DecorationsPool", t,
				Info(Piece<DecorationPiece>("lamp", new Bounds(new Vector3(3f, 1.5f, 0), new Vector3(0.3f, 3f, 0.3f))), "lamp", 3, 8, 4),
				Info(header, "header", 1, 1, 1));
			mc.questionHeadersPool = Pool("QuestionHeadersPool", t, Info(header, "header", 1, 2, 1));

			mc.intro = Build.Add<IntroController>(Build.Node("Intro", t), i =>
			{
				// The narration clip's name uses the lower-case mission, as in "narration_day";
				// with playOnAwake off, it does not start by itself when the object wakes.
				Build.Add<AudioSource>(i.gameObject, a => { a.clip = Art.Clip("narration_" + mission.ToLowerInvariant(), 6f); a.playOnAwake = false; });
				i.bgTransform = Build.Node("IntroBackground", i.transform).transform;
				i.bgTransform.position = new Vector3(0, 2, 5);
				// Three intro items sit at x -1, 0 and 1 (n - 1 for n = 0, 1, 2), at height 2 and
				// z 3, in front of the background at z 5.
				i.itemTransforms = Enumerable.Range(0, 3).Select(n =>
				{
					var item = Build.Node("IntroItem" + n, i.transform).transform;
					item.position = new Vector3(n - 1, 2, 3);
					return item;
				}).ToArray();
				i.itemDistanceZ = -20f;
				i.hideTime = 4f;
			});

			var sky = Build.Node("Sky", t);
			var run = Build.Add<Animator>(sky).HostAddState("RUN", RunLength);
			// Question i is sent at QuestionTimes[i], so DAY's day_begins comes at 0.2 × 90 = 18 s
			// and night_begins at 0.5 × 90 = 45 s; a mission with more questions than
			// QuestionTimes has entries would throw here.
			for (int i = 0; i < content.questions.Length; i++) run.events.Add((QuestionTimes[i], "StartQuestionFromAnimator", content.questions[i].id));
			run.events.Add((1f, "RunEnded", null));
			// The dispatcher sits on the sky node beside its animator and is wired through
			// Persist: questions go to startQuestion, custom messages to CustomAnimatorMessage and
			// the run's end to PlayEnding.
			Build.Add<MissionAnimationDispatcher>(sky, d =>
			{
				Host.Build.Persist(d.onStartQuestion, (UnityAction<string>)mc.startQuestion);
				Host.Build.Persist(d.onCustomMessage, (UnityAction<string>)mc.CustomAnimatorMessage);
				Host.Build.Persist(d.onRunEnded, (UnityAction)mc.PlayEnding);
			});
			mc.environmentAnimators = new[] { sky.GetComponent<Animator>() };

			// The mission's own parts are built last, once the pools, intro and sky exist, so a
			// builder can add events to run and fill the controller's remaining fields.
			own(mc, t, run);
			return mc;
		}

		/// <summary>
		/// Every handler except nextMission may be null and is then left unwired; the day passes no
		/// stop handler, and the week passes no doors handler.
		/// </summary>
		static RocketDispatcher Rocket(GameObject go, UnityAction doorsClosed, UnityAction startEngine, UnityAction stopEngine, UnityAction nextMission)
		{
			return Build.Add<RocketDispatcher>(go, r =>
			{
				if (doorsClosed != null) Host.Build.Persist(r.OnDoorsClosed, doorsClosed);
				if (startEngine != null) Host.Build.Persist(r.OnStartEngine, startEngine);
				if (stopEngine != null) Host.Build.Persist(r.OnStopEngine, stopEngine);
				Host.Build.Persist(r.OnNextMission, nextMission);
			});
		}

		static DayMissionController Day()
		{
			return Mission<DayMissionController>("DAY", 24, (mc, t, run) =>
			{
				// The day alone has two track pools: plain open track starting with 12 pieces and
				// arched track with 4.
				mc.trackOpenPool = Pool("TrackOpenPool", t, Info(Track("trackOpen"), "trackOpen", 1, 12, 4));
				mc.trackOpenArchPool = Pool("TrackOpenArchPool", t, Info(Track("trackOpenArch"), "trackOpenArch", 1, 4, 2));
				mc.rocketContainer = Build.Node("RocketContainer", t).transform;
				mc.rocketContainer.position = new Vector3(0, 0, 45f);
				// The seat's local (0, 0.5, 0) under the container at (0, 0, 45) puts the kid's
				// target at (0, 0.5, 45).
				mc.targetCharacterPosition = Build.Node("RocketSeat", mc.rocketContainer).transform;
				mc.targetCharacterPosition.localPosition = new Vector3(0, 0.5f, 0);
				mc.characterMoveTime = 2f;
				mc.rocketEngine = Build.Node("RocketEngine", mc.rocketContainer);
				var rocket = Build.Node("Rocket", mc.rocketContainer);
				mc.rocketAnimator = Build.Add<Animator>(rocket);
				mc.rocketAnimator.HostAddState("STATIC", 1f);
				var liftoff = mc.rocketAnimator.HostAddState("LIFTOFF", 4f);
				// On the 4-second LIFTOFF, DoorsClosed fires at 0.55 × 4 = 2.2 s, StartEngine at
				// 2.6 s and NextMission at the end.
				liftoff.events.Add((0.55f, "DoorsClosed", null));
				liftoff.events.Add((0.65f, "StartEngine", null));
				liftoff.events.Add((1f, "NextMission", null));
				Rocket(rocket, mc.onDoorsClosed, mc.onStartEngine, null, mc.nextMission);
			});
		}

		static WeekMissionController Week()
		{
			return Mission<WeekMissionController>("WEEK", 7, (mc, t, run) =>
			{
				mc.trackPool = Pool("TrackPool", t, Info(Track("track"), "track", 1, 16, 4));
				// The week adds its own message to the shared RUN state, at 0.75 × 90 = 67.5 s.
				run.events.Add((ShabbosStart, "CustomAnimatorMessage", "shabbosStart"));
				mc.rocketEngine = Build.Node("RocketEngine", t);
				mc.shavuaTov = Art.Clip("shavua_tov", 1f);
				mc.friendFadePosition = FriendFadePosition;

				// The doors: opening brings the friend in from behind them, closing ends with "doorsClosed".
				var doors = Build.Node("Doors", t);
				doors.transform.position = new Vector3(0, 0, 30f);
				mc.doorsAnimator = Build.Add<Animator>(doors);
				// This second dispatcher sends custom messages from the doors' own animator, such
				// as CLOSE's doorsClosed, to CustomAnimatorMessage as well.
				Build.Add<MissionAnimationDispatcher>(doors, d => Host.Build.Persist(d.onCustomMessage, (UnityAction<string>)mc.CustomAnimatorMessage));
				var friend = Kid.Character<FriendKid>(doors.transform, CharacterType.SPACEKID, "Friend", k => { });
				friend.transform.localPosition = new Vector3(1f, 0, 5f);
				friend.modelAnimator.HostAddState("IDLE", 1f);
				friend.modelAnimator.HostAddState("TALK", 2f, "IDLE");
				// The friend's look is the random one FriendController gives him, not the player's saved style.
				friend.GetComponent<StyleController>().enabled = false;
				// The friend controller goes on the friend's own object and gets its own voice: an
				// AudioSequencer on a child node, with an AudioSource that does not play on awake.
				mc.friend = Build.Add<FriendController>(friend.gameObject, f =>
				{
					f.shabbosAudio = Art.Clip("shabbos_friend", 1.5f);
					f.friendSpaceKidController = friend;
					var s = Build.Node("FriendVoice", friend.transform);
					f.audioSequencer = Build.Add<AudioSequencer>(s, q => q.audioSource = Build.Add<AudioSource>(s, a => a.playOnAwake = false));
				});
				mc.doorsAnimator.HostAddState("CLOSED", 1f);
				// OPEN runs for DoorsOpenTime, 2 s, and its move takes the friend from (1, 0, 5),
				// where he starts, to (1, 0, -28), 33 units along -z.
				mc.doorsAnimator.HostAddState("OPEN", DoorsOpenTime).HostMove(friend.transform, new Vector3(1f, 0, 5f), new Vector3(1f, 0, -28f));
				mc.doorsAnimator.HostAddState("CLOSE", 1f, "CLOSED").events.Add((1f, "CustomAnimatorMessage", "doorsClosed"));

				// The Shabbos screen, and the end transition's flight to the month.
				var shabbos = Build.UiNode("ShabbosTransition", t);
				// The Shabbos screen's finish is wired to PlayEnding, the same handler the sky's
				// RunEnded reaches through Mission<T>, so the week's ending can be started from
				// either.
				mc.shabbosTransition = Build.Add<ShabbosTransition>(shabbos, s =>
				{
					s.canvas = Build.Add<Canvas>(shabbos, c => c.renderMode = RenderMode.ScreenSpaceCamera);
					s.BGImage = Build.Picture("ShabbosImage", shabbos.transform, "shabbos");
					Host.Build.Persist(s.OnTransitionsFinished, (UnityAction)mc.PlayEnding);
				});
				mc.endTransition = Build.Node("EndTransition", t);
				mc.endTransitionAnimator = Build.Add<Animator>(mc.endTransition);
				mc.endTransitionAnimator.HostAddState("IDLE", 1f);
				// On the 2-second FLY, StartEngine fires at 0.2 s and NextMission at the end; the
				// rocket dispatcher goes on the same EndTransition node, with no doors handler.
				var fly = mc.endTransitionAnimator.HostAddState("FLY", 2f);
				fly.events.Add((0.1f, "StartEngine", null));
				fly.events.Add((1f, "NextMission", null));
				Rocket(mc.endTransition, null, mc.onStartEngine, mc.onStopEngine, mc.nextMission);
			});
		}

		static MonthMissionController Month()
		{
			return Mission<MonthMissionController>("MONTH", 30, (mc, t, run) =>
			{
				mc.trackPool = Pool("TrackPool", t, Info(Track("track"), "track", 1, 16, 4));
				mc.rocketEngine = Build.Node("RocketEngine", t);
				var end = Build.Node("EndTransition", t);
				mc.spaceKidDummy = Build.Node("SpaceKidDummy", end.transform).transform;
				mc.endTransitionAnimator = Build.Add<Animator>(end);
				mc.endTransitionAnimator.HostAddState("IDLE", 1f);
				// Over the 3-second OUTRO the dummy moves from (0, 0, 0) to (0, 5, 20);
				// freezeWorld comes at 0.9 s, DoorsClosed at 1.8 s, StartEngine at 2.1 s and
				// NextMission at 3 s.
				var outro = mc.endTransitionAnimator.HostAddState("OUTRO", 3f).HostMove(mc.spaceKidDummy, Vector3.zero, new Vector3(0, 5f, 20f));
				outro.events.Add((0.3f, "CustomAnimatorMessage", "freezeWorld"));
				outro.events.Add((0.6f, "DoorsClosed", null));
				outro.events.Add((0.7f, "StartEngine", null));
				outro.events.Add((1f, "NextMission", null));
				// Two dispatchers share the EndTransition node: this one sends custom messages
				// such as freezeWorld to the controller, and the rocket dispatcher handles the
				// rest; the month is the only mission that wires all four rocket handlers.
				Build.Add<MissionAnimationDispatcher>(end, d => Host.Build.Persist(d.onCustomMessage, (UnityAction<string>)mc.CustomAnimatorMessage));
				Rocket(end, mc.onDoorsClosed, mc.onStartEngine, mc.onStopEngine, mc.nextMission);
			});
		}

		static YearMissionController Year()
		{
			return Mission<YearMissionController>("YEAR", 12, (mc, t, run) =>
			{
				mc.trackPool = Pool("TrackPool", t, Info(Track("track"), "track", 1, 16, 4));
				mc.ending = Build.Add<YearEnding>(Build.Node("YearEnding", t), e => e.celebrationTime = 3f);
				mc.endingAudio = Art.Clip("year_ending", 3f);
				var s = Build.Node("EndingSequencer", t);
				mc.audioSequencer = Build.Add<AudioSequencer>(s, q => q.audioSource = Build.Add<AudioSource>(s, a => a.playOnAwake = false));
				mc.endingObjectOff = new[] { Build.Node("Seasons", t) };
				// waterActive comes at 27 s and snowActive at 54 s of the 90-second run; only the
				// year's obstacle pool holds WATER and SNOW pieces.
				run.events.Add((WaterActive, "CustomAnimatorMessage", "waterActive"));
				run.events.Add((SnowActive, "CustomAnimatorMessage", "snowActive"));
			});
		}
	}
}
