using UnityEngine;
using System.Collections.Generic;

namespace PRIVIVEX
{
	namespace AssetBundles
	{
		/// <summary>
		/// Holds the assets of a loaded AssetBundle sorted by type and keyed by their names.
		/// </summary>
		public class AssetBundleObjects
		{
			public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
			public Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
			public Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
			public Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();

			/// <summary>
			/// Adds an asset to the collection that matches its type.
			/// </summary>
			public void Add( Object obj )
			{
				// Dictionary.Add throws on a duplicate name within one type. Each type has its own
				// dictionary, so a sprite and a texture can share a name.
				if (obj is Sprite) {
					sprites.Add(obj.name, obj as Sprite);
				} else if (obj is Texture2D) {
					textures.Add(obj.name, obj as Texture2D);
				} else if (obj is AudioClip) {
					audioClips.Add(obj.name, obj as AudioClip);
				} else if (obj is TextAsset) {
					texts.Add(obj.name, obj as TextAsset);
				} else {
					Debug.LogWarning("Unknown asset type! " + obj.name);
				}
			}
		}
	}
}
