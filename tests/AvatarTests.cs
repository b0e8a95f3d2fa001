/*
 * Tests for the avatar editor scene and for the style settings behind it. All tests but the last
 * two reach the editor through OpenEditor. OpenEditor stores a location, starts HOME, signs in
 * through the login button when no user id is stored, and then clicks the avatar button. The
 * checks read the dots row, the section button sprites and the kid's mesh renderers. They also
 * read Settings.Avatar, so most steps assert both what is shown and what is stored.
 * PreferencesJsonRoundTrips works on the settings alone, and the last test uses the style
 * controller of the INTRO scene's kid.
 */
using System.Linq;
using PRIVIVEX;
using PRIVIVEX.Avatar;
using PRIVIVEX.Character;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using STYLE = PRIVIVEX.Settings_Helper.Avatar.STYLE;

namespace Tests
{
	public class AvatarTests : GameTest
	{
		/// <summary>
		/// xUnit creates a new instance for every test, so UseServices runs before each test in
		/// this class.
		/// </summary>
		public AvatarTests() { UseServices(); }

		/// <summary>Signs in on HOME unless signed in already, then opens the editor from the avatar button.</summary>
		static AvatarController OpenEditor()
		{
			Settings.Location.SetGeo(new PRIVIVEX.Settings_Helper.Location.GeoSerialized { latitude = 31.78, longitude = 35.22, elevation = 754, tzId = "Asia/Jerusalem" });
			StartHome();
			// Signing in happens only when no user id is stored, so a later OpenEditor call in the
			// same test reuses the session. Waiting for LoginFinished keeps the avatar click from
			// racing the login.
			if (Settings.UserInfo.Id == string.Empty)
			{
				Do("click LoginButton");
				RunUntil(() => Active("LoginFinished"));
			}
			Do("click AvatarButton");
			RunUntilScene("AVATAR");
			return Find<AvatarController>();
		}

		static int Dots() { return Find("DotsContainer").transform.childCount; }
		/// <summary>
		/// Returns the index of the first dot whose name starts with "DotOn", or -1 when no dot is
		/// chosen.
		/// </summary>
		static int ChosenDot()
		{
			var dots = Find("DotsContainer").transform;
			for (int i = 0; i < dots.childCount; i++) if (dots.GetChild(i).name.StartsWith("DotOn")) return i;
			return -1;
		}

		[Fact]
		public void TheEditorOpensOnTheFirstSectionWithTheSavedLook()
		{
			var avatar = OpenEditor();
			Assert.Equal("Player One", TextOf("AvatarName"));
			// The jetpack section starts locked: its lock overlay is shown and its button hidden.
			Assert.True(Active("JetpackLocked"));
			Assert.False(Active("JetpackButton"));
			Assert.Equal("SuitButton_selected", Find("SuitButton").GetComponent<Image>().sprite.name);
			// The suit section has one dot per suit style. At index 0 the first dot is chosen and
			// the left arrow is hidden.
			Assert.Equal(Host.Scenes.Kid.Suits, Dots());
			Assert.Equal(0, ChosenDot());
			Assert.False(Active("ArrowLeft"));
			Assert.True(Active("ArrowRight"));
			Assert.Equal("suit0", avatar.spaceKid.styleController.kidMeshRenderers.body.sharedMaterial.name);
		}

		[Fact]
		public void ASectionIsSelectedAloneAndShowsTheKidInItsStates()
		{
			var avatar = OpenEditor();
			Do("click HairButton");
			Assert.Equal("HairButton_selected", Find("HairButton").GetComponent<Image>().sprite.name);
			Assert.Equal("SuitButton", Find("SuitButton").GetComponent<Image>().sprite.name);
			Assert.Equal(Host.Scenes.Kid.Hairs, Dots());
			// The short run lets both animators enter their states. The hair section zooms the
			// container to the head and plays a nod.
			Run(0.1f);
			Assert.True(avatar.spaceKid.containerAnimator.GetCurrentAnimatorStateInfo(0).IsName("zoomHead"));
			Assert.True(avatar.spaceKid.modelAnimator.GetCurrentAnimatorStateInfo(0).IsName("nod"));
		}

