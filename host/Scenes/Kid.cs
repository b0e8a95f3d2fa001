// The space kid character as its prefab holds it: the model with its skinned meshes, the style
// materials, the powerup gear and two animators (states are filled by each scene).
using PRIVIVEX.Character;
using UnityEngine;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the kid character used by the scenes.
	/// </summary>
	public static class Kid
	{
		/// <summary>
		/// These counts set how many material styles each category loads in Character.
		/// </summary>
		public const int Suits = 6, Faces = 4, Hairs = 9, Jetpacks = 4;

		static SkinnedMeshRenderer Mesh(string name, Transform parent)
		{
			return Build.Add<SkinnedMeshRenderer>(Build.Node(name, parent));
		}

		/// <summary>
		/// Names are suffixed with their index, so count 8 for "hair" gives hair0 to hair7.
		/// </summary>
		static SkinnedMeshRenderer[] Meshes(string name, Transform parent, int count)
		{
			var list = new SkinnedMeshRenderer[count];
			for (int i = 0; i < count; i++) list[i] = Mesh(name + i, parent);
			return list;
		}

		/// <summary>
		/// Create adds the space kid's rigidbody and gear nodes through Character's callback. That
		/// callback runs after modelTransform is set, so the gear lands under the model.
		/// </summary>
		public static SpaceKid Create(Transform parent, CharacterType type, string name = "SpaceKid")
		{
			return Character<SpaceKid>(parent, type, name, k =>
			{
				var m = k.modelTransform;
				k.rb = Build.Add<Rigidbody>(k.gameObject);
				k.flashLightMesh = Build.Node("flashLightMesh", m); k.flashLightGlass = Build.Node("flashLightGlass", m);
				k.flashLightEmitter = Build.Node("flashLightEmitter", m);
				k.jetpackMesh = Build.Node("jetpackMesh", m); k.jetpackEmitter = Build.Node("jetpackEmitter", m);
				k.shieldKeypad = Build.Node("shieldKeypad", m); k.shield = Build.Node("shield", m);
				k.goProMesh = Build.Node("goProMesh", m);
			});
		}

		/// <summary>A character of the kid's prefab (the space kid, or the week's friend): the model, its style and animators.</summary>
		public static T Character<T>(Transform parent, CharacterType type, string name, System.Action<T> set) where T : BaseCharacter
		{
			// The root holds the style controller, the character component, the audio source and
			// the container animator. The "Model" child holds the meshes and the model animator.
			var root = Build.Node(name, parent);
			var model = Build.Node("Model", root.transform);
			var m = model.transform;
			var style = Build.Add<StyleController>(root, s =>
			{
				var r = s.kidMeshRenderers;
				r.madonna = Mesh("madonna", m); r.shoulderPads = Mesh("shoulderPads", m); r.body = Mesh("body", m);
				r.shoes = Mesh("shoes", m); r.head = Mesh("head", m);
				r.leftUpperEyelid = Mesh("leftUpperEyelid", m); r.leftLowerEyelid = Mesh("leftLowerEyelid", m);
				r.leftEye = Mesh("leftEye", m); r.leftCornea = Mesh("leftCornea", m); r.leftPupilFill = Mesh("leftPupilFill", m);
				r.rightUpperEyelid = Mesh("rightUpperEyelid", m); r.rightLowerEyelid = Mesh("rightLowerEyelid", m);
				r.rightEye = Mesh("rightEye", m); r.rightCornea = Mesh("rightCornea", m); r.rightPupilFill = Mesh("rightPupilFill", m);
				r.upperTeeth = Mesh("upperTeeth", m); r.lowerTeeth = Mesh("lowerTeeth", m);
				r.hair = Meshes("hair", m, 8);
				r.hands = Mesh("hands", m); r.helmet = Mesh("helmet", m);
				r.boyEyebrows = Mesh("boyEyebrows", m); r.girlEyebrows = Mesh("girlEyebrows", m);
				r.lEyelashGirl = Meshes("lEyelashGirl", m, 4); r.rEyelashGirl = Meshes("rEyelashGirl", m, 4);
				r.skirt = Mesh("skirt", m); r.jetpack = Mesh("jetpack", m); r.keyPad = Mesh("keyPad", m);
				r.goPro = Mesh("goPro", m); r.flashLight = Mesh("flashLight", m); r.flashLightGlass = Mesh("flashLightGlass", m);
				r.pouch = Meshes("pouch", m, 6); r.visor = Mesh("visor", m);
				s.customMaterialStyles.SUIT = Art.Materials("suit", Suits);
				s.customMaterialStyles.FACE = Art.Materials("face", Faces);
				s.customMaterialStyles.HAIR = Art.Materials("hair", Hairs);
				s.customMaterialStyles.JETPACK = Art.Materials("jetpack", Jetpacks);
				s.cornea = Art.Material("cornea"); s.pupil = Art.Material("pupil");
				s.addOns = Art.Material("addOns"); s.addOnsglass = Art.Material("addOnsglass");
			});
			// set runs last, after every common field is assigned, so callers can rely on them.
			return Build.Add<T>(root, k =>
			{
				k.characterType = type;
				k.containerTransform = root.transform;
				k.modelTransform = m;
				k.audioSource = Build.Add<AudioSource>(root, a => a.playOnAwake = false);
				// There are two animators: modelAnimator on the Model child and containerAnimator
				// on the root. Scenes add states to each separately.
				k.modelAnimator = Build.Add<Animator>(model);
				k.containerAnimator = Build.Add<Animator>(root);
				set(k);
			});
		}

		/// <summary>A state machine behaviour for the character's clip events, as set on an animator state.</summary>
		public static CharacterStateMachine Events(CharacterType type, string onStart = "", string onEnd = "", AudioClip startClip = null)
		{
			// A fresh instance is made on each call, so no two animator states share one
			// configuration.
			var b = ScriptableObject.CreateInstance<CharacterStateMachine>();
			b.characterType = type;
			b.OnClipStartConfig.dataString = onStart;
			b.OnClipStartConfig.audioClip = startClip;
			b.OnClipEndConfig.dataString = onEnd;
			return b;
		}
	}
}
