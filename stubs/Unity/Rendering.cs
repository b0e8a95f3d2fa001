// Stand-in for the Unity engine's lighting settings and asset bundles. Nothing is lit or drawn,
// and no bundle file can be read: a load finishes at once with no bundle.
using System;

namespace UnityEngine
{
	public static class RenderSettings
	{
		public static float ambientIntensity = 1f;
	}

	public static class DynamicGI
	{
		public static void UpdateEnvironment() { }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class AssetBundle : Object
	{
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest { isDone = true, progress = 1f };
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			return new AssetBundleRequest { isDone = true, progress = 1f, allAssets = new Object[0] };
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object[] allAssets { get; internal set; }
	}
}
