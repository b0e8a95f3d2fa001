/*
 * Passes a string message on to onCustomMessage listeners, doing nothing when that event field is
 * null.
 */
using UnityEngine;
using PRIVIVEX.Events;

namespace PRIVIVEX.SimTool.EarnedPowerup {
public class AnimationDispatcher : MonoBehaviour {
	public UnityEventString onCustomMessage;
	public void CustomAnimatorMessage(string message) {
		if(onCustomMessage != null) onCustomMessage.Invoke(message);
	}
}
}
