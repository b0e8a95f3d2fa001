/*
 * Static helpers that restart or jump Animator playback on every layer, and that set a trigger
 * only when the animator is not already in a given state. Positions are given as normalized time,
 * where 0 is the start of a state and 1 is its end.
 */
using UnityEngine;


//http://answers.unity3d.com/questions/215106/animator-checking-the-current-state

namespace PRIVIVEX.Utils
{
	public static class AnimatorUtils
	{
		public static void PlayFromFrame(Animator animator, int frame)
		{
            for (var i = 0; i < animator.layerCount; i++)
            {
               AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(i);
                foreach (AnimatorClipInfo clipInfo in animator.GetCurrentAnimatorClipInfo(i))
                {
                    AnimationClip clip = clipInfo.clip;
                    // The frame count is length times frame rate; e.g. a 2 s clip at 30 fps has 60
                    // frames, so frame 15 plays from 1/60*15 = 0.25. With several clips on one
                    // layer, each Play call overrides the last.
                    var count = clip.length * clip.frameRate;
                    animator.Play(state.fullPathHash, i, 1f / count * frame);
                }
            }
		}

		public static void SetAnimatorTriggerIfNotState(Animator animator, string triggerName)
		{
			SetAnimatorTriggerIfNotState(animator, triggerName, triggerName);
		}

		public static void SetAnimatorTriggerIfNotState(Animator animator, string triggerName, string stateName)
		{
            for (var i = 0; i < animator.layerCount; i++)
            {
                // Any layer whose current state or playing clip matches stateName stops the
                // search, so the trigger is skipped if even one layer is already there.
                if (animator.GetCurrentAnimatorStateInfo(i).IsName(stateName))
                {
                    return;
                }

                foreach (AnimatorClipInfo clipInfo in animator.GetCurrentAnimatorClipInfo(i))
                {
                    AnimationClip clip = clipInfo.clip;
                    if (clip.name == stateName)
                    {
                        return;
                    }
                }
            }
			Debug.LogFormat("SETTING TRIGGER {0}", triggerName);
			animator.SetTrigger(triggerName);
		}

		public static void Restart(Animator animator)
		{
			// Replays whatever state each layer is currently in from its beginning.
			PlayFromPerc(animator, 0.0f);
		}

		public static void Restart(Animator animator, string clipName)
		{
            for (var i = 0; i < animator.layerCount; i++)
                animator.Play(clipName, i, 0);
		}

		public static void PlayFromPerc(Animator animator, float perc)
		{

            for (var i = 0; i < animator.layerCount; i++)
            {
               AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(i);

              animator.Play(state.fullPathHash, i, perc);

            }

		}

    public static void PlayFromPerc(Animator animator, string clipName, float perc)
    {

        for (var i = 0; i < animator.layerCount; i++)
        {

          animator.Play(clipName, i, perc); 
        }

    }

	}
}
