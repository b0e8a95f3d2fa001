using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using PRIVIVEX.Events;

namespace PRIVIVEX
{
	namespace AssetBundles
	{

		/// <summary>
		/// This will load AssetBundles and hold them in memory, you can then Free() their assets when you're done using them.
		/// Bundles are to be created and delivered by our great art team! 
		/// </summary>
		public class AssetBundleLoader : MonoBehaviour
		{				
			private AssetBundle _bundle;
			private AssetBundleObjects _objects;
			public UnityEvent OnLoaded;
			[Tooltip("will be between 0-100")]
			public UnityEventFloat OnTotalProgress;
			
			/// <summary>
			/// The platform folder is fixed, so bundles must sit under
			/// StreamingAssets/AssetBundles/StandaloneWindows/&lt;name&gt;.
			/// </summary>
			public void Load( string bundleName )
			{
				//hardcoded to our build platform for now.
				string platform = "StandaloneWindows";
				StartCoroutine( LoadAssetBundle( bundleName, platform ) );
			}
			/// <summary>
			/// Objects that are in the assetbundle, ie Sprite's, Text, and AudioClips
			/// </summary>
			/// <value>The objects.</value>
			public AssetBundleObjects objects{
				get{
					return _objects;
				}
			}
			/// <summary>
			/// Free the _bundle and the _objects that are currently in memory.
			/// </summary>
			public void Free()
			{
				// Unload(true) also destroys assets already loaded from the bundle, so anything
				// taken from objects becomes invalid. Once loading has unloaded the bundle with
				// false, the assets it kept are destroyed here one by one.
				if (_bundle != null) {
					_bundle.Unload(true);
					_bundle = null;
				}
				if (_objects != null) {
					foreach (Object asset in _objects.sprites.Values) Destroy(asset);
					foreach (Object asset in _objects.textures.Values) Destroy(asset);
					foreach (Object asset in _objects.audioClips.Values) Destroy(asset);
					foreach (Object asset in _objects.texts.Values) Destroy(asset);
				}
				_objects = null;
			}
			IEnumerator LoadAssetBundle( string packageName, string buildTarget )
			{
				// The previous bundle is released before the new one loads, so only one bundle is
				// held at a time.
				Free();

				string targetPath = System.IO.Path.Combine(Application.streamingAssetsPath, "AssetBundles");
				targetPath = System.IO.Path.Combine(targetPath, buildTarget);
				targetPath = System.IO.Path.Combine(targetPath, packageName);
				Debug.Log("Loading bundle from " + targetPath);
				// load our new AssetBundle from file.
				AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync( targetPath );
				while( !bundleLoadRequest.isDone )
				{
					// Progress runs 0-33 while the file loads, 33-34 while assets load and 34-100
					// while they are sorted. For example, asset 5 of 10 reports 34 + 0.5 * 66 =
					// 67.
					if (OnTotalProgress != null)
						OnTotalProgress.Invoke(bundleLoadRequest.progress * 33);

					yield return null;
				}
				// our new AssetBundle is now available in the request object.
				_bundle = bundleLoadRequest.assetBundle;
				if( _bundle == null )
				{
					// Throwing ends the coroutine, so OnLoaded is never invoked for a failed load.
					throw new UnityException( "Failed to load AssetBundle!" );
				}
				// start loading all the assets from the AssetBundle.
				AssetBundleRequest assetsLoadRequest = _bundle.LoadAllAssetsAsync();
				while( !assetsLoadRequest.isDone )
				{
					if (OnTotalProgress != null)
						OnTotalProgress.Invoke(33 + assetsLoadRequest.progress * 1);

					yield return null;
				}
				
				_objects = new AssetBundleObjects();
				
				//Next we go through all the loaded assets and add them to our _objects
				for (int i = 0; i < assetsLoadRequest.allAssets.Length; i++)
				{
					if (OnTotalProgress != null)
					{
						float x = (float)i / assetsLoadRequest.allAssets.Length;
						OnTotalProgress.Invoke(34 + (x * 66));
					}
					_objects.Add(assetsLoadRequest.allAssets[i]);
					// Adding one asset per frame spreads the work and lets progress updates show.
					yield return null;
				}
				// Unload(false) releases the bundle data but keeps the loaded assets alive in
				// _objects.
				_bundle.Unload(false);

				//Event
				if (OnLoaded != null) 
				{
					OnLoaded.Invoke ();
				}

			}
			
		}
	}
}
