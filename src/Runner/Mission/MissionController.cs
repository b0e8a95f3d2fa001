/*
 * Base for the per-mission controllers. CommonVisualSetup must run first: it stores the game
 * controller, builds name-keyed lookups of collectible textures and clips, assembles the pool
 * arrays from the mission's own AdditionalPoolSetup plus four shared pools, and caches the camera
 * animator. Subclasses supply visuals, track pools, the ending and per-loop changes through the
 * abstract members. The shared helpers resolve config keys to assets, route question IDs to the
 * game controller and advance the mission cycle through the loader scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PRIVIVEX.Utils;
using PRIVIVEX.Character;
using SimpleJSON;

namespace PRIVIVEX.Runner.Mission {
	public abstract class MissionController : MonoBehaviour {

		[Serializable]
		public class CollectibleAssets {
			public Texture2D[] allTextures;
			public AudioClip[] allAudioClips;

			public Dictionary<string, AudioClip> audioClips;
			public Dictionary<string, Texture2D> textures;

			/// <summary>
			/// Keys are asset names, and if two assets share a name the later one in the array
			/// wins. The getters below rely on these dictionaries having been built.
			/// </summary>
			public void Setup () {
				audioClips = new Dictionary<string, AudioClip> ();
				textures = new Dictionary<string, Texture2D> ();

				foreach (Texture2D tex in allTextures) {
					textures [tex.name] = tex;
				}

				foreach (AudioClip clip in allAudioClips) {
					audioClips [clip.name] = clip;
				}
			}
		}

		public CollectibleAssets collectibleAssets;

		public Camera camera;
		public GameController gameController;

		public MultiWeightedObjectPool obstaclePool;
		public MultiWeightedObjectPool collectiblesPool;
		public MultiWeightedObjectPool decorationsPool;
		public MultiWeightedObjectPool questionHeadersPool;
		public Animator[] environmentAnimators;
		public Intro.IntroController intro;

		[HideInInspector]
		public MultiWeightedObjectPool[] allObjectPools;
		[HideInInspector]
		public MultiWeightedObjectPool[] nonTrackObjectPools;

		public TextAsset jsonConfigText;
		[HideInInspector]
		public JSONClass jsonConfig;

		public int timerDisplayAmount;
		public bool timerReverse;
		public float skySpeedMultiplier;

		[HideInInspector]
		public Animator cameraAnimator;

		public abstract void VisualSetup ();
		public abstract void PlayEnding ();
		public abstract MultiWeightedObjectPool[] AdditionalPoolSetup ();
		public abstract MultiWeightedObjectPool GetTrackPool ();

		public abstract void CustomAnimatorMessage (string message);

		public abstract void GameLoopModify ();

		public abstract void updatePowerup (POWERUP pType);

		public void CommonVisualSetup (GameController _gameController) {
			gameController = _gameController;

			intro.gameController = _gameController;

			// Set up shared collectible assets
			if (!gameController.debugSettings.noCollectibles)
				collectibleAssets.Setup ();

			// Set up shared pools
			nonTrackObjectPools = new MultiWeightedObjectPool[] {
				obstaclePool,
				collectiblesPool,
				decorationsPool,
				questionHeadersPool
			};

			// Mission pools come first, then obstacles, collectibles, decorations and question
			// headers; for the day mission that is two plus four, six entries, with its track
			// pools at indices 0 and 1.
			MultiWeightedObjectPool[] additionalPools = AdditionalPoolSetup ();
			allObjectPools = new MultiWeightedObjectPool[additionalPools.Length + nonTrackObjectPools.Length];
			additionalPools.CopyTo(allObjectPools, 0);
			nonTrackObjectPools.CopyTo(allObjectPools, additionalPools.Length);

			// Cache the animator once
			cameraAnimator = camera.GetComponent<Animator> ();
		}

		/// <summary>
		/// Default track length; subclasses such as the day mission override it.
		/// </summary>
		public virtual float trackLength { get { return 40f; } }

		public void startQuestion (string questionId) {
			gameController.questions.SetQuestion (questionId);
		}

		public void parseJsonConfig () {
			parseJsonConfig (jsonConfigText);
		}

		public void parseJsonConfig (TextAsset targetConfigText) {
		}

		/// <summary>
		/// The missions cycle day to week to month to year and back to day. The runner scene is
		/// then reloaded through the loader, the next mission from its start.
		/// </summary>
		public void nextMission () {
			switch (Globals.currentMission) {
				case MISSION.DAY:
					Globals.currentMission = MISSION.WEEK;
					break;
				case MISSION.WEEK:
					Globals.currentMission = MISSION.MONTH;
					break;
				case MISSION.MONTH:
					Globals.currentMission = MISSION.YEAR;
					break;
				case MISSION.YEAR:
					Globals.currentMission = MISSION.DAY;
					break;
				// Any other mission value stays unchanged, but the scene still reloads.
				default:
					break;
			}
			Globals.runnerStartTime = 0;
			Globals.currentScene = CALENDARSCENE.RUNNER;
			SceneManager.LoadScene ("INTERNAL_SCENE_LOADER");
		}

		/// <summary>
		/// Walks a JSON tree collecting asset names: a key containing "tex" adds its value to
		/// textureList, otherwise one containing "aud" adds it to audioList, each name only once.
		/// Every value is then passed to the JSONNode overload, so nested objects and arrays are
		/// searched too.
		/// </summary>
		private void loadMediaFromNode (JSONClass node, ref List<string> audioList, ref List<string> textureList) {
			foreach (string key in node.Keys) {
				if (key.IndexOf ("tex") != -1) {
					if (!textureList.Contains(node[key])) {
						textureList.Add (node [key]);
					}
				} else if (key.IndexOf ("aud") != -1) {
					if (!audioList.Contains(node[key])) {
						audioList.Add (node [key]);
					}
				}

				loadMediaFromNode (node [key], ref audioList, ref textureList);
			}
		}
		private void loadMediaFromNode (JSONArray node, ref List<string> audioList, ref List<string> textureList) {
			foreach (JSONNode child in node.Childs) {
				loadMediaFromNode (child, ref audioList, ref textureList);
			}
		}
		/// <summary>
		/// Dispatches on the node's runtime type; plain values end the recursion.
		/// </summary>
		private void loadMediaFromNode (JSONNode node, ref List<string> audioList, ref List<string> textureList) {
			if (node is JSONArray) {
				loadMediaFromNode ((node as JSONArray), ref audioList, ref textureList);
			} else if (node is JSONClass) {
				loadMediaFromNode ((node as JSONClass), ref audioList, ref textureList);
			} else {
				// Is a number or boolean or something else.
			}
		}

		public string getAssetBundleName () {
			return jsonConfig ["bundleId"].Value;
		}

		//get list
		public List<string> getListFromJsonArray (JSONArray jsonArray) {
			List<string> list = new List<string> ();
			// Each element is converted to its string value, in array order.
			foreach (string value in jsonArray) {
				list.Add (value);
			}
			return list;
		}

		// Getters for common media types
		public AudioClip getAudioClip (JSONClass jsonConfig, string clipName) {
			// Two-step lookup: the config key yields an asset name, which is then resolved in the
			// collectible dictionaries. A missing key or asset logs an error and returns null.
			if (jsonConfig[clipName] == null) {
				Debug.LogErrorFormat ("NO CONFIGURED AUDIO CLIP {0}", clipName);
				return null;
			}
			return this.getAudioClip (jsonConfig [clipName]);
		}
		public AudioClip getAudioClip (string assetName) {
			if (!collectibleAssets.audioClips.ContainsKey (assetName)) {
				Debug.LogErrorFormat ("NO AUDIO ASSET: {0}", assetName);
				return null;
			}
			return collectibleAssets.audioClips [assetName];
		}

		/// <summary>
		/// Same two-step lookup as getAudioClip, against the texture dictionary.
		/// </summary>
		public Texture2D getTexture (JSONClass jsonConfig, string texName) {
			if (jsonConfig[texName] == null) {
				Debug.LogErrorFormat ("NO CONFIGURED TEXTURE {0}", texName);
				return null;
			}
			return this.getTexture (jsonConfig[texName]);
		}
		public Texture2D getTexture (string assetName) {
			if (!collectibleAssets.textures.ContainsKey (assetName)) {
				Debug.LogErrorFormat ("NO TEXTURE ASSET: {0}", assetName);
				return null;
			}
			return collectibleAssets.textures [assetName];
		}
	}
}
