// Registers the game's scenes by the names the code loads, and reads what the screen holds.
using System.Linq;
using System.Text;
using PRIVIVEX;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Game
	{
		/// <summary>Registers every scene; the build order puts the loader first.</summary>
		public static void Register()
		{
			EngineHost.RegisterScene(Globals.INTERNAL_SCENE_LOADER, Scenes.Loader.Build);
			EngineHost.RegisterScene("INTRO", Scenes.Intro.Build);
			EngineHost.RegisterScene("HOME", Scenes.Home.Build);
			EngineHost.RegisterScene("AVATAR", Scenes.Avatar.Build);
			EngineHost.RegisterScene("SIMTOOL", Scenes.SimTool.Build);
			EngineHost.RegisterScene("RUNNER", Scenes.Runner.Build);
			Scenes.Missions.Register();
			EngineHost.RegisterResource("Ji/SimTool/CalendarToolPrefab", Scenes.Calendar.Build());
			EngineHost.RegisterResource(Scenes.Simulations.Path, Scenes.Simulations.Build());
			EngineHost.RegisterScene("EARNED_POWERUP", Scenes.EarnedPowerup.Build);
		}

		/// <summary>Starts the game as the player does: the loader scene, then one frame.</summary>
		public static void Start()
		{
			EngineHost.Reset();
			Register();
			EngineHost.LoadNow(Globals.INTERNAL_SCENE_LOADER);
			EngineHost.Frame();
		}

		/// <summary>The scene's name and each active Text, Image, collider in the main camera's view and playing sound.</summary>
		public static string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene " + EngineHost.SceneName);
			foreach (var go in EngineHost.AllSceneObjects().Where(g => g.activeInHierarchy))
			{
				var text = go.GetComponent<Text>();
				if (text != null && text.enabled) sb.AppendLine("  text  " + go.name + ": " + text.text.Replace("\n", "\\n"));
				var image = go.GetComponent<Image>();
				if (image != null && image.enabled)
					sb.AppendLine("  image " + go.name + (image.sprite != null ? " [" + image.sprite.name + "]" : "") + (image.fillAmount < 1f ? " fill " + image.fillAmount.ToString("0.00") : ""));
				foreach (var collider in go.GetComponents<Collider>())
				{
					if (!collider.enabled || Camera.main == null) continue;
					var at = Camera.main.WorldToScreenPoint(collider.bounds.center);
					if (at.z > 0 && at.x >= 0 && at.x <= Screen.width && at.y >= 0 && at.y <= Screen.height)
						sb.AppendLine("  object " + go.name + " at " + Mathf.RoundToInt(at.x) + ", " + Mathf.RoundToInt(at.y) + " depth " + at.z.ToString("0.0"));
				}
				var audio = go.GetComponent<AudioSource>();
				if (audio != null && audio.isPlaying) sb.AppendLine("  sound " + go.name + ": " + audio.clip.name + " volume " + audio.volume.ToString("0.00"));
			}
			return sb.ToString();
		}
	}
}
