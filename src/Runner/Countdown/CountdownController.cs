/*
 * Shows the countdown sprites in turn, each for an equal share of totalTime, with a number sound
 * for each and a go sound for the last. One interval after the last sprite it invokes
 * OnCountdownFinished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PRIVIVEX.Character;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Runner.Countdown
{
  public class CountdownController : MonoBehaviour
  {
    public GameController gameController;
    public UnityEngine.Events.UnityEvent OnCountdownFinished;
    public Image image;
    public Sprite[] numbers;
    public float totalTime;

    private int index;

    private float timePerSprite
    {
      get
      {
        return totalTime / numbers.Length;
      }
    }

    private void DoCountdown()
    {
      DoCountdown(false);
    }

    public void DoCountdown(bool firstTime)
    {
      // Pass true to restart; the delayed call uses the parameterless overload, which continues
      // from the current index.
      if (firstTime)
      {
        index = 0;
      }

      if (index > (numbers.Length - 1))
      {
        if (OnCountdownFinished != null)
        {
          OnCountdownFinished.Invoke();
        }
      } 
      else 
      {
        // For example, four sprites over 3 s show for 0.75 s each, and a fifth call invokes the
        // event 3 s after the start.
        image.sprite = numbers[index++];
        gameController.soundController.Play(
          (index == numbers.Length) ? SoundController.COUNTDOWN.GO : SoundController.COUNTDOWN.NUMBER);
        DOVirtual.DelayedCall(timePerSprite, DoCountdown);        
      }
    }
  }
}
