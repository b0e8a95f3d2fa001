/*
 * Shows a countdown dial: setTick picks one of tickSprites and writes a number into displayText,
 * and perc converts between a 0..1 fraction and a sprite index. Setup sets the total time and the
 * counting direction before ticks are set. Clear stops any tween, empties the text, drops the
 * callback and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

namespace PRIVIVEX.Runner
{
	public class ClockTimer : MonoBehaviour
	{
		public Image tickImageHolder;
		public Sprite[] tickSprites;
		public Text displayText;

		[HideInInspector]
		public float timeDisplayAmount;
		public bool reverseTextCount;

		private Tween currentTween;
		private UnityAction callbackWhenComplete;
		private int currentIndex;

		void Start()
		{
			
		}

		public void Setup(float _timeDisplayAmount, bool _reverseTextCount)
		{
			timeDisplayAmount = _timeDisplayAmount;
			reverseTextCount = _reverseTextCount;
		}

		public void Clear()
		{
			if(currentTween != null)
			{
				currentTween.Kill();
				currentTween = null;
			}

			displayText.text = string.Empty;
			callbackWhenComplete = null;

			gameObject.SetActive(false);
		}

		/// <summary>
		/// The getter returns currentIndex / (Length - 1) without the inversion that setTick
		/// applies. With 5 sprites, setting 0.25 gives floor(1.0) = 1, which becomes index 3, so
		/// the getter then reads 0.75.
		/// </summary>
		public float perc
		{
			get
			{
				return (float)currentIndex / (tickSprites.Length - 1);
			}
			set
			{
				setTick(value * (tickSprites.Length - 1));
			}
		}

		public void setTick(float tickNumber)
		{
			setTick(Mathf.FloorToInt(tickNumber));
		}

		public void setTick(int tickNumber)
		{
			// Ticks count from the last sprite down. With 5 sprites, tick 0 shows index 4 and tick
			// 4 shows index 0; anything outside that range is clamped below.
			tickNumber = tickSprites.Length - 1 - tickNumber;

			currentIndex = tickNumber;

			if(currentIndex < 0)
			{
				currentIndex = 0;
			}

			if(currentIndex > tickSprites.Length - 1)
			{
				currentIndex = tickSprites.Length - 1;
			}

			tickImageHolder.sprite = tickSprites[currentIndex];

			// A timeDisplayAmount of -1 means no number is shown.
			if(timeDisplayAmount == -1)
			{
				displayText.text = string.Empty;
			}
			else
			{
				if(reverseTextCount)
				{
					// With timeDisplayAmount 10 and perc 0.75 this shows 7; the other branch shows
					// 1 + floor(10 * 0.25) = 3.
					displayText.text = Mathf.FloorToInt(timeDisplayAmount * perc).ToString();
				}
				else
				{
					displayText.text = (1 + Mathf.FloorToInt(timeDisplayAmount * (1.0f - perc))).ToString();
				}
			}
		}

	}
}
