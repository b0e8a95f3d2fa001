// The AVATAR scene as the editor holds it: the space kid and its camera, a section button for each
// style, the dots and arrows, the random button and the quit window.
using PRIVIVEX.Avatar;
using PRIVIVEX.Character;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using STYLE = PRIVIVEX.Settings_Helper.Avatar.STYLE;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the AVATAR scene in one pass. It lays out the camera and the space kid first, then
	/// the controller object, then every canvas control wired to that controller. Each Build.Button
	/// or Build.Toggle listener calls a method on the same AvatarController, so the controller must
	/// exist before any button is made.
	/// </summary>
	public static class Avatar
	{
		/// <summary>The section buttons: their style and the animator states they show the kid in.</summary>
		static readonly (string name, STYLE style, string container, string model)[] Sections =
		{
			("SuitButton", STYLE.SUIT, "zoomBody", "pose"),
			("SkinButton", STYLE.SKIN, "zoomHead", "smile"),
			("PantsButton", STYLE.PANTS, "zoomBody", "pose"),
			("ShoesButton", STYLE.SHOES, "zoomFeet", "showFeet"),
			("HelmetButton", STYLE.HELMET, "zoomHead", "nod"),
			("HairButton", STYLE.HAIR, "zoomHead", "nod"),
			("EyesButton", STYLE.EYES, "zoomHead", "blink"),
			("JetpackButton", STYLE.JETPACK, "zoomBack", "turnAround"),
		};

		/// <summary>
		/// Returns what EngineHost.MakeTemplate gives back for the finished node, not the node
		/// itself. The node has no parent, so only the pool that receives it as a prefab holds it.
		/// </summary>
		static GameObject Dot(string name, string sprite)
		{
			var dot = Host.Build.UiNode(name);
			Host.Build.Add<Image>(dot, i => i.sprite = Art.Sprite(sprite));
			Host.Build.Add<Button>(dot);
			Host.Build.Add<PRIVIVEX.Avatar.Dot>(dot);
			return EngineHost.MakeTemplate(dot);
		}

		static ObjectPool Pool(GameObject owner, GameObject prefab)
		{
			// A one-prefab pool that starts with 4 copies and grows by 2 whenever it runs out.
			return Host.Build.Add<ObjectPool>(owner, p => { p.prefabs = new[] { prefab }; p.initialSize = 4; p.expandEachTime = 2; });
		}

		public static void Build()
		{
			var cameraObject = Host.Build.Node("AvatarCamera");
			// The MainCamera tag is what lets Camera.main find this camera. The host's show and
			// click commands use Camera.main to turn world positions into screen points.
			cameraObject.tag = "MainCamera";
			cameraObject.transform.position = new Vector3(0, 1, -4);
			var kid = Kid.Create(null, CharacterType.PLAYER);
			// The idle states are added before the section loop, so the model states that name
			// "idle" as their third argument come after it.
			kid.containerAnimator.HostAddState("idle", 2f);
			kid.modelAnimator.HostAddState("idle", 2f);
			// Several sections share a container or model state (zoomHead, zoomBody, nod, pose),
			// so the same state name is passed to HostAddState more than once.
			foreach (var section in Sections)
			{
				kid.containerAnimator.HostAddState(section.container, 1f);
				kid.modelAnimator.HostAddState(section.model, 1f, "idle");
			}

			var canvas = Host.Build.UiNode("Canvas").transform;
			var controllerObject = Host.Build.Node("AvatarController");
			// playOnAwake is off, so the source stays silent until something plays a clip through
			// it.
			Host.Build.Add<AudioSource>(controllerObject, a => a.playOnAwake = false);
			var avatar = Host.Build.Add<AvatarController>(controllerObject);
			avatar.AvatarCamera = Host.Build.Add<Camera>(cameraObject);
			avatar.spaceKid = kid;
			avatar.transitionTime = 0.5f;
			avatar.soundEffects.itemButton = Art.Clip("item_button", 0.3f);
			avatar.soundEffects.randomButton = Art.Clip("random_button", 0.5f);
			avatar.soundEffects.navigate = Art.Clip("navigate", 0.2f);
			avatar.AvatarNameText = Host.Build.Label("AvatarName", canvas);
			avatar.JiApi = Home.ApiWindow(canvas);
			Host.Build.UiNode("SwipeArea", canvas);

			// buttons is parallel to Sections: buttons[i] is built from Sections[i].
			var buttons = new AvatarSectionButton[Sections.Length];
			for (int i = 0; i < Sections.Length; i++)
			{
				var section = Sections[i];
				var button = Host.Build.Button(section.name, canvas, null);
				buttons[i] = Host.Build.Add<AvatarSectionButton>(button.gameObject, b =>
				{
					b.style = section.style;
					b.containerAnimationState = section.container;
					b.modelAnimationState = section.model;
					b.selectedSprite = Art.Sprite(section.name + "_selected");
					b.deselectedSprite = Art.Sprite(section.name);
					// The lambda captures b, so each section button hands itself to
					// avatar.ToggleButton when its toggledEvent fires.
					b.toggledEvent.HostAddPersistentListener((UnityAction)(() => avatar.ToggleButton(b)));
				});
			}
			avatar.allButtons = buttons;
			// JetpackButton is the last entry of Sections, so this picks the jetpack button;
			// moving that entry would point this at another section.
			avatar.jetpackButtonUnlocked = buttons[buttons.Length - 1].gameObject;
			avatar.jetpackButtonLocked = Host.Build.Picture("JetpackLocked", canvas, "jetpack_locked").gameObject;

			var dotsObject = Host.Build.UiNode("BottomDots", canvas);
			avatar.bottomDots = Host.Build.Add<BottomDots>(dotsObject, d =>
			{
				d.dotsContainer = Host.Build.UiNode("DotsContainer", dotsObject.transform);
				d.onPool = Pool(dotsObject, Dot("DotOn", "dot_on"));
				d.offPool = Pool(dotsObject, Dot("DotOff", "dot_off"));
				// BottomDots reports its chosen dot index as an int, which goes straight to
				// avatar.updateStyle.
				d.onDotsChanged.HostAddPersistentListener((UnityAction<int>)avatar.updateStyle);
			});
			// Both arrows share doNav and differ only in the direction string they pass.
			avatar.arrowLeft = Host.Build.Button("ArrowLeft", canvas, () => avatar.doNav("left")).gameObject;
			avatar.arrowRight = Host.Build.Button("ArrowRight", canvas, () => avatar.doNav("right")).gameObject;
			Host.Build.Button("RandomButton", canvas, avatar.SetRandomStyle, "Random");
			Host.Build.Button("HomeButton", canvas, avatar.GoHome, "Home");
			Host.Build.Button("LogoutButton", canvas, avatar.LogOut, "Logout");

			// The quit window's Save, Discard and Cancel buttons are children of this node, so
			// they show and hide along with it.
			avatar.quitOptions = Host.Build.UiNode("QuitWindow", canvas);
			var q = avatar.quitOptions.transform;
			avatar.QuitHeaderText = Host.Build.Label("QuitHeader", q);
			Host.Build.Label("QuitQuestion", q, "Save your new look?");
			Host.Build.Button("SaveButton", q, avatar.SavePreferencesThenQuit, "Save");
			Host.Build.Button("DiscardButton", q, avatar.RestoreOriginalPreferencesThenQuit, "Discard");
			Host.Build.Button("CancelButton", q, avatar.CancelQuitWindow, "Cancel");
		}
	}
}
