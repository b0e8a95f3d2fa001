/*
 * Keeps the curved-world bend drifting at random on X and Y, with each axis running its own loop.
 * Each loop waits a random hold, then tweens the bend from its current value to a random target
 * over a random duration, and repeats when that tween completes. StartTransitions starts both
 * loops, and StopTransitions cancels them and returns both bends to zero.
 */
using DG.Tweening;
using UnityEngine;
using VacuumShaders.CurvedWorld;

namespace PRIVIVEX.Runner.World
{
	public class CurveController : MonoBehaviour
	{
		public CurvedWorld_Controller curve;

		public float minX;
		public float minY;
		public float maxX;
		public float maxY;

		public float minHold;
		public float maxHold;

		public float minTransition;
		public float maxTransition;

		Tween xDelay;
		Tween yDelay;

		Tween xMove;
		Tween yMove;

		public void StartTransitions()
		{
			doTransitionX();
			doTransitionY();
		}

		public void StopTransitions(float timeOfTween)
		{
			if (xDelay != null)
			{
				xDelay.Kill();
				xDelay = null;
			}

			if (yDelay != null)
			{
				yDelay.Kill();
				yDelay = null;
			}

			if (xMove != null)
			{
				xMove.Kill();
				xMove = null;
			}

			if (yMove != null)
			{
				yMove.Kill();
				yMove = null;
			}

			// A time of zero snaps both bends straight to 0; any other value tweens them from
			// where they are to 0 over that many seconds.
			if (timeOfTween == 0)
			{
				curve._V_CW_Bend_X = 0;
				curve._V_CW_Bend_Y = 0;
			}
			else
			{
				xMove = DOVirtual.Float(curve._V_CW_Bend_X, 0, timeOfTween, setValueX);
				yMove = DOVirtual.Float(curve._V_CW_Bend_Y, 0, timeOfTween, setValueY);
			}
		}

		void doTransitionX()
		{
			float randDelay = Random.Range(minHold, maxHold);
			// The previous move has finished, so each axis holds at most one live tween, either
			// the delay or the move, and that is the one StopTransitions kills.
			xMove = null;
			xDelay = DOVirtual.DelayedCall(randDelay, delegate
				{
					float from = curve._V_CW_Bend_X;
					float to = Random.Range(minX, maxX);
					float time = Random.Range(minTransition, maxTransition);
					this.xDelay = null;
					this.xMove = DOVirtual.Float(from, to, time, this.setValueX).OnComplete(this.doTransitionX);
				});
		}

		void setValueX(float target)
		{
			curve._V_CW_Bend_X = target;
		}

		void doTransitionY()
		{
			float randDelay = Random.Range(minHold, maxHold);
			yMove = null;
			yDelay = DOVirtual.DelayedCall(randDelay, delegate
				{
					float from = curve._V_CW_Bend_Y;
					float to = Random.Range(minY, maxY);
					float time = Random.Range(minTransition, maxTransition);
					this.yDelay = null;
					this.yMove = DOVirtual.Float(from, to, time, this.setValueY).OnComplete(this.doTransitionY);
				});
		}

		void setValueY(float target)
		{
			curve._V_CW_Bend_Y = target;
		}
	}
}
