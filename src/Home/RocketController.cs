/*
 * Tweens a UI rocket upward and raises OnRocketComplete when it arrives; Reset puts it back where
 * it started.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace PRIVIVEX.Home
{
    public class RocketController : MonoBehaviour
    {
        public UnityEvent OnRocketComplete;

        RectTransform _rectTransform;
        Vector2 originalPosition;

        /// <summary>
        /// Fetched on first use, and the starting position is recorded at that moment, so whichever
        /// of Reset or DoFlyOut runs first captures it before any movement.
        /// </summary>
        RectTransform rectTransform
        {
            get
            {
                if(_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                    originalPosition = _rectTransform.anchoredPosition;
                }
                return _rectTransform;
            }
        }

        public void Reset()
        {
            rectTransform.anchoredPosition = originalPosition;
        }

        public void DoFlyOut()
        {
            // Slides the anchored Y to 650 over 2 seconds with an accelerating InQuad ease.
            rectTransform.DOAnchorPosY(650, 2).SetEase(Ease.InQuad)
                .OnComplete(()=>{
                    OnRocketComplete.Invoke();
                });
        }

    }

}
