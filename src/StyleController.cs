/*
 * Dresses a character model from a set of integer style indexes. Each index picks a material from
 * the inspector-filled arrays in CustomMaterialStyles, and ApplyStyle assigns those materials to
 * the renderers in KidMeshRenderers and toggles which hair, brow, lash and skirt meshes are shown.
 * Start applies the indexes read back through Settings.Avatar, and SaveStyle writes a set there.
 * GetRandomStyleIndexes draws each index below the bound that GetMaxStyle gives. SaveStyle does
 * not repaint the model; ApplyStyle must run to show a new set.
 */
using UnityEngine;
using System;
using PRIVIVEX.Settings_Helper;

namespace PRIVIVEX
{
	namespace Character
	{
		using Avatar = Settings_Helper.Avatar;
		/// <summary>
		/// This class holds all the logic of styles that can be applied to the character.
		/// </summary>
		public class StyleController : MonoBehaviour
		{
			//Fill this in with mesh renderers in the inspector
			public KidMeshRenderers kidMeshRenderers;
			/// <summary>
			/// These are the renderer slots for the body parts; every field, and every element of
			/// the arrays, must be assigned, because ApplyStyle reaches each one.
			/// </summary>
			[Serializable]
			/// <summary>
			/// Holds the skinned mesh renderers that identify the availible body parts that styles can be applied to.
			/// </summary>
			public class KidMeshRenderers
			{
				public SkinnedMeshRenderer madonna;
				public SkinnedMeshRenderer shoulderPads;
				public SkinnedMeshRenderer body;
				public SkinnedMeshRenderer shoes;
				public SkinnedMeshRenderer head;
				//Face
				public SkinnedMeshRenderer leftUpperEyelid;
				public SkinnedMeshRenderer leftLowerEyelid;
				public SkinnedMeshRenderer leftEye;
				public SkinnedMeshRenderer leftCornea;
				public SkinnedMeshRenderer leftPupilFill;
				public SkinnedMeshRenderer rightUpperEyelid;
				public SkinnedMeshRenderer rightLowerEyelid;
				public SkinnedMeshRenderer rightEye;
				public SkinnedMeshRenderer rightCornea;
				public SkinnedMeshRenderer rightPupilFill;
				public SkinnedMeshRenderer upperTeeth;
				public SkinnedMeshRenderer lowerTeeth;

				/// <summary>
				/// One mesh per hair shape. ApplyStyle shows only the element whose index equals
				/// the hair style, with 4 and 8 shifted down by one, and hides the rest.
				/// </summary>
				public SkinnedMeshRenderer[] hair = new SkinnedMeshRenderer[8];
				public SkinnedMeshRenderer hands;
				public SkinnedMeshRenderer helmet;
				public SkinnedMeshRenderer boyEyebrows;
				public SkinnedMeshRenderer girlEyebrows;
				/// <summary>
				/// Girl lash variants. Only the lashContext element (hair - 4, capped at 3) is
				/// shown, so with the default length of 4 every hair index from 4 up selects one of
				/// them.
				/// </summary>
				public SkinnedMeshRenderer[] lEyelashGirl = new SkinnedMeshRenderer[4];
				public SkinnedMeshRenderer[] rEyelashGirl = new SkinnedMeshRenderer[4];
				public SkinnedMeshRenderer skirt;
				public SkinnedMeshRenderer jetpack;
				public SkinnedMeshRenderer keyPad;
				public SkinnedMeshRenderer goPro;
				public SkinnedMeshRenderer flashLight;
				public SkinnedMeshRenderer flashLightGlass;
				public SkinnedMeshRenderer[] pouch = new SkinnedMeshRenderer[6];
				public SkinnedMeshRenderer visor;
			}
			[Serializable]
			/// <summary>
			/// Holds the materials that are used for the different styleItems.
			/// </summary>
			public class CustomMaterialStyles
			{
				/// <summary>
				/// SUIT colours the suit parts, shoes and helmet; FACE colours the head, eyelids
				/// and teeth; HAIR colours the hair, brows, lashes and both eyes; JETPACK colours
				/// the jetpack. GetMaxStyle reports these lengths as the style ranges.
				/// </summary>
				public Material[] SUIT;
				public Material[] FACE;
				public Material[] HAIR;
				public Material[] JETPACK;
			}
			public CustomMaterialStyles customMaterialStyles;
			/// <summary>
			/// These fixed materials are applied on every ApplyStyle whatever the indexes are:
			/// cornea and pupil on both eyes, addOns on keyPad, goPro, flashLight and the pouch
			/// pieces, and addOnsglass on flashLightGlass and visor.
			/// </summary>
			public Material cornea;
			public Material pupil;
			public Material addOns;
			public Material addOnsglass;

