// The host's typed commands, as a player's input on the frame loop.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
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
					case "click":
						if (parts.Length >= 4 && float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var cy)
							&& float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out var cx))
							return Click(string.Join(" ", parts.Skip(1).Take(parts.Length - 3)), new Vector2(cx, cy));
						return Click(string.Join(" ", parts.Skip(1)), Vector2.zero);
					case "drag":
						return Drag(string.Join(" ", parts.Skip(1).Take(parts.Length - 3)),
							new Vector2(float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture), float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture)));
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

		/// <summary>Where the object shows on the screen: a UI object's position is in screen pixels.</summary>
		static Vector2 ScreenPoint(GameObject go)
		{
			if (go.transform is RectTransform || Camera.main == null) return go.transform.position;
			return Camera.main.WorldToScreenPoint(go.transform.position);
		}

		/// <summary>A button's onClick; anything else gets a mouse press and release at its screen point plus the offset.</summary>
		static string Click(string name, Vector2 offset)
		{
			var go = Find(name);
			if (go == null) return "nothing named " + name + " on the screen\n";
			var button = go.GetComponent<Button>();
			if (button != null)
			{
				if (!button.interactable || !button.enabled) return name + " cannot be clicked now\n";
				button.onClick.Invoke();
				EngineHost.Run(EngineHost.FrameStep);
				return null;
			}
			var at = ScreenPoint(go) + offset;
			EngineHost.FeedMouse(at, true);
			EngineHost.FeedMouse(at, false);
			EngineHost.Run(3 * EngineHost.FrameStep);
			return null;
		}

		/// <summary>
		/// Presses the mouse on the object, moves it by the offset over a few frames and releases it;
		/// the drag handlers of the object (or the nearest parent that has one) hear it, as the
		/// event system sends them.
		/// </summary>
		static string Drag(string name, Vector2 offset)
		{
			var go = Find(name);
			if (go == null) return "nothing named " + name + " on the screen\n";
			var target = go.transform;
			while (target != null && target.GetComponent<IDragHandler>() == null && target.GetComponent<IEndDragHandler>() == null) target = target.parent;
			var start = ScreenPoint(go);
			const int steps = 10;
			EngineHost.FeedMouse(start, true);
			EngineHost.Frame();
			var data = new PointerEventData { position = start };
			if (target != null) foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
			for (int i = 1; i <= steps; i++)
			{
				var p = start + offset * (i / (float)steps);
				data = new PointerEventData { position = p, delta = p - data.position };
				EngineHost.FeedMouse(p, i < steps);
				if (target != null) foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(data);
				EngineHost.Frame();
			}
			if (target != null) foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
			EngineHost.Run(2 * EngineHost.FrameStep);
			return null;
		}
	}
}
