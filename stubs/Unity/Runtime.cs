// Stand-in for the Unity engine's runtime services: Time, Input, PlayerPrefs, Application, Debug,
// Screen, SceneManager, Resources, the yield instructions, WWW and WWWForm, and Analytics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; }
		internal static void Advance(float step) { deltaTime = step * timeScale; time += deltaTime; frameCount++; }
	}

	public enum KeyCode { None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Plus = 43, Minus = 45, Equals = 61, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude, longitude, altitude;
	}

	/// <summary>The device's GPS. This machine has none: the user has not enabled it.</summary>
	public class LocationService
	{
		/// <summary>
		/// The user is always reported as having location turned off, and Start always ends in
		/// Failed, whereas Unity reflects the device's real setting and its position fixes.
		/// </summary>
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData { get { return new LocationInfo(); } }
		public void Start() { status = LocationServiceStatus.Failed; }
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { Start(); }
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	/// <summary>Keys and the mouse, as the host feeds them for a frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Queue<KeyCode> pressed = new Queue<KeyCode>();
		static readonly Queue<(Vector2 pos, bool held)> mouseFeed = new Queue<(Vector2, bool)>();
		static bool mouseHeld, mouseDown, mouseUp;
		static Vector2 mouse;
		public static readonly LocationService location = new LocationService();

		internal static void Reset() { down.Clear(); pressed.Clear(); mouseFeed.Clear(); mouseHeld = mouseDown = mouseUp = false; mouse = Vector2.zero; }
		internal static void Press(KeyCode key) { pressed.Enqueue(key); }
		internal static void Mouse(Vector2 pos, bool held) { mouseFeed.Enqueue((pos, held)); }

		internal static void BeginFrame()
		{
			down.Clear();
			// At most one queued key counts as down in a frame, taken in the order the host fed
			// them, while Unity reports every key pressed that frame.
			if (pressed.Count > 0) down.Add(pressed.Dequeue());
			bool wasHeld = mouseHeld;
			if (mouseFeed.Count > 0) { var m = mouseFeed.Dequeue(); mouse = m.pos; mouseHeld = m.held; }
			mouseDown = mouseHeld && !wasHeld;
			mouseUp = !mouseHeld && wasHeld;
		}

		public static bool anyKeyDown { get { return down.Count > 0 || mouseDown; } }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is ever reported, and every other button always gives false, unlike Unity,
		/// which reads each mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	}

	/// <summary>Kept in the file named by the environment variable JI_PLAYERPREFS, in memory when it is unset.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Environment.GetEnvironmentVariable("JI_PLAYERPREFS"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				var path = FilePath;
				if (!string.IsNullOrEmpty(path) && File.Exists(path))
					foreach (var line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}

		/// <summary>Drops what is held in memory, so the next read comes from the file (a new start of the game).</summary>
		public static void HostReload() { values = null; }

		public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			var path = FilePath;
			// With no file named, Save writes nothing, so the values last only as long as the
			// process, unlike Unity's own store.
			if (string.IsNullOrEmpty(path)) return;
			File.WriteAllLines(path, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Application
	{
		public static bool runInBackground;
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static void Quit() { EngineHost.QuitRequested = true; }

		/// <summary>The browser's stand-in: fetches the page over HTTP in the background, following redirects.</summary>
		public static void OpenURL(string url)
		{
			// No browser opens as in Unity: the address is logged, then fetched in the background,
			// and only the final address and status line are logged.
			Debug.Log("Browser opens " + url);
			Task.Run(() =>
			{
				try { Debug.Log("Browser shows " + Web.Browse(url)); }
				catch (Exception e) { Debug.Log("Browser could not open " + url + ": " + e.Message); }
			});
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size that changes only if code assigns it, whereas in Unity these are read-only
		/// properties giving the real window's size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Debug
	{
		static void Write(string kind, object message) { Console.Error.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("error: ", string.Format(format, args)); }
		public static void LogException(Exception e) { Write("exception: ", e); }
		/// <summary>
		/// Nothing is drawn and the duration is ignored; the line is only written to standard
		/// error, while Unity draws it in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { Write("line: ", start + " to " + end + " " + color); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float until;
		internal int lastFrame;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal float startTime;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}

	/// <summary>Plain HTTP for WWW and the browser: the game's fixed hosts are sent to the Services stand-in.</summary>
	internal static class Web
	{
		static readonly string[] serviceHosts = { "game-service.example", "app-api.example", "app.example", "portal.example", "ipinfo.io", "maps.googleapis.com" };
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };

		/// <summary>The environment variable JI_SERVICES_URL names the Services stand-in's address.</summary>
		internal static string Rewrite(string url)
		{
			var target = Environment.GetEnvironmentVariable("JI_SERVICES_URL");
			if (string.IsNullOrEmpty(target)) return url;
			var uri = new Uri(url);
			if (!serviceHosts.Contains(uri.Host)) return url;
			return target.TrimEnd('/') + uri.PathAndQuery;
		}

		/// <summary>
		/// A browser's GET: plain HTTP/1.0 over a socket, lenient about line ends as browsers are;
		/// follows redirects and returns the last page's address and status line.
		/// </summary>
		internal static string Browse(string url)
		{
			for (int hop = 0; hop < 10; hop++)
			{
				var uri = new Uri(Rewrite(url));
				string reply;
				using (var client = new System.Net.Sockets.TcpClient(uri.Host, uri.Port))
				using (var stream = client.GetStream())
				{
					var request = Encoding.ASCII.GetBytes("GET " + uri.PathAndQuery + " HTTP/1.0\r\nHost: " + uri.Authority + "\r\n\r\n");
					stream.Write(request, 0, request.Length);
					using (var reader = new StreamReader(stream, Encoding.UTF8)) reply = reader.ReadToEnd();
				}
				var lines = reply.Replace("\r", "").Split('\n');
				var location = lines.TakeWhile(l => l != "").FirstOrDefault(l => l.StartsWith("Location:", StringComparison.OrdinalIgnoreCase));
				if (location == null || !lines[0].Contains(" 30")) return url + " (" + lines[0] + ")";
				url = new Uri(new Uri(url), location.Substring(9).Trim()).ToString();
			}
			return url + " (too many redirects)";
		}

		internal class Reply { public int status; public string reason; public byte[] body; public Dictionary<string, string> headers; }

		internal static async Task<Reply> Send(string url, byte[] post, Dictionary<string, string> headers)
		{
			for (int hop = 0; ; hop++)
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, Rewrite(url));
				if (post != null)
				{
					req.Content = new ByteArrayContent(post);
					if (headers != null && headers.TryGetValue("Content-Type", out var ct)) req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
				}
				if (headers != null)
					foreach (var h in headers) if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				var res = await client.SendAsync(req);
				int code = (int)res.StatusCode;
				if (code >= 300 && code < 400 && res.Headers.Location != null && hop < 10)
				{
					url = new Uri(new Uri(url), res.Headers.Location).ToString();
					post = null;
					continue;
				}
				var reply = new Reply { status = code, reason = res.ReasonPhrase, body = await res.Content.ReadAsByteArrayAsync(), headers = new Dictionary<string, string>() };
				foreach (var h in res.Headers.Concat(res.Content.Headers)) reply.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				return reply;
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string url { get; private set; }
		volatile bool done;
		byte[] body = new byte[0];
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					var r = await Web.Send(url, postData, headers);
					body = r.body; this.headers = r.headers;
					if (r.status >= 400) err = r.status + " " + r.reason;
				}
				catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.Message; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public string error { get { return done ? err : null; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		/// <summary>
		/// Does nothing, so a request still running carries on in the background, whereas Unity's
		/// Dispose aborts a download in progress.
		/// </summary>
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<(string name, string value)> fields = new List<(string, string)>();
		public void AddField(string fieldName, string value) { fields.Add((fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(f.value)))); }
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path); }
		public static T Load<T>(string path) where T : Object
		{
			var o = EngineHost.LoadResource(path);
			if (o is GameObject go && !typeof(GameObject).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
			return o as T;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			if (!EngineHost.HasScene(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
			EngineHost.RequestScene(sceneName);
		}
		public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene(EngineHost.SceneAt(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			if (!EngineHost.HasScene(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return null; }
			EngineHost.RequestSceneAsync(op, sceneName);
			return op;
		}
		public static Scene GetActiveScene() { return new Scene { name = EngineHost.SceneName }; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			// Events are only logged and always give Ok; nothing is sent anywhere, unlike Unity
			// Analytics.
			Debug.Log("analytics: " + customEventName + data);
			return AnalyticsResult.Ok;
		}
	}
}
