/*
 * Animator state behaviour that turns state enter and exit into static callbacks tagged with a
 * character type. Each state carries a start config and an end config, each holding an optional
 * audio clip and data string. On enter the start config is sent, and on exit the end config. Each
 * transition first raises the matching start or end callbacks, then the Any callbacks, so a
 * listener on Any hears both edges.
 */
using UnityEngine;

namespace PRIVIVEX.Character
{

	public class CharacterStateMachine : StateMachineBehaviour
	{
		public CharacterType characterType;

		[System.Serializable]
		public class Config
		{
			public AudioClip audioClip;
			public string dataString;
		}

		public Config OnClipStartConfig, OnClipEndConfig;

		public delegate void ClipEventSimpleString(CharacterType characterType, string dataString);
		/// <summary>
		/// Static delegate fields shared by every state that uses this behaviour, across all
		/// animators.
		/// </summary>
		public static ClipEventSimpleString OnClipStartString, OnClipEndString, OnClipAnyString;
		public delegate void ClipEventSimpleAudio(CharacterType characterType, AudioClip audioClip);
		public static ClipEventSimpleAudio OnClipStartAudio, OnClipEndAudio, OnClipAnyAudio;
		public delegate void ClipEventAdvanced(CharacterType characterType, string dataString, Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
		public static ClipEventAdvanced OnClipStartAdvanced, OnClipEndAdvanced, OnClipAnyAdvanced;


		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Example: with a clip set and the string left empty, this fires OnClipStartAudio,
			// skips OnClipStartString, and still fires OnClipStartAdvanced with the empty string.
			// The Advanced callbacks never depend on the config.
			if(OnClipStartConfig.audioClip != null && OnClipStartAudio != null) OnClipStartAudio(characterType, OnClipStartConfig.audioClip);
			if(OnClipStartConfig.dataString != string.Empty && OnClipStartString != null) OnClipStartString(characterType, OnClipStartConfig.dataString);
			if(OnClipStartAdvanced != null) OnClipStartAdvanced(characterType, OnClipStartConfig.dataString, animator, stateInfo, layerIndex);

			DoClipAny(animator, stateInfo, layerIndex, OnClipStartConfig.audioClip, OnClipStartConfig.dataString);
		}

		public override void	OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
		{
			if(OnClipEndConfig.audioClip != null && OnClipEndAudio != null) OnClipEndAudio(characterType, OnClipEndConfig.audioClip);
			if(OnClipEndConfig.dataString != string.Empty && OnClipEndString != null) OnClipEndString(characterType, OnClipEndConfig.dataString);
			if(OnClipEndAdvanced != null) OnClipEndAdvanced(characterType, OnClipEndConfig.dataString, animator, stateInfo, layerIndex);

			DoClipAny(animator, stateInfo, layerIndex, OnClipEndConfig.audioClip, OnClipEndConfig.dataString);
		}

		void DoClipAny(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AudioClip audioClip, string dataString)
		{
			if(audioClip != null && OnClipAnyAudio != null) OnClipAnyAudio(characterType, audioClip);
			if(dataString != string.Empty && OnClipAnyString != null) OnClipAnyString(characterType, dataString);
			if(OnClipAnyAdvanced != null) OnClipAnyAdvanced(characterType, dataString, animator, stateInfo, layerIndex);
		}
	}
}