			[Serializable]
			/// <summary>
			/// This is just a visualization helper to see what materials and their references go where and what's common across all meshrenderers
			/// </summary>
			public class MaterialCommon
			{
				public Material cornea;
				public Material pupil;
				public Material addOns;
				public Material addOnsglass;
			}

			private void Start ()
			{//by default, always apply the last saved style to the model upon startup.
				ApplyStyle(GetSavedStyle());
			}

			/// <summary>
			/// Gets the max number of styles for a particular item.
			/// </summary>
			/// <returns>The max style.</returns>
			/// <param name="styleId">Style identifier.</param>
			public int GetMaxStyle (Settings_Helper.Avatar.STYLE styleId)
			{
				// Returns an exclusive upper bound for a style index, which fits Random.Range(int,
				// int) because it never returns its max; for example PANTS gives 2, so pants is 0
				// or 1. Shoes and helmet share the SUIT length and eyes the HAIR length because
				// ApplyStyle reads those arrays for them. Any other style gives -1.
				switch (styleId) {
					case Avatar.STYLE.SUIT:
						return customMaterialStyles.SUIT.Length;
					case Avatar.STYLE.SKIN:
						return customMaterialStyles.FACE.Length;
					case Avatar.STYLE.PANTS:
						return 2;
					case Avatar.STYLE.SHOES:
						return customMaterialStyles.SUIT.Length;
					case Avatar.STYLE.HELMET:
						return customMaterialStyles.SUIT.Length;
					case Avatar.STYLE.HAIR:
						return customMaterialStyles.HAIR.Length;
					case Avatar.STYLE.EYES:
						return customMaterialStyles.HAIR.Length;
					case Avatar.STYLE.JETPACK:
						return customMaterialStyles.JETPACK.Length;
					default:
						return -1;
				}
			}

			/// <summary>
			/// Only hands each index to Settings.Avatar.SetStyle; the model does not change until
			/// ApplyStyle runs, and GetSavedStyle reads the same keys back.
			/// </summary>
			public void SaveStyle (StyleIndexes styleIndexes)
			{
				//take a set of indexes and apply them to the character.
				Settings.Avatar.SetStyle(Avatar.STYLE.SUIT, styleIndexes.suit);
				Settings.Avatar.SetStyle(Avatar.STYLE.SKIN, styleIndexes.skin);
				Settings.Avatar.SetStyle(Avatar.STYLE.PANTS, styleIndexes.pants);
				Settings.Avatar.SetStyle(Avatar.STYLE.SHOES, styleIndexes.shoes);
				Settings.Avatar.SetStyle(Avatar.STYLE.HELMET, styleIndexes.helmet);
				Settings.Avatar.SetStyle(Avatar.STYLE.HAIR, styleIndexes.hair);
				Settings.Avatar.SetStyle(Avatar.STYLE.EYES, styleIndexes.eyes);
				Settings.Avatar.SetStyle(Avatar.STYLE.JETPACK, styleIndexes.jetpack);
			}

