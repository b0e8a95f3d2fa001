// Stand-in for the Unity engine's player loop: the frame loop, object lifecycles, scene and
// resource registration, coroutines, the serializer's defaults and Instantiate's copy.
// EngineHost's members are this stand-in's own, for the host program; they are not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>Engine-side work a stand-in component does once a frame, after the scripts' Update.</summary>
	internal interface IEngineUpdate { void EngineUpdate(); }

	public static class EngineHost
	{
		/// <summary>The fixed length of one frame, in seconds.</summary>
		public const float FrameStep = 1f / 30f;
		/// <summary>Seconds of game time that LoadSceneAsync takes to reach 0.9 before the scene is built.</summary>
		public static float AsyncLoadSeconds = 1f;

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<(Object obj, float when)> destroyQueue = new List<(Object, float)>();
		static int suspended;
		static string pendingScene;
		static AsyncOperation pendingAsync;
		static DateTime wallStart;
		static long wallFrames;

		public static string SceneName { get; private set; }
		public static bool QuitRequested { get; internal set; }
		/// <summary>Runs after the scripts' Update each frame (the tween engine hooks in here).</summary>
		public static event Action Updated;

		public static void RegisterScene(string name, Action build) { if (!scenes.ContainsKey(name)) sceneOrder.Add(name); scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object LoadResource(string path) { resources.TryGetValue(path, out var o); return o; }
		internal static string SceneAt(int index) { return sceneOrder[index]; }
		internal static bool HasScene(string name) { return scenes.ContainsKey(name); }

		/// <summary>Marks a root as a prefab template: it never runs messages and is kept out of the scene.</summary>
		public static T MakeTemplate<T>(T obj) where T : Object
		{
			var go = obj as GameObject ?? (obj as Component).gameObject;
			go.template = true;
			roots.Remove(go);
			return obj;
		}

		/// <summary>The host's input feed: a key pressed for the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.Press(key); }
		/// <summary>The host's input feed: the mouse at a screen point, held or not, for the next frame.</summary>
		public static void FeedMouse(Vector2 position, bool held) { Input.Mouse(position, held); }

		/// <summary>Clears everything: the scene, the registrations and time (each test starts anew).</summary>
		public static void Reset()
		{
			foreach (var r in roots.ToList()) DestroyNow(r);
			roots.Clear(); scenes.Clear(); sceneOrder.Clear(); resources.Clear(); destroyQueue.Clear();
			Coroutines.Clear();
			suspended = 0; pendingScene = null; pendingAsync = null; QuitRequested = false; SceneName = null;
			Time.Reset(); Input.Reset();
			wallStart = DateTime.UtcNow; wallFrames = 0;
		}

		/// <summary>Builds the registered scene now.</summary>
		public static void LoadNow(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
			foreach (var r in roots.ToList()) DestroyNow(r);
			Coroutines.Clear();
			SceneName = name;
			suspended++;
			try { build(); }
			finally { suspended--; }
			foreach (var r in roots.ToList()) Awaken(r);
		}

		internal static void RequestScene(string name) { pendingScene = name; }
		internal static void RequestSceneAsync(AsyncOperation op, string name) { pendingAsync = op; op.sceneName = name; op.startTime = Time.time; }

		internal static void RegisterRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void UnregisterRoot(GameObject go) { roots.Remove(go); }

		public static List<GameObject> AllSceneObjects()
		{
			var all = new List<GameObject>();
			foreach (var r in roots.ToList()) Walk(r.transform, all);
			return all;
		}
		static void Walk(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (var c in t.children.ToList()) Walk(c, all);
		}

		static bool IsLive(GameObject go) { return suspended == 0 && !go.transform.root.gameObject.template && !go.destroyed; }

		internal static void ComponentAdded(Component c)
		{
			if (!IsLive(c.gameObject) || !c.gameObject.activeInHierarchy) return;
			Wake(c);
		}

		static void Wake(Component c)
		{
			var b = c as Behaviour;
			if (b == null) return;
			if (!b.awoken) { b.awoken = true; Messages.Send(b, "Awake", null); }
			if (b.enabledFlag && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.onEnabled = true; Messages.Send(b, "OnEnable", null); }
		}

		static void Sleep(Component c)
		{
			var b = c as Behaviour;
			if (b == null || !b.onEnabled) return;
			b.onEnabled = false;
			Messages.Send(b, "OnDisable", null);
		}

		/// <summary>Awake and OnEnable for every component of an active hierarchy, parents first.</summary>
		internal static void Awaken(GameObject go)
		{
			if (!IsLive(go) || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToList()) if (!c.destroyed) Wake(c);
			foreach (var child in go.transform.children.ToList()) Awaken(child.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (!IsLive(go)) return;
			if (active) Awaken(go);
			else Deactivate(go);
		}
		static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToList()) Sleep(c);
			Coroutines.StopAllOn(go);
			foreach (var child in go.transform.children.ToList())
				if (child.gameObject.activeSelfFlag) Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!IsLive(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (b.enabledFlag) Wake(b); else Sleep(b);
		}

		internal static void ScheduleDestroy(Object obj, float when) { destroyQueue.Add((obj, when)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				bool live = IsLive(go);
				foreach (var c in go.components.ToList())
				{
					if (live) { Sleep(c); if (c is Behaviour b && b.awoken) Messages.Send(c, "OnDestroy", null); }
					c.destroyed = true;
				}
				Coroutines.StopAllOn(go);
				var p = go.transform.parentRef;
				if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
				go.destroyed = true;
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform removes its whole GameObject in this stub, while Unity
				// refuses to destroy a Transform component and logs an error instead.
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				if (IsLive(comp.gameObject)) { Sleep(comp); if (comp is Behaviour b && b.awoken) Messages.Send(comp, "OnDestroy", null); }
				if (comp is MonoBehaviour mb) Coroutines.StopAll(mb);
				comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			Input.BeginFrame();
			var objects = AllSceneObjects().Where(g => g.activeInHierarchy).ToList();
			var behaviours = objects.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
			foreach (var b in behaviours)
				if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Messages.Send(b, "Start", null); }
			// FixedUpdate and the physics step run exactly once a frame here, whereas Unity runs
			// them on their own fixed timestep (0.02 seconds by default), zero or more times in a
			// frame.
			Run(behaviours, "FixedUpdate");
			Physics.Step(objects);
			Run(behaviours, "Update");
			Coroutines.Step();
			Updated?.Invoke();
			foreach (var b in behaviours)
				if (b is IEngineUpdate e && b.isActiveAndEnabled && !b.destroyed) e.EngineUpdate();
			Run(behaviours, "LateUpdate");
			EndOfFrame();
			Time.Advance(FrameStep);
		}

		static void Run(List<Behaviour> behaviours, string message)
		{
			foreach (var b in behaviours)
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Messages.Send(b, message, null);
		}

		static void EndOfFrame()
		{
			var due = destroyQueue.Where(d => d.when <= Time.time).ToList();
			foreach (var d in due) { destroyQueue.Remove(d); DestroyNow(d.obj); }
			if (pendingAsync != null)
			{
				var op = pendingAsync;
				// Progress grows linearly with game time over AsyncLoadSeconds, which the host
				// sets, while in Unity it follows the actual loading work; both then hold at 0.9
				// until scene activation is allowed.
				float p = AsyncLoadSeconds <= 0 ? 0.9f : 0.9f * (Time.time + FrameStep - op.startTime) / AsyncLoadSeconds;
				op.progress = Mathf.Min(p, 0.9f);
				if (op.progress >= 0.9f && op.allowSceneActivation)
				{
					pendingAsync = null;
					LoadNow(op.sceneName);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}
		}

		/// <summary>Runs frames for the given game seconds, paced to the wall clock as the player is.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep));
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				Frame();
				wallFrames++;
				var due = wallStart + TimeSpan.FromSeconds(wallFrames * FrameStep);
				var wait = due - DateTime.UtcNow;
				if (wait > TimeSpan.Zero) Thread.Sleep(wait);
				else if (wait < TimeSpan.FromSeconds(-1)) { wallStart = DateTime.UtcNow; wallFrames = 0; }
			}
		}
	}

	/// <summary>The running coroutines of every MonoBehaviour.</summary>
	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static void Clear() { running.Clear(); }

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			running.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			co.lastFrame = Time.frameCount;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var cur = top.Current;
				if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingOn = cur;
				if (cur is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
		}

		static void Finish(Coroutine co) { co.done = true; running.Remove(co); }

		static bool Ready(Coroutine co)
		{
			var w = co.waitingOn;
			if (w is WaitForSeconds) return Time.time >= co.until - 0.0001f;
			if (w is CustomYieldInstruction c) return !c.keepWaiting;
			if (w is AsyncOperation a) return a.isDone;
			if (w is Coroutine other) return other.done;
			// Any other yield value, WaitForEndOfFrame included, resumes at the next frame's Step
			// after Update, unlike Unity, which resumes WaitForEndOfFrame at the end of the frame
			// in which it was yielded.
			return true;
		}

		public static void Step()
		{
			foreach (var co in running.ToList())
			{
				if (co.done || co.lastFrame == Time.frameCount) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co)) Resume(co);
			}
		}

		public static void Stop(MonoBehaviour owner, Coroutine co) { if (co != null && co.owner == owner) Finish(co); }
		public static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in running.Where(c => c.owner == owner && c.root == routine).ToList()) Finish(co);
		}
		public static void StopAll(MonoBehaviour owner) { foreach (var co in running.Where(c => c.owner == owner).ToList()) Finish(co); }
		public static void StopAllOn(GameObject go) { foreach (var co in running.Where(c => c.owner.gameObject == go).ToList()) Finish(co); }
	}

	/// <summary>What Unity's serializer leaves in a new component's fields.</summary>
	internal static class Serializer
	{
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null
				&& !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		}

		public static void FillDefaults(object target)
		{
			if (target is Component && target.GetType().Assembly == typeof(Object).Assembly) return;
			Fill(target, 0);
		}

		static void Fill(object target, int depth)
		{
			if (depth > 7) return;
			foreach (var f in SerializedFields(target.GetType()))
			{
				var ft = f.FieldType;
				var v = f.GetValue(target);
				if (v != null)
				{
					if (IsSerializableClass(ft) && !typeof(Events.UnityEventBase).IsAssignableFrom(ft)) Fill(v, depth + 1);
					continue;
				}
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
				else if (IsSerializableClass(ft) || typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
				{
					var n = Activator.CreateInstance(ft);
					f.SetValue(target, n);
					if (!(n is Events.UnityEventBase)) Fill(n, depth + 1);
				}
			}
		}
	}

	/// <summary>Instantiate: copies a hierarchy and its components, pointing inner references at the copies.</summary>
	internal static class Cloner
	{
		public static Object Clone(Object original, Transform parent, bool worldPositionStays = false, bool setPose = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			var srcGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var newGo = CopyTree(srcGo, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component sc && !(sc is Transform && !(sc is RectTransform))) CopyFields(sc, (Component)pair.Value, map);
			newGo.name = srcGo.name + "(Clone)";
			EngineHost.RegisterRoot(newGo);
			var t = newGo.transform;
			if (parent != null) t.SetParent(parent, worldPositionStays);
			if (setPose) { t.position = position; t.rotation = rotation; }
			EngineHost.Awaken(newGo);
			return original is GameObject ? (Object)newGo : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var isRect = src.transform is RectTransform;
			var go = isRect ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			EngineHost.UnregisterRoot(go);
			go.activeSelfFlag = src.activeSelfFlag; go.tag = src.tag; go.layer = src.layer;
			map[src] = go;
			var st = src.transform; var nt = go.transform;
			map[st] = nt;
			nt.localPositionValue = st.localPositionValue; nt.localRotationValue = st.localRotationValue; nt.localScaleValue = st.localScaleValue;
			foreach (var c in src.components.Skip(1))
			{
				if (c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(nc);
				map[c] = nc;
			}
			foreach (var child in st.children)
			{
				var cg = CopyTree(child.gameObject, map);
				cg.transform.parentRef = nt;
				nt.children.Add(cg.transform);
			}
			return go;
		}

		static IEnumerable<FieldInfo> CopiedFields(Component c)
		{
			var type = c.GetType();
			if (type.Assembly != typeof(Object).Assembly) return Serializer.SerializedFields(type);
			var list = new List<FieldInfo>();
			for (var t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Transform); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsInitOnly));
			return list;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).enabledFlag = sb.enabledFlag;
			foreach (var f in CopiedFields(src))
				f.SetValue(dst, Map(f.GetValue(src), map));
			Serializer.FillDefaults(dst);
		}

		static object Map(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out var m)) return m;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Object) return v;
			// Delegates are carried into the clone with their targets pointed at the copies,
			// whereas Unity does not serialize delegates, so its clones keep the field's initial
			// value instead.
			if (v is Delegate d) return MapDelegate(d, map);
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v) nl.Add(Map(item, map));
				return nl;
			}
			if (v is Events.UnityEventBase ev) return ev.CopyPersistent(x => MapDelegate(x, map));
			// A plain serializable object reached through several fields is copied once and
			// shared, because the map records each copy; Unity's serializer, outside
			// SerializeReference, gives each field its own copy.
			if (t.IsSerializable && t.IsClass) return CopyPlain(v, map);
			return v;
		}

		static Delegate MapDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (var part in d.GetInvocationList())
			{
				var target = part.Target != null && map.TryGetValue(part.Target, out var nt) ? nt : part.Target;
				var nd = target == part.Target ? part : Delegate.CreateDelegate(part.GetType(), target, part.Method);
				result = Delegate.Combine(result, nd);
			}
			return result;
		}

		static object CopyPlain(object v, Dictionary<object, object> map)
		{
			var t = v.GetType();
			var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			map[v] = n;
			for (var tt = t; tt != null && tt != typeof(object); tt = tt.BaseType)
				foreach (var f in tt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, Map(f.GetValue(v), map));
			return n;
		}
	}
}
