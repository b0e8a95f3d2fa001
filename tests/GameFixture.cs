using System.Linq;
using Host;
using PRIVIVEX;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the game anew for each test, with the session and stored preferences cleared.</summary>
	public abstract class GameTest
	{
		protected GameTest()
		{
			PlayerPrefs.DeleteAll();
			Settings.DeleteSession();
			Settings.DeleteLocation();
			Globals.currentScene = CALENDARSCENE.INTRO;
			DG.Tweening.DOTween.KillAll();
		}

		protected static GameObject Find(string name)
		{
			return EngineHost.AllSceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

		protected static void Run(float seconds) { EngineHost.Run(seconds); }

		/// <summary>Runs frames until the scene is loaded, at most the given game seconds.</summary>
		protected static void RunUntilScene(string scene, float seconds = 5f)
		{
			for (float t = 0; t < seconds && EngineHost.SceneName != scene; t += EngineHost.FrameStep) EngineHost.Frame();
			Assert.Equal(scene, EngineHost.SceneName);
			EngineHost.Frame();
		}

		protected static string Do(string command) { return Commands.Run(command); }
	}
}
