// The INTERNAL_SCENE_LOADER scene as the editor holds it.
using PRIVIVEX.InternalSceneLoader;
using UnityEngine;

namespace Host.Scenes
{
	public static class Loader
	{
		public static void Build()
		{
			// Host.Build is written in full because inside this class Build names this method; the
			// fill picture and status label are made first so the controller can be handed both.
			var canvas = Host.Build.UiNode("Canvas");
			var fill = Host.Build.Picture("LoadingFill", canvas.transform, "loading_bar");
			var status = Host.Build.Label("LoadingStatus", canvas.transform);
			Host.Build.Add<SceneLoaderController>(Host.Build.Node("SceneLoader"), c =>
			{
				c.fillImage = fill;
				c.status = status;
				c.maxDots = 3;
				c.dotWaitUpdate = 0.25f;
			});
		}
	}
}
