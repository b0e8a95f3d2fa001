/*
 * Plays a character's voice clips without a model or animators. On enable it subscribes to the
 * animator-state audio callbacks. When a clip is raised for its own character type, it loads that
 * clip into its AudioSource and plays it. It can also tween its own transform toward another
 * transform or along a spline, and broadcast tagged strings to a static listener list.
 */
using UnityEngine;
using DG.Tweening;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Character
{
	public class AudioOnlyCharacter : MonoBehaviour
	{
		public delegate void DispatchMessageEvent(CharacterType characterType, string dataString);
		public static event DispatchMessageEvent OnDispatchMessage;
		/// <summary>
		/// Static event shared by every instance. The sender's characterType is attached so
		/// listeners can tell which character sent the string.
		/// </summary>
		public void DispatchMessage(string dataString) { if (OnDispatchMessage != null) OnDispatchMessage.Invoke(characterType, dataString); }

		public CharacterType characterType;
		public AudioSource audioSource;

		protected virtual void OnEnable()
		{
			CharacterStateMachine.OnClipStartAudio += HandleOnClipAudio;
			// Start and end clips go to the same handler, so a newer clip replaces the one playing
			// on the single AudioSource.
			CharacterStateMachine.OnClipEndAudio += HandleOnClipAudio;		
		}

		protected virtual void OnDisable()
		{
			audioSource.Stop();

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
