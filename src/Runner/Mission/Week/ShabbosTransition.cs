/*
 * Plays the week mission's Shabbat fade: Show fades the background in over two seconds, waits one
 * more, fires OnTransitionsFinished, then fades out. Hide deactivates the object and resets the
 * image to transparent black so the next fade starts from zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Analytics = UnityEngine.Analytics.Analytics;

namespace PRIVIVEX.Runner.Mission.Week {
	public class ShabbosTransition : MonoBehaviour {

		public GameController gameController;
		public Image BGImage;
		public UnityEvent OnTransitionsFinished;
		public Canvas canvas;

		private Image currentImage;

		public void Show () {

			gameObject.SetActive (true);

			Analytics.CustomEvent("RUNNER_WEEK_SHABBAT");

			BGImage.DOFade (1f, 2f).OnComplete (delegate {

				DOVirtual.DelayedCall (1f, delegate {
					if (OnTransitionsFinished != null)
						OnTransitionsFinished.Invoke ();

					BGImage.DOFade (0f, 2f);
				});
			});
		}

		public void Hide () {
			
			Color transparent = new Color (0, 0, 0, 0);

			gameObject.SetActive (false);

			BGImage.color = transparent;

		}

	}
}
