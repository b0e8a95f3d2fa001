// The host's scene-building helpers: what the Unity editor's inspector would hold, set in code.
// Art is a blank placeholder with a name (and a length for a clip).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PRIVIVEX.Interactions;

namespace Host
{
	public static class Build
	{
		public static GameObject Node(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		public static GameObject UiNode(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
		{
			var c = go.AddComponent<T>();
			set?.Invoke(c);
			return c;
		}

		public static Text Label(string name, Transform parent, string text = "")
		{
			return Add<Text>(UiNode(name, parent), t => t.text = text);
		}

		public static Image Picture(string name, Transform parent, string sprite = null)
		{
			return Add<Image>(UiNode(name, parent), i => i.sprite = sprite == null ? null : Art.Sprite(sprite));
		}

		/// <summary>The event with a listener as the inspector holds it.</summary>
		public static T Persist<T>(T evt, Delegate listener) where T : UnityEventBase
		{
			evt.HostAddPersistentListener(listener);
			return evt;
		}

		/// <summary>A ToggleButton on a button, its sprites named name + the two suffixes, its toggledEvent listener as the inspector holds it.</summary>
		public static ToggleButton Toggle(string name, Transform parent, UnityAction toggled, string selectedSuffix, string deselectedSuffix, bool startSelected = false)
		{
			var button = Button(name, parent, null);
			return Add<ToggleButton>(button.gameObject, t =>
			{
				t.selectedSprite = Art.Sprite(name + selectedSuffix);
				t.deselectedSprite = Art.Sprite(name + deselectedSuffix);
				t.startSelected = startSelected;
				if (toggled != null) t.toggledEvent.HostAddPersistentListener(toggled);
			});
		}

		/// <summary>A button with an image, a label and its onClick listener as the inspector holds it.</summary>
		public static Button Button(string name, Transform parent, UnityAction onClick, string label = null, bool active = true)
		{
			var go = UiNode(name, parent, active);
			Add<Image>(go, i => i.sprite = Art.Sprite(name));
			var b = Add<Button>(go);
			if (onClick != null) b.onClick.HostAddPersistentListener(onClick);
			if (label != null) Label(name + "Label", go.transform, label);
			return b;
		}
	}

	/// <summary>Blank placeholders for the game's art.</summary>
	public static class Art
	{
		public static Sprite Sprite(string name) { return new Sprite { name = name }; }
		public static Material Material(string name) { return new Material((Shader)null) { name = name }; }
		public static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
		public static Material[] Materials(string prefix, int count)
		{
			var m = new Material[count];
			for (int i = 0; i < count; i++) m[i] = Material(prefix + i);
			return m;
		}
	}
}