		[Fact]
		public void KeysSwipesArrowsAndDotsStepThroughTheStylesWithoutWrapping()
		{
			var avatar = OpenEditor();
			var meshes = avatar.spaceKid.styleController.kidMeshRenderers;
			Do("click HairButton");
			// The right key, the arrow and a leftward drag each step one style, taking hair
			// 0→1→2→1. A dot click jumps straight to index 8, where the right arrow is hidden and
			// the right key leaves the style at 8 instead of wrapping to 0.
			Do("press RightArrow");
			Assert.Equal(1, Settings.Avatar.GetStyle(STYLE.HAIR));
			Assert.True(meshes.hair[1].gameObject.activeSelf);
			Do("click ArrowRight");
			Assert.Equal(2, Settings.Avatar.GetStyle(STYLE.HAIR));
			Do("drag SwipeArea -200 0");
			Assert.Equal(1, Settings.Avatar.GetStyle(STYLE.HAIR));
			Find("DotsContainer").transform.GetChild(8).GetComponent<Button>().onClick.Invoke();
			Assert.Equal(8, Settings.Avatar.GetStyle(STYLE.HAIR));
			Assert.Equal(8, ChosenDot());
			Assert.False(Active("ArrowRight"));
			Do("press RightArrow");
			Assert.Equal(8, Settings.Avatar.GetStyle(STYLE.HAIR));
			// Hair index 8 uses mesh slot 7: index n goes to slot n−1, the same as hair 4 to slot
			// 3 in the last test. Hair 8 also shows the girl eyebrows.
			Assert.Equal("hair8", meshes.hair[7].sharedMaterial.name);
			Assert.True(meshes.girlEyebrows.gameObject.activeSelf);
		}

		[Fact]
		public void RandomStyleStaysInEverySectionsRange()
		{
			var avatar = OpenEditor();
			var style = avatar.spaceKid.styleController;
			for (int i = 0; i < 20; i++)
			{
				Do("click RandomButton");
				foreach (STYLE s in System.Enum.GetValues(typeof(STYLE)))
					Assert.InRange(Settings.Avatar.GetStyle(s), 0, style.GetMaxStyle(s) - 1);
				Assert.Equal("suit" + Settings.Avatar.GetStyle(STYLE.SUIT), style.kidMeshRenderers.body.sharedMaterial.name);
				Assert.Equal(Settings.Avatar.GetStyle(STYLE.PANTS) == 1, style.kidMeshRenderers.skirt.gameObject.activeSelf);
			}
		}

		[Fact]
		public void SaveKeepsTheLookInTheCloudAndDiscardRestoresIt()
		{
			OpenEditor();
			Do("click LogoutButton");
			// Logout opens the quit window with the header "Logout", and Cancel closes it with
			// nothing changed. After a change, Home opens the same window with an empty header.
			// Save then leaves for the loader scene while the user id stays "1".
			Assert.Equal("Logout", TextOf("QuitHeader"));
			Do("click CancelButton");
			Assert.False(Active("QuitWindow"));
			Do("click ArrowRight");
			Do("click HomeButton");
			Assert.Equal("", TextOf("QuitHeader"));
			Do("click SaveButton");
			RunUntilScene(Globals.INTERNAL_SCENE_LOADER);
			Assert.Equal("1", Settings.UserInfo.Id);

			// DeleteSession resets the local suit to 0. Reopening signs in again and the suit
			// comes back as 1, so the saved value returns with the sign-in rather than from local
			// state.
			Settings.DeleteSession();
			Assert.Equal(0, Settings.Avatar.GetStyle(STYLE.SUIT));
			OpenEditor();
			Assert.Equal(1, Settings.Avatar.GetStyle(STYLE.SUIT));
			Do("click ArrowRight");
			Assert.Equal(2, Settings.Avatar.GetStyle(STYLE.SUIT));
			Do("click HomeButton");
			// Discard drops the unsaved suit 2, restoring 1, and goes back to HOME.
			Do("click DiscardButton");
			Assert.Equal(1, Settings.Avatar.GetStyle(STYLE.SUIT));
			Assert.Equal(CALENDARSCENE.HOME, Globals.currentScene);

			OpenEditor();
			Do("click LogoutButton");
			// Logout followed by Discard clears both the login JWT and the user id.
			Do("click DiscardButton");
			Assert.Equal(string.Empty, Settings.Api.loginJwt);
			Assert.Equal(string.Empty, Settings.UserInfo.Id);
		}

