/*
 * Shared base for animated characters. It switches its model and container animators on when
 * enabled, sends animator-state audio clips tagged with its own character type to its AudioSource,
 * and moves its root transform with tweens. Disabling stops the audio, calls StopPlayback on both
 * animators and unsubscribes, so a disabled character no longer reacts to clip events.
 */
using UnityEngine;
using DG.Tweening;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Character
{
	public class BaseCharacter : MonoBehaviour
	{
		public delegate void DispatchMessageEvent(CharacterType characterType, string dataString);
		public static event DispatchMessageEvent OnDispatchMessage;
		/// <summary>
		/// This is a separate static list from the one on AudioOnlyCharacter, so listeners must
		/// subscribe to each class they care about.
		/// </summary>
		public void DispatchMessage(string dataString) { if (OnDispatchMessage != null) OnDispatchMessage.Invoke(characterType, dataString); }


		public CharacterType characterType;
		public Transform containerTransform;
		public Transform modelTransform;
		public AudioSource audioSource;
		public Animator modelAnimator, containerAnimator;

		protected virtual void OnEnable()
		{
			modelAnimator.enabled = containerAnimator.enabled = true;

			CharacterStateMachine.OnClipStartAudio += HandleOnClipAudio;
			CharacterStateMachine.OnClipEndAudio += HandleOnClipAudio;
		}

		protected virtual void OnDisable()
		{
			audioSource.Stop();
			modelAnimator.StopPlayback();
			containerAnimator.StopPlayback();

			CharacterStateMachine.OnClipStartAudio -= HandleOnClipAudio;
			CharacterStateMachine.OnClipEndAudio -= HandleOnClipAudio;
		}	

		protected virtual void HandleOnClipAudio(CharacterType _characterType, AudioClip clip)
		{
			if(_characterType == characterType) PlayAudio(clip);	
		}	

		void PlayAudio(AudioClip targetClip) 
		{
			audioSource.clip = targetClip; 
			audioSource.Play();
		}		

		public void TweenToTransform(Transform targetTransform, float duration) { TweenToTransform(targetTransform, duration, null); }
		public void TweenToTransform(Transform targetTransform, float duration, TweenCallback callbackAfter)
		{
			// Killing earlier tweens on this transform keeps them from fighting the new move,
			// rotation and scale. The callback is a separate delayed call, so with duration 2 it
			// fires two seconds after this call.
			transform.DOKill();
			transform.DOMove(targetTransform.position, duration);
			transform.DORotate(targetTransform.eulerAngles, duration);
			transform.DOScale(targetTransform.localScale, duration);

			if(callbackAfter != null) DOVirtual.DelayedCall(duration, callbackAfter);
		}

		public void MoveViaSpline(SplineController targetSpline, float duration) { MoveViaSpline(targetSpline, duration, null); }
		public void MoveViaSpline(SplineController targetSpline, float duration, TweenCallback callbackAfter)
		{
			transform.DOKill();
			transform.DOPath(targetSpline.positionPoints, duration, PathType.CatmullRom, PathMode.Full3D).OnComplete(callbackAfter);
		}
	}
}
