// The EARNED_POWERUP scene as the editor holds it: the space kid, whose model animator has a state
// for each powerup (its start says "StartTalking", an animation event part way through switches the
// gear on through the AnimationDispatcher) and "IDLE"; the controller with its intro clips, its
// AudioSequencer and AudioSource, the API window and the continue button.
using PRIVIVEX;
using PRIVIVEX.Character;
using PRIVIVEX.SimTool.EarnedPowerup;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Host.Scenes
{
	public static class EarnedPowerup
	{
		public static void Build()
		{
			var camera = Host.Build.Node("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 1, -4);
			Host.Build.Add<Camera>(camera);
			var kid = Kid.Create(null, CharacterType.SPACEKID);
			kid.modelAnimator.HostAddState("IDLE", 1f);
			foreach (var (powerup, gear) in new[] { (POWERUP.FLASHLIGHT, "doEnableFlashlight"), (POWERUP.SHOES, null), (POWERUP.JETPACK, "doEnableJetpack"), (POWERUP.SHIELD, "doEnableShield"), (POWERUP.GOPRO, null) })
			{
				var state = kid.modelAnimator.HostAddState(powerup.ToString(), 2f);
				state.behaviours.Add(Kid.Events(CharacterType.SPACEKID, onStart: "StartTalking"));
				if (gear != null) state.events.Add((0.5f, "CustomAnimatorMessage", gear));
			}

			var controllerObject = Host.Build.Node("EarnedPowerupController");
			var audio = Host.Build.Add<AudioSource>(controllerObject, a => a.playOnAwake = false);
			Host.Build.Add<AudioSequencer>(controllerObject, s => s.audioSource = audio);
			var controller = Host.Build.Add<EarnedPowerupController>(controllerObject, c =>
			{
				c.spaceKid = kid;
				c.flashlightIntroSound = Art.Clip("flashlight_intro", 2f);
				c.bootsIntroSound = Art.Clip("boots_intro", 2f);
				c.jetpackIntroSound = Art.Clip("jetpack_intro", 2f);
				c.shieldIntroSound = Art.Clip("shield_intro", 2f);
				c.goproIntroSound = Art.Clip("gopro_intro", 2f);
			});
			Host.Build.Add<AnimationDispatcher>(kid.modelAnimator.gameObject, d => d.onCustomMessage.HostAddPersistentListener((UnityAction<string>)controller.HandleClipEventSimpleString));

			var canvas = Host.Build.UiNode("Canvas").transform;
			controller.JiApi = Home.ApiWindow(canvas);
			Host.Build.Button("ContinueButton", canvas, controller.GoToRunner, "Continue");
		}
	}
}