		[Fact]
		public void PreferencesJsonRoundTrips()
		{
			// Styles and unlocked powerups are written to JSON, the session is wiped, and both are
			// read back from the parsed JSON. SHIELD was never unlocked, so it must still be
			// locked.
			Settings.Avatar.SetStyle(STYLE.EYES, 5);
			Settings.Avatar.SetStyle(STYLE.JETPACK, 2);
			Settings.Powerups.UnlockPowerup(POWERUP.GOPRO);
			var styles = (JSONClass)JSON.Parse(Settings.Avatar.GetStylesAsJson());
			var unlocked = (JSONClass)JSON.Parse(Settings.Powerups.GetUnlockedAsJson());
			Settings.DeleteSession();
			Settings.Avatar.SetStylesFromJson(styles);
			Settings.Powerups.SetUnlockedFromJson(unlocked);
			Assert.Equal(5, Settings.Avatar.GetStyle(STYLE.EYES));
			Assert.Equal(2, Settings.Avatar.GetStyle(STYLE.JETPACK));
			Assert.False(Settings.Powerups.IsLocked(POWERUP.GOPRO));
			Assert.True(Settings.Powerups.IsLocked(POWERUP.SHIELD));
		}

		[Fact]
		public void StyleRangesFollowTheMaterialListsAndHairPicksMeshSlotsAndLashes()
		{
			// Here the style controller comes from the INTRO scene's kid, not from the editor.
			// Pants has 2 styles, helmet ranges match the suit count and eyes ranges match the
			// hair count.
			Host.Game.Start();
			RunUntilScene("INTRO");
			var style = Find<SpaceKid>().styleController;
			Assert.Equal(2, style.GetMaxStyle(STYLE.PANTS));
			Assert.Equal(Host.Scenes.Kid.Suits, style.GetMaxStyle(STYLE.HELMET));
			Assert.Equal(Host.Scenes.Kid.Hairs, style.GetMaxStyle(STYLE.EYES));
			var meshes = style.kidMeshRenderers;
			// Hair 4 fills mesh slot 3 with material hair4. Eyes 2 puts material hair2 on the left
			// eye, and the girl lashes show. Hair 3 shows the boy eyebrows and hides every girl
			// lash.
			style.ApplyStyle(new StyleIndexes { hair = 4, eyes = 2 });
			Assert.True(meshes.hair[3].gameObject.activeSelf);
			Assert.Equal("hair4", meshes.hair[3].sharedMaterial.name);
			Assert.True(meshes.lEyelashGirl[0].gameObject.activeSelf);
			Assert.Equal("hair2", meshes.leftEye.sharedMaterial.name);
			style.ApplyStyle(new StyleIndexes { hair = 3 });
			Assert.True(meshes.boyEyebrows.gameObject.activeSelf);
			Assert.DoesNotContain(meshes.lEyelashGirl, l => l.gameObject.activeSelf);
			// With suit material 0 set to null, applying default indexes hides the body mesh
			// instead of drawing it.
			style.customMaterialStyles.SUIT[0] = null;
			style.ApplyStyle(new StyleIndexes());
			Assert.False(meshes.body.gameObject.activeSelf);
		}
	}
}