			/// <summary>
			/// When every material array is non-empty, each draw lies in [0, length) of the array
			/// that ApplyStyle indexes for that style, so the result can go straight to ApplyStyle.
			/// </summary>
			public StyleIndexes GetRandomStyleIndexes ()
			{
				StyleIndexes styleIndexes = new StyleIndexes();
				styleIndexes.suit = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.SUIT));
				styleIndexes.skin = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.SKIN));
				styleIndexes.pants = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.PANTS));
				styleIndexes.shoes = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.SHOES));
				styleIndexes.helmet = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.HELMET));
				styleIndexes.hair = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.HAIR));
				styleIndexes.eyes = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.EYES));
				styleIndexes.jetpack = UnityEngine.Random.Range(0, GetMaxStyle(Avatar.STYLE.JETPACK));
				return styleIndexes;
			}

			/// <summary>
			/// Start passes this to ApplyStyle, so the stored values must fit the current material
			/// arrays.
			/// </summary>
			public StyleIndexes GetSavedStyle ()
			{
				StyleIndexes styleIndexes = new StyleIndexes();
				styleIndexes.suit = Settings.Avatar.GetStyle(Avatar.STYLE.SUIT);
				styleIndexes.skin = Settings.Avatar.GetStyle(Avatar.STYLE.SKIN);
				styleIndexes.pants = Settings.Avatar.GetStyle(Avatar.STYLE.PANTS);
				styleIndexes.shoes = Settings.Avatar.GetStyle(Avatar.STYLE.SHOES);
				styleIndexes.helmet = Settings.Avatar.GetStyle(Avatar.STYLE.HELMET);
				styleIndexes.hair = Settings.Avatar.GetStyle(Avatar.STYLE.HAIR);
				styleIndexes.eyes = Settings.Avatar.GetStyle(Avatar.STYLE.EYES);
				styleIndexes.jetpack = Settings.Avatar.GetStyle(Avatar.STYLE.JETPACK);
				return styleIndexes;
			}

			public void ApplyStyle (StyleIndexes styleIndexes)
			{	//1 is boy 2 is girl
				// Hair styles 0–3 count as boy heads (1) and 4 and up as girl heads (2); this
				// decides which brows are shown and whether lashes appear. For example, hair 5
				// gives 2.
				int headgenderID = styleIndexes.hair < 4 ? 1 : 2;
				//Suit
				setMeshToMaterialID(kidMeshRenderers.body, customMaterialStyles.SUIT[styleIndexes.suit]);
				setMeshToMaterialID(kidMeshRenderers.hands, customMaterialStyles.SUIT[styleIndexes.suit]);
				// The skirt gets the suit material even when it will be hidden. The
				// SetActive(pants == 1) below runs after this, so it decides visibility and also
				// undoes a deactivation caused by a null suit material.
				setMeshToMaterialID(kidMeshRenderers.skirt, customMaterialStyles.SUIT[styleIndexes.suit]);
				setMeshToMaterialID(kidMeshRenderers.madonna, customMaterialStyles.SUIT[styleIndexes.suit]);
				setMeshToMaterialID(kidMeshRenderers.shoulderPads, customMaterialStyles.SUIT[styleIndexes.suit]);
				//Face
				setMeshToMaterialID(kidMeshRenderers.head, customMaterialStyles.FACE[styleIndexes.skin]);
				setMeshToMaterialID(kidMeshRenderers.leftUpperEyelid, customMaterialStyles.FACE[styleIndexes.skin]);
				setMeshToMaterialID(kidMeshRenderers.leftLowerEyelid, customMaterialStyles.FACE[styleIndexes.skin]);
				setMeshToMaterialID(kidMeshRenderers.rightUpperEyelid, customMaterialStyles.FACE[styleIndexes.skin]);
				setMeshToMaterialID(kidMeshRenderers.rightLowerEyelid, customMaterialStyles.FACE[styleIndexes.skin]);
				setMeshToMaterialID(kidMeshRenderers.upperTeeth, customMaterialStyles.FACE[styleIndexes.skin]);
				setMeshToMaterialID(kidMeshRenderers.lowerTeeth, customMaterialStyles.FACE[styleIndexes.skin]);

				//Skirt
				kidMeshRenderers.skirt.gameObject.SetActive(styleIndexes.pants == 1);
				//Shoes
				setMeshToMaterialID(kidMeshRenderers.shoes, customMaterialStyles.SUIT[styleIndexes.shoes]);
				//Helmet
				setMeshToMaterialID(kidMeshRenderers.helmet, customMaterialStyles.SUIT[styleIndexes.helmet]);
				//Hair
				for (int i = 0; i < kidMeshRenderers.hair.Length; i++) {
					SkinnedMeshRenderer hairPiece = kidMeshRenderers.hair[i];
					//hack: any hair index higher than 3 is gonna have different obj hair, but we want it to be uniform in the app
					int hairContex = styleIndexes.hair;
					// Hair 4 and 8 reuse the mesh one below them, so hair 4 shows element 3 and
					// hair 8 shows element 7, while the material still comes from HAIR[hair]. Any
					// other value shows the element with the same index.
					if (styleIndexes.hair == 4 || styleIndexes.hair == 8) {
						hairContex--;
					} 
					if (i == hairContex) {
						// The piece is activated before its material is set, so a null HAIR entry
						// makes setMeshToMaterialID switch it back off.
						hairPiece.gameObject.SetActive(true);
						setMeshToMaterialID(hairPiece, customMaterialStyles.HAIR[styleIndexes.hair]);
					} else {
						hairPiece.gameObject.SetActive(false);
					}
				}
				//Brows and Lashes 
				//1 is boy 2 is girl

				if (headgenderID == 1) {
					kidMeshRenderers.boyEyebrows.gameObject.SetActive(true);
					setMeshToMaterialID(kidMeshRenderers.boyEyebrows, customMaterialStyles.HAIR[styleIndexes.hair]);
					kidMeshRenderers.girlEyebrows.gameObject.SetActive(false);
					for (int i = 0; i < kidMeshRenderers.lEyelashGirl.Length; i++) {
						SkinnedMeshRenderer lashPiece = kidMeshRenderers.lEyelashGirl[i];
						lashPiece.gameObject.SetActive(false);
					}
					for (int i = 0; i < kidMeshRenderers.rEyelashGirl.Length; i++) {
						SkinnedMeshRenderer lashPiece = kidMeshRenderers.rEyelashGirl[i];
						lashPiece.gameObject.SetActive(false);
					}
				} else if (headgenderID == 2) {
					kidMeshRenderers.boyEyebrows.gameObject.SetActive(false);
					kidMeshRenderers.girlEyebrows.gameObject.SetActive(true);
					setMeshToMaterialID(kidMeshRenderers.girlEyebrows, customMaterialStyles.HAIR[styleIndexes.hair]);
					//lash hardcoded to match the hair
					int lashContext = styleIndexes.hair - 4;
					// Maps hair to a lash slot: 4→0, 5→1, 6→2, 7→3, and 8 or higher is capped at
					// 3. This branch only runs for hair ≥ 4, so the value is never negative.
					if (lashContext > 3) {
						lashContext = 3;
					}
					for (int i = 0; i < kidMeshRenderers.lEyelashGirl.Length; i++) {
						SkinnedMeshRenderer lashPiece = kidMeshRenderers.lEyelashGirl[i];
						if (i == lashContext) {
							lashPiece.gameObject.SetActive(true);
							setMeshToMaterialID(lashPiece, customMaterialStyles.HAIR[styleIndexes.hair]);
						} else {
							lashPiece.gameObject.SetActive(false);
						}
					}
					for (int i = 0; i < kidMeshRenderers.rEyelashGirl.Length; i++) {
						SkinnedMeshRenderer lashPiece = kidMeshRenderers.rEyelashGirl[i];
						if (i == lashContext) {
							lashPiece.gameObject.SetActive(true);
							setMeshToMaterialID(lashPiece, customMaterialStyles.HAIR[styleIndexes.hair]);
						} else {
							lashPiece.gameObject.SetActive(false);
						}
					}
				}
				//Face Eyes Set Right and Left
				setMeshToMaterialID(kidMeshRenderers.leftEye, customMaterialStyles.HAIR[styleIndexes.eyes]);
				setMeshToMaterialID(kidMeshRenderers.rightEye, customMaterialStyles.HAIR[styleIndexes.eyes]);
				//Jetpack
				setMeshToMaterialID(kidMeshRenderers.jetpack, customMaterialStyles.JETPACK[styleIndexes.jetpack]);
				//Addons Set
				setMeshToMaterialID(kidMeshRenderers.keyPad, addOns);
				setMeshToMaterialID(kidMeshRenderers.goPro, addOns);
				setMeshToMaterialID(kidMeshRenderers.flashLight, addOns);
				setMeshToMaterialID(kidMeshRenderers.flashLightGlass, addOnsglass);
				setMeshToMaterialID(kidMeshRenderers.visor, addOnsglass);
				
				foreach (SkinnedMeshRenderer item in kidMeshRenderers.pouch) {
					setMeshToMaterialID(item, addOns);
				}
				//Face Cornea and Pupils Right and Left
				setMeshToMaterialID(kidMeshRenderers.leftCornea, cornea);
				setMeshToMaterialID(kidMeshRenderers.leftPupilFill, pupil);
				setMeshToMaterialID(kidMeshRenderers.rightCornea, cornea);
				setMeshToMaterialID(kidMeshRenderers.rightPupilFill, pupil);
			}
			//Sets the Mesh to a target material 
			private void setMeshToMaterialID (SkinnedMeshRenderer meshRenderer, Material targetMaterial)
			{
				//this is a fallback for if the materials list is incorrectly set.
				if (targetMaterial == null) {
					// A null entry in a material array, or a null fixed material, hides the part
					// instead of leaving its previous material on it.
					meshRenderer.gameObject.SetActive(false);
				} else {
					// Assigns the shared asset rather than a per-renderer material copy. Nothing
					// here reactivates an object; a part switched off by a null material stays off
					// unless the hair, brow, lash or skirt toggles in ApplyStyle turn it on.
					meshRenderer.sharedMaterial = targetMaterial;
				}
			}
		}

		//utility class for holding the profile data.
		public class StyleIndexes
		{
			/// <summary>
			/// ApplyStyle uses these fields as indexes into the CustomMaterialStyles arrays, except
			/// pants, which acts as a flag where 1 shows the skirt.
			/// </summary>
			public int suit;
			public int skin;
			public int pants;
			public int shoes;
			public int helmet;
			public int hair;
			public int eyes;
			public int jetpack;
		}

	}
}
