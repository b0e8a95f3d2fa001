// Stand-in for the DOTween tween engine: tweens advance with the frame loop, with eases, delays,
// loops (Yoyo included), OnComplete, Kill without OnComplete, DOKill by target, CompleteAll,
// DOVirtual and the shortcuts the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum Ease { Unset, Linear, InQuad, OutQuad, OutExpo }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360 }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Full3D }

	public abstract class Tween
	{
		internal object target;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenCallback onComplete;
		internal bool killed;
		internal Action start;
		bool started;

		public void Kill() { Kill(false); }
		public void Kill(bool complete)
		{
			if (killed) return;
			if (complete) { Apply(loops < 0 ? 1 : Ended(loops)); killed = true; onComplete?.Invoke(); }
			killed = true;
		}

		float Ended(int n) { return loopType == LoopType.Yoyo && n % 2 == 0 ? 0f : 1f; }

		internal abstract void Apply(float t);

		/// <summary>Advances by dt; returns false once finished or killed.</summary>
		internal bool Step(float dt)
		{
			if (killed) return false;
			if (target is UnityEngine.Object o && !o) { killed = true; return false; }
			if (!started) { started = true; start?.Invoke(); }
			elapsed += dt;
			if (duration <= 0) { Apply(1f); Finish(); return false; }
			int loop = (int)(elapsed / duration);
			if (loops >= 0 && loop >= loops) { Apply(Ended(loops)); Finish(); return false; }
			float t = (elapsed - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
			Apply(Eases.Evaluate(ease, t));
			return true;
		}

		void Finish() { killed = true; onComplete?.Invoke(); }
	}

	public class Tweener : Tween
	{
		internal Action<float> setter;
		internal override void Apply(float t) { setter(t); }
	}

	internal static class Eases
	{
		public static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: return t * t;
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				default: return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> running = new List<Tween>();
		static bool hooked;

		internal static T Add<T>(T tween) where T : Tween
		{
			if (!hooked) { hooked = true; EngineHost.Updated += Update; }
			running.Add(tween);
			return tween;
		}

		static void Update()
		{
			foreach (var t in running.ToList())
				if (!t.Step(Time.deltaTime)) running.Remove(t);
		}

		public static void CompleteAll() { foreach (var t in running.ToList()) { running.Remove(t); t.Kill(true); } }
		public static void KillAll() { foreach (var t in running.ToList()) t.Kill(); running.Clear(); }
		internal static void Kill(object target) { foreach (var t in running.Where(x => x.target == target).ToList()) { t.Kill(); running.Remove(t); } }

		/// <summary>A tween from the value read when it starts to the end value.</summary>
		internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{
			var tw = new Tweener { target = target, duration = duration };
			T from = default(T);
			tw.start = () => from = get();
			tw.setter = t => set(lerp(from, end, t));
			return Add(tw);
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback)
		{
			// Delayed calls here count Time.deltaTime, so they follow Time.timeScale. DOTween's
			// DelayedCall ignores the time scale by default.
			var tw = new Tweener { duration = delay, ease = Ease.Linear, setter = t => { } };
			tw.onComplete = callback;
			return DOTween.Add(tw);
		}

		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			var tw = new Tweener { duration = duration };
			tw.setter = t => onVirtualUpdate(Mathf.LerpUnclamped(from, to, t));
			return DOTween.Add(tw);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		static Vector3 V3(Vector3 a, Vector3 b, float t) { return Vector3.LerpUnclamped(a, b, t); }
		static Vector2 V2(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
		static float F(float a, float b, float t) { return Mathf.LerpUnclamped(a, b, t); }

		/// <summary>
		/// Always returns 0 in this stub, whereas DOTween's DOKill returns how many tweens it
		/// killed.
		/// </summary>
		public static int DOKill(this Component target) { DOTween.Kill(target); return 0; }

		public static Tweener DOMove(this Transform t, Vector3 end, float duration) { return DOTween.To(t, () => t.position, v => t.position = v, end, duration, V3); }
		public static Tweener DOMoveX(this Transform t, float end, float duration) { return DOTween.To(t, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), end, duration, F); }
		public static Tweener DOMoveY(this Transform t, float end, float duration) { return DOTween.To(t, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), end, duration, F); }
		public static Tweener DOMoveZ(this Transform t, float end, float duration) { return DOTween.To(t, () => t.position.z, v => t.position = new Vector3(t.position.x, t.position.y, v), end, duration, F); }
		public static Tweener DOScale(this Transform t, Vector3 end, float duration) { return DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration, V3); }
		public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(Vector3.one * end, duration); }

		/// <summary>Fast takes the shortest way to each angle; FastBeyond360 turns by the full difference.</summary>
		static Vector3 EulerLerp(Vector3 a, Vector3 b, float t, RotateMode mode)
		{
			if (mode == RotateMode.Fast) b = new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
			return Vector3.LerpUnclamped(a, b, t);
		}
		public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.To(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration, (a, b, x) => EulerLerp(a, b, x, mode));
		}
		public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.To(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration, (a, b, x) => EulerLerp(a, b, x, mode));
		}

		/// <summary>Moves along a path through the points, from the start position, at an even pace over the segments.</summary>
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
		{
			Vector3[] pts = null;
			return DOTween.To(t, () => { pts = new[] { t.position }.Concat(path).ToArray(); return 0f; }, v =>
			{
				if (pts.Length < 2) return;
				// The time is split evenly between segments, so a long segment is crossed faster
				// than a short one. DOTween moves along a path at an even speed over its length.
				// The pathMode argument is ignored here.
				float seg = Mathf.Clamp(v, 0f, 1f) * (pts.Length - 1);
				int i = Mathf.Min((int)seg, pts.Length - 2);
				float u = seg - i;
				if (pathType == PathType.CatmullRom)
				{
					Vector3 p0 = pts[Mathf.Max(i - 1, 0)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Mathf.Min(i + 2, pts.Length - 1)];
					t.position = 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u + (3f * p1 - p0 - 3f * p2 + p3) * u * u * u);
				}
				else t.position = Vector3.LerpUnclamped(pts[i], pts[i + 1], u);
			}, 1f, duration, F);
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) { return DOTween.To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, V2); }
		public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) { return DOTween.To(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration, F); }
		public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration) { return DOTween.To(t, () => t.sizeDelta, v => t.sizeDelta = v, end, duration, V2); }

		public static Tweener DOFade(this AudioSource a, float end, float duration) { return DOTween.To(a, () => a.volume, v => a.volume = v, end, duration, F); }
		public static Tweener DOFade(this Graphic g, float end, float duration)
		{
			return DOTween.To(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, end, duration, F);
		}
	}
}
