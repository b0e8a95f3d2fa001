/*
 * Relays rocket animation events to inspector-wired UnityEvents for doors closed, next mission,
 * engine start and engine stop, each invoked only when its field is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PRIVIVEX.Runner.Rocket {
	public class RocketDispatcher : MonoBehaviour {

		public UnityEvent OnDoorsClosed;
		public UnityEvent OnNextMission;
		public UnityEvent OnStartEngine;
		public UnityEvent OnStopEngine;

		public void DoorsClosed () {
			if (OnDoorsClosed != null)
				OnDoorsClosed.Invoke ();
		}

		public void NextMission () {
			if (OnNextMission != null)
				OnNextMission.Invoke ();
		}

		public void StartEngine () {
			if (OnStartEngine != null)
				OnStartEngine.Invoke ();
		}

		public void StopEngine () {
			if (OnStopEngine != null)
				OnStopEngine.Invoke ();
		}
	}
}
