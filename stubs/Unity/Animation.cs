// Stand-in for the Unity engine's Animator: a small state machine that the host fills per
// animator (states with a name and a length, StateMachineBehaviours, animation events, a next
// state, a clip's moves and turns of a transform), entered by SetTrigger and Play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 30f;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public int fullPathHash { get { return Animator.StringToHash(name); } }
		public bool IsName(string n) { return name == n; }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>A state of the host's animator data.</summary>
	[Serializable]
	public class AnimatorState
	{
		public string name;
		public float length;
		public string next;
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		public List<(float normalizedTime, string function, object parameter)> events = new List<(float, string, object)>();
		public List<AnimatorMove> moves = new List<AnimatorMove>();
		internal AnimationClip clip;

		/// <summary>The host's animator data: the state's clip moves a transform under the animator from one local position to another.</summary>
		public AnimatorState HostMove(Transform target, Vector3 from, Vector3 to)
		{
			moves.Add(new AnimatorMove { target = target, from = from, to = to });
			return this;
		}

		/// <summary>The host's animator data: the state's clip turns a transform under the animator from one local rotation (Euler angles) to another.</summary>
		public AnimatorState HostTurn(Transform target, Vector3 from, Vector3 to)
		{
			moves.Add(new AnimatorMove { target = target, from = from, to = to, turn = true });
			return this;
		}
	}

	/// <summary>A clip's position curve, or with turn its rotation curve: the target's local position (or Euler angles) over the state's normalized time.</summary>
	[Serializable]
	public class AnimatorMove
	{
		public Transform target;
		public Vector3 from, to;
		public bool turn;
	}

	public class Animator : Behaviour, IEngineUpdate
	{
		List<AnimatorState> states = new List<AnimatorState>();
		AnimatorState current;
		string pending;
		float pendingTime;
		float stateTime;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		public int layerCount { get { return 1; } }

		/// <summary>The host's animator data: adds a state; the first one added is the default state.</summary>
		public AnimatorState HostAddState(string name, float length, string next = null)
		{
			var s = new AnimatorState { name = name, length = length, next = next, clip = new AnimationClip { name = name, length = length } };
			states.Add(s);
			return s;
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (var c in name ?? "") h = (h ^ c) * 16777619;
				return h;
			}
		}

		float Normalized { get { return current == null ? 0 : current.length <= 0 ? 1 : stateTime / current.length; } }

		AnimatorStateInfo Info(AnimatorState s, float t)
		{
			return new AnimatorStateInfo { name = s == null ? "" : s.name, normalizedTime = t, length = s == null ? 0 : s.length };
		}

		/// <summary>The default state is current once the animator is enabled.</summary>
		void OnEnable() { if (current == null && states.Count > 0) Enter(states[0], 0); }

		void Pose()
		{
			foreach (var m in current.moves)
				if (m.turn) m.target.localEulerAngles = Vector3.Lerp(m.from, m.to, Mathf.Clamp01(Normalized));
				else m.target.localPosition = Vector3.Lerp(m.from, m.to, Mathf.Clamp01(Normalized));
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(current, Normalized); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current.clip } };
		}

		public void SetTrigger(string name) { parameters[name] = true; if (states.Any(s => s.name == name)) { pending = name; pendingTime = 0; } }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (!states.Any(s => s.name == stateName)) { Debug.LogWarning("Animator.Play: no state " + stateName + " on " + name); return; }
			pending = stateName;
			pendingTime = float.IsInfinity(normalizedTime) ? 0 : normalizedTime;
		}
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			var s = states.FirstOrDefault(x => StringToHash(x.name) == stateNameHash);
			if (s != null) Play(s.name, layer, normalizedTime);
		}
		public void StopPlayback() { }

		void Enter(AnimatorState next, float normalizedTime)
		{
			var old = current;
			if (old != null)
				foreach (var b in old.behaviours) b.OnStateExit(this, Info(old, Normalized), 0);
			current = next;
			stateTime = normalizedTime * next.length;
			Pose();
			foreach (var b in next.behaviours) b.OnStateEnter(this, Info(next, normalizedTime), 0);
		}

		void IEngineUpdate.EngineUpdate()
		{
			if (pending != null)
			{
				var target = states.First(s => s.name == pending);
				float t = pendingTime;
				pending = null;
				Enter(target, t);
				return;
			}
			if (current == null)
			{
				if (states.Count > 0) Enter(states[0], 0);
				return;
			}
			float before = Normalized;
			stateTime += Time.deltaTime * speed;
			float after = Normalized;
			Pose();
			var state = current;
			foreach (var e in state.events.ToList())
				if (e.normalizedTime > before && e.normalizedTime <= after || before == 0 && e.normalizedTime == 0)
					gameObject.SendMessage(e.function, e.parameter, SendMessageOptions.DontRequireReceiver);
			if (current == state && after >= 1f && state.next != null)
				Enter(states.First(s => s.name == state.next), 0);
		}
	}
}
