// The host's typed commands, as a player's input on the frame loop.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Commands
	{
		/// <summary>Runs one command line and returns what it prints.</summary>
		public static string Run(string line)
		{
			var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			try
			{
				switch (parts[0].ToLowerInvariant())
				{
					case "show": return Game.Show();
					case "wait": EngineHost.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); return null;
					case "quit": Application.Quit(); return null;
					case "press":
						EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
						EngineHost.Run(2 * EngineHost.FrameStep);
						return null;
					case "click": return Click(string.Join(" ", parts.Skip(1)));
					default: return "unknown command: " + parts[0] + "\n";
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				return "bad command: " + line + " (" + e.Message + ")\n";
			}
		}

		static GameObject Find(string name)
		{
			return EngineHost.AllSceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		static string Click(string name)
		{
			var go = Find(name);
			if (go == null) return "nothing named " + name + " on the screen\n";
			var button = go.GetComponent<Button>();
			if (button == null || !button.interactable || !button.enabled) return name + " is not a button that can be clicked\n";
			button.onClick.Invoke();
			EngineHost.Run(EngineHost.FrameStep);
			return null;
		}
	}
}
