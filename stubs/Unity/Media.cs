// Stand-in for the Unity engine's assets and renderers: silent audio (a clip has a name, a
// length and a frequency), materials, meshes, sprites, textures, text assets and renderers.
// Nothing is heard or drawn.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public float length { get { return frequency == 0 ? 0 : samples / (float)frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	/// <summary>Plays silently: isPlaying holds until the clip's length has passed.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		float startedAt = -1f;
		void OnEnable() { if (playOnAwake && clip != null) Play(); }

		float Elapsed { get { return (Time.time - startedAt) * Mathf.Abs(pitch); } }

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0 || clip == null || !isActiveAndEnabled) return false;
				return loop || Elapsed < clip.length;
			}
		}
		public float time { get { return startedAt < 0 || clip == null ? 0 : loop ? Elapsed % Mathf.Max(clip.length, 1e-6f) : Mathf.Min(Elapsed, clip.length); } }
		public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } }

		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1f; }
		public void PlayOneShot(AudioClip oneShot) { Debug.Log("audio: one shot " + (oneShot == null ? "null" : oneShot.name)); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { PlayOneShot(oneShot); }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; color = source.color; shader = source.shader; mainTexture = source.mainTexture; }
		readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetFloat(string name, float value) { properties[name] = value; }
	}

	public class Mesh : Object { }

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		/// <summary>The box of the mesh in the object's own space; the host sets it (no meshes are loaded).</summary>
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		/// <summary>The world box around localBounds' corners as the transform places them.</summary>
		public Bounds bounds
		{
			get
			{
				var b = new Bounds(transform.TransformPoint(localBounds.min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? localBounds.min.x : localBounds.max.x, (i & 2) == 0 ? localBounds.min.y : localBounds.max.y, (i & 4) == 0 ? localBounds.min.z : localBounds.max.z)));
				return b;
			}
		}
		/// <summary>Reading material gives this renderer its own copy, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = false; }
		}
		bool ownMaterial;
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
	}
}

namespace UnityEngine
{
	/// <summary>The immediate-mode GUI: nothing is drawn, so no GUI button is ever pressed.</summary>
	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
	}

	/// <summary>Editor gizmos: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
