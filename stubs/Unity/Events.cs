// Stand-in for the Unity engine's UnityEvent: listeners set in the inspector (the host's) and
// listeners added from code; Invoke runs over a snapshot of both.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> persistent = new List<Delegate>();
		internal List<Delegate> runtime = new List<Delegate>();

		/// <summary>The host's way to set a listener as the inspector would; RemoveAllListeners keeps it.</summary>
		public void HostAddPersistentListener(Delegate listener) { persistent.Add(listener); }

		public void RemoveAllListeners() { runtime.Clear(); }

		protected void Add(Delegate d) { runtime.Add(d); }
		/// <summary>
		/// RemoveListener here also drops a matching listener that was set as the inspector would
		/// set it, unlike Unity, whose RemoveListener removes only listeners added from code.
		/// </summary>
		protected void Remove(Delegate d) { runtime.Remove(d); persistent.Remove(d); }
		protected IEnumerable<T> Snapshot<T>() where T : class { return persistent.Concat(runtime).ToList().Cast<T>(); }

		internal UnityEventBase CopyPersistent(Func<Delegate, Delegate> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			copy.persistent = persistent.Select(map).ToList();
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (var d in Snapshot<UnityAction>()) d(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (var d in Snapshot<UnityAction<T0>>()) d(arg0); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (var d in Snapshot<UnityAction<T0, T1>>()) d(arg0, arg1); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var d in Snapshot<UnityAction<T0, T1, T2>>()) d(arg0, arg1, arg2); }
	}
}
