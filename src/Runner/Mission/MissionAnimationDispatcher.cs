/*
 * Receives animation events and forwards them to inspector-wired UnityEvents: a question ID, a
 * custom message string, or the end of the run, each forwarded only when its event field is set.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIVIVEX.Events;
using UnityEngine.Events;
using Analytics = UnityEngine.Analytics.Analytics;

namespace PRIVIVEX.Runner.Mission {
	public class MissionAnimationDispatcher : MonoBehaviour {

		public UnityEventString onStartQuestion;
		public UnityEvent onRunEnded;
		public UnityEventString onCustomMessage;
		
		private Animator animator;

		void Awake () {
			animator = GetComponent<Animator> ();
		}

		public void StartQuestionFromAnimator (string questionID) {
			if (onStartQuestion != null)
				onStartQuestion.Invoke (questionID);
		}

		public void CustomAnimatorMessage (string message) {
			if (onCustomMessage != null)
				onCustomMessage.Invoke (message);
		}

		public void RunEnded () {
			string eventMessage = "RUNNER_REACHED_END";
			Dictionary<string, object> eventDetails = new Dictionary<string, object> {
				{ "mission", Globals.currentMission.ToString() }
			};
			// The end-of-run analytics event, tagged with the current mission, is sent before any
			// listener runs.
			Analytics.CustomEvent(eventMessage, eventDetails);

			if (onRunEnded != null)
				onRunEnded.Invoke ();
		}

		public void DoNothingPlaceholder(){
			// used as a animator placeholder
		}
	}
}
