/*
 * Tests that boot the game with Game.Start and step EngineHost frames. They check the loading
 * screen, the intro's Play and Skip flow, and that it moves to HOME through the internal loader.
 * They also check that the intro ignores clip events it should not act on, and that the kid wears
 * the style and gear saved in settings.
 */
using System.Collections.Generic;
using Host;
using PRIVIVEX;
using PRIVIVEX.Character;
using PRIVIVEX.Intro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StartAndIntroTests : GameTest
	{
		[Fact]
		public void StartShowsLoadingDotsAndFillThenLoadsTheIntro()
		{
			Game.Start();
			var status = Find("LoadingStatus").GetComponent<Text>();
			var fill = Find("LoadingFill").GetComponent<Image>();
			var seen = new HashSet<string> { status.text };
			float lastFill = fill.fillAmount;
			bool grew = false;
			// Stops when the loader scene is left or after three seconds of game time. Unity's
			// destroyed-object check on status ends the loop once the scene has gone.
			while (EngineHost.SceneName == Globals.INTERNAL_SCENE_LOADER && Time.time < 3f)
			{
				EngineHost.Frame();
				if (!status) break;
				seen.Add(status.text);
				grew |= fill.fillAmount > lastFill;
				lastFill = fill.fillAmount;
			}
			// Every text seen must be one of the four dotted forms, and the fill must have grown
			// at least once.
			Assert.Subset(seen, new HashSet<string> { "Loading", "Loading.", "Loading..", "Loading..." });
			Assert.DoesNotContain("Loading....", seen);
			Assert.True(grew);
			Assert.Equal("INTRO", EngineHost.SceneName);
			Assert.Contains("text  PlayButtonLabel: Play", Game.Show());
		}

		[Fact]
		public void PlayRunsTheIntroFadesTheMusicAndAsksTheLoaderForHome()
		{
			Game.Start();
			RunUntilScene("INTRO");
			Assert.Null(Find("SkipButton"));
			Assert.Null(Do("click PlayButton"));
			Assert.Null(Find("PlayButton"));
			Assert.NotNull(Find("SkipButton"));
			Assert.True(Find<IntroController>().cameraAnimator.GetCurrentAnimatorStateInfo(0).IsName("intro"));
			Run(2f);
			// Two seconds into the intro the music has faded down to 0.2.
			Assert.Equal(0.2f, Find<IntroController>().BGMusic.volume, 3);
			// Allows the whole intro plus one second to reach the loader.
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER, Host.Scenes.Intro.IntroLength + 1f);
			Assert.Equal(CALENDARSCENE.HOME, Globals.currentScene);
		}

		[Fact]
		public void SkipGoesHomeThroughTheLoader()
		{
			Game.Start();
			RunUntilScene("INTRO");
			Do("click PlayButton");
			Do("click SkipButton");
			Assert.Equal(CALENDARSCENE.HOME, Globals.currentScene);
			Assert.Equal(Globals.INTERNAL_SCENE_LOADER, EngineHost.SceneName);
		}

		[Fact]
		public void IntroIgnoresClipEventsOfOtherCharacters()
		{
			Game.Start();
			RunUntilScene("INTRO");
			// Neither event, for either character, may end the intro, even after a frame.
			CharacterStateMachine.OnClipEndString(CharacterType.SPACEKID, "introFinished");
			CharacterStateMachine.OnClipEndString(CharacterType.PLAYER, "unknown");
			EngineHost.Frame();
			Assert.Equal("INTRO", EngineHost.SceneName);
			Assert.Equal(CALENDARSCENE.INTRO, Globals.currentScene);
		}

		[Fact]
		public void TheKidWearsTheSavedStyleAndItsEarnedGear()
		{
			// The suit 3 material and hair index 6 are expected, with index 5 hidden. The unlocked
			// jetpack shows its mesh with the emitter off, and the flashlight, never unlocked,
			// stays hidden.
			Settings.Avatar.SetStyle(PRIVIVEX.Settings_Helper.Avatar.STYLE.SUIT, 3);
			Settings.Avatar.SetStyle(PRIVIVEX.Settings_Helper.Avatar.STYLE.HAIR, 6);
			Settings.Powerups.UnlockPowerup(POWERUP.JETPACK);
			Game.Start();
			RunUntilScene("INTRO");
			EngineHost.Frame();
			var kid = Find<SpaceKid>();
			var meshes = kid.styleController.kidMeshRenderers;
			Assert.Equal("suit3", meshes.body.sharedMaterial.name);
			Assert.True(meshes.girlEyebrows.gameObject.activeSelf);
			Assert.False(meshes.boyEyebrows.gameObject.activeSelf);
			Assert.True(meshes.lEyelashGirl[2].gameObject.activeSelf);
			Assert.True(meshes.hair[6].gameObject.activeSelf);
			Assert.False(meshes.hair[5].gameObject.activeSelf);
			Assert.True(kid.jetpackMesh.activeSelf);
			Assert.False(kid.flashLightMesh.activeSelf);
			Assert.False(kid.jetpackEmitter.activeSelf);
		}
	}
}
