// The INTRO scene as the editor holds it: the space kid, the camera's animator, the play and skip
// buttons and the background music.
using PRIVIVEX.Character;
using PRIVIVEX.Intro;
using PRIVIVEX.Utils;
using UnityEngine;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the INTRO scene. The kid's intro states and the camera's intro state are sized from
	/// one IntroLength so they end together.
	/// </summary>
	public static class Intro
	{
		/// <summary>Seconds the kid's intro animation runs before it reports the intro finished.</summary>
		public const float IntroLength = 6f;

		public static void Build()
		{
			var controller = Host.Build.Node("IntroController");
			var kid = Kid.Create(null, CharacterType.PLAYER);
			kid.modelAnimator.HostAddState("idle", 2f);
			// The kid's intro is split into two states of IntroLength / 2 = 3 each; "intro" moves
			// on to "introOutro", which moves on to "idle".
			var intro = kid.modelAnimator.HostAddState("intro", IntroLength / 2, "introOutro");
			// "fadeDownMusic" is the start message, so the music fades as the intro begins.
			intro.behaviours.Add(Kid.Events(CharacterType.PLAYER, "fadeDownMusic"));
			var outro = kid.modelAnimator.HostAddState("introOutro", IntroLength / 2, "idle");
			// An empty start message and "introFinished" as the end message: the intro reports
			// finished only after the second 3-second half.
			outro.behaviours.Add(Kid.Events(CharacterType.PLAYER, "", "introFinished"));
			kid.containerAnimator.HostAddState("idle", 2f);

			var camera = Host.Build.Node("Main Camera");
			var cameraAnimator = Host.Build.Add<Animator>(camera);
			cameraAnimator.HostAddState("idle", 2f);
			// The camera's intro is the full 6 seconds and then returns to idle.
			cameraAnimator.HostAddState("intro", IntroLength, "idle");

			var music = Host.Build.Add<AudioSource>(Host.Build.Node("BGMusic"), a => { a.clip = Art.Clip("intro_music", 180f); a.loop = true; });
			var narration = Host.Build.Add<AudioSource>(Host.Build.Node("Narration"), a => a.playOnAwake = false);
			var sequencer = Host.Build.Add<AudioSequencer>(narration.gameObject, s => s.audioSource = narration);

			var canvas = Host.Build.UiNode("Canvas");
			Host.Build.Add<IntroController>(controller, c =>
			{
				c.spaceKid = kid;
				c.cameraAnimator = cameraAnimator;
				c.audioSequencer = sequencer;
				c.BGMusic = music;
				c.playButton = Host.Build.Button("PlayButton", canvas.transform, c.startIntro, "Play").gameObject;
				// Skip bypasses the intro and changes straight to "home".
				c.hackPlay = Host.Build.Button("SkipButton", canvas.transform, () => c.ChangeScene("home"), "Skip").gameObject;
			});
		}
	}
}
