/*
 * Shows remaining lives as heart images driven by Globals.runnerLives. The hearts start hidden,
 * and each LostLife decrements the count, refreshes the sprites and shows the hearts for 2
 * seconds.
 */
using DG.Tweening;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.Runner.Lives
{
    public class LivesController : MonoBehaviour
    {
        public Sprite fullHeart;
        public Sprite emptyHeart;
        public Image[] hearts;



		// Use this for initialization
		void Start()
		{
            UpdateHearts();
            ToggleHeartVisibility(false);
		}

        private void ToggleHeartVisibility(bool flag)
        {
            foreach (Image heart in hearts) {
                heart.gameObject.SetActive(flag);
            }
        }

        public void UpdateHearts()
        {
            for (int i = 0; i < hearts.Length; i++)
            {
                // Hearts at index runnerLives and above are empty; for example, 3 hearts with 1
                // life show full, empty, empty.
                if (i > Globals.runnerLives - 1)
                {
                    hearts[i].sprite = emptyHeart;
                }
                else
                {
                    hearts[i].sprite = fullHeart;
                }
            }
        }

        public void LostLife()
        {
            // Guarded so the life count never goes below 0.
            if (Globals.runnerLives > 0)
            {
                Globals.runnerLives--;
                UpdateHearts();
                ToggleHeartVisibility(true);
                DOVirtual.DelayedCall(2f, () => {
                    ToggleHeartVisibility(false);
                });
            }
        }
    }
}
