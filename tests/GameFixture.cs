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

		/// <summary>Game time without the wall clock's pacing.</summary>
		protected static void Run(float seconds) { for (float t = 0; t < seconds; t += EngineHost.FrameStep) EngineHost.Frame(); }

		/// <summary>Runs frames until the scene is loaded, at most the given game seconds.</summary>
		protected static void RunUntilScene(string scene, float seconds = 5f)
		{
			for (float t = 0; t < seconds && EngineHost.SceneName != scene; t += EngineHost.FrameStep) EngineHost.Frame();
			Assert.Equal(scene, EngineHost.SceneName);
			EngineHost.Frame();
		}

		protected static string Do(string command) { return Commands.Run(command); }

		/// <summary>Runs frames until the condition holds, at most the given game seconds.</summary>
		protected static void RunUntil(System.Func<bool> done, float seconds = 10f)
		{
			for (float t = 0; t < seconds && !done(); t += EngineHost.FrameStep) EngineHost.Run(EngineHost.FrameStep);
			Assert.True(done());
		}

		/// <summary>Game time without the wall clock's pacing until the condition holds, for waits nothing outside the game races.</summary>
		protected static void Until(System.Func<bool> done, float seconds)
		{
			for (float t = 0; t < seconds && !done(); t += EngineHost.FrameStep) EngineHost.Frame();
			Assert.True(done());
		}

		/// <summary>Starts the Services stand-in in this process once, and points the game's hosts at it.</summary>
		protected static void UseServices()
		{
			lock (typeof(GameTest))
			{
				if (servicesUrl == null)
				{
					var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
					probe.Start();
					servicesUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
					probe.Stop();
					new System.Threading.Thread(() => JiServices.Program.Main(new[] { servicesUrl })) { IsBackground = true }.Start();
					System.Threading.Thread.Sleep(500);
				}
			}
			System.Environment.SetEnvironmentVariable("JI_SERVICES_URL", servicesUrl);
		}
		static string servicesUrl;

		/// <summary>Starts the game at the HOME scene, as the loader brings it up.</summary>
		protected static void StartHome()
		{
			Globals.currentScene = CALENDARSCENE.HOME;
			Game.Start();
			RunUntilScene("HOME");
		}

		protected static bool Active(string name) { return Find(name) != null; }
		protected static string TextOf(string name) { return Find(name).GetComponent<UnityEngine.UI.Text>().text; }
	}
}
