/*
 * When the event system reports that a drag on this object has ended, this invokes the
 * OnDragFinished event set in the inspector, if there is one, and then logs the stop.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PRIVIVEX
{
	namespace Highscores
	{
		using PRIVIVEX.Utils;

		public class ScollerOverride : MonoBehaviour, IEndDragHandler
		{
			public UnityEvent OnDragFinished;
			public void OnEndDrag(PointerEventData data)
			{
				if (OnDragFinished != null)
					OnDragFinished.Invoke();	
				
				Debug.Log("Stopped dragging ");
				
			}
		}
	}
}
