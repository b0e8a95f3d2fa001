// Stand-in for the game's web services and sign-in portal: the game service (jicalendar/*), the portal's app sign-in, the Ji Tap page (tap), IP geolocation (ipinfo.io/geo) and the map elevation and geocode services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace JiServices
{
	public class Place
	{
		public string Name, CountryCode, CountryName;
		public double Lat, Lon, Elevation;
	}

	public class ScoreRow
	{
		public string Uid { get; set; }
		public string DName { get; set; }
		public long Score { get; set; }
		public string Date { get; set; }
		public string CName { get; set; }
		public string CCode { get; set; }
	}

	/// <summary>What the service keeps: each user's preferences string and every score sent.</summary>
	public class Store
	{
		public Dictionary<string, string> Prefs { get; set; } = new Dictionary<string, string>();
		public List<ScoreRow> Scores { get; set; } = new List<ScoreRow>();
	}

	public static class Program
	{
		const int PageSize = 10; // rows per highscores page and around a new score
		static readonly byte[] secret = RandomNumberGenerator.GetBytes(32); // signs the JWTs this run issues
		static string userId, userName, dataPath;
		static Place home;
		static List<Place> places;
		static Store store = new Store();
		// Quotes inside the prefs string are written \" rather than \u0022.
		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
			{ Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static int Main(string[] args)
		{
			string url = args.Length > 0 ? args[0] : Env("JI_SERVICES_URL", "http://127.0.0.1:5187/");
			userId = Env("JI_SERVICES_USER_ID", "1");
			userName = Env("JI_SERVICES_USER_NAME", "Player One");
			dataPath = Env("JI_SERVICES_DATA", null);
			string placeName = Env("JI_SERVICES_PLACE", "Jerusalem");
			if (!long.TryParse(userId, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
				return Fail("JI_SERVICES_USER_ID must be an integer: the client keys its HMAC with long.Parse(uid)");
			places = LoadPlaces(Path.Combine(AppContext.BaseDirectory, "places.csv"));
			// This place answers every /geo request whatever the caller's address, whereas
			// ipinfo.io locates the requesting IP; the answer here also carries only ip, city,
			// country and loc, not the other fields ipinfo.io returns, such as region and
			// timezone.
			home = places.FirstOrDefault(p => string.Equals(p.Name, placeName, StringComparison.OrdinalIgnoreCase));
			if (home == null)
				return Fail("JI_SERVICES_PLACE names no place of places.csv: " + placeName);
			if (dataPath != null && File.Exists(dataPath))
				store = JsonSerializer.Deserialize<Store>(File.ReadAllText(dataPath));
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.Scheme != "http")
				return Fail("not an http URL: " + url);

			var listener = new HttpListener();
			string prefix = "http://127.0.0.1:" + uri.Port + "/"; // always bound on 127.0.0.1 only
			listener.Prefixes.Add(prefix);
			listener.Prefixes.Add("http://localhost:" + uri.Port + "/"); // the same loopback socket, for a Host of localhost
			listener.Start();
			Console.WriteLine("Services listening on " + prefix);
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try { Handle(ctx); }
				catch (Exception e) { Console.Error.WriteLine(e); try { Send(ctx, 500, new { code = "TECHNICAL" }); } catch (Exception) { } }
			}
		}

		static string Env(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		static int Fail(string msg)
		{
			Console.Error.WriteLine(msg);
			return 1;
		}

		static void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string[] path = req.Url.AbsolutePath.Trim('/').Split('/');
			Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery);
			var query = System.Web.HttpUtility.ParseQueryString(req.Url.Query);

			if (path.Length == 2 && path[0] == "jicalendar")
				GameService(ctx, path[1], ReadForm(req));
			else if (path.Length == 3 && (path[0] == "login" || path[0] == "register") && path[1] == "app"
				&& int.TryParse(path[2], out int port) && port > 0 && port < 65536)
			{
				// The browser lands on the app's own listener with the JWT of the configured user.
				ctx.Response.Redirect("http://127.0.0.1:" + port + "/login/" + IssueJwt(userId, userName));
				ctx.Response.ContentLength64 = 0;
				ctx.Response.Close();
			}
			else if (string.Join("/", path) == "oauth-action/finished/App")
				SendText(ctx, 200, "text/html", "<!DOCTYPE html><html><head><title>Signed in</title></head>"
					+ "<body><p>You are signed in. You can go back to the app now.</p></body></html>");
			else if (string.Join("/", path) == "tap")
				SendText(ctx, 200, "text/html", "<!DOCTYPE html><html><head><title>Ji Tap</title></head>"
					+ "<body><p>Ji Tap</p></body></html>");
			else if (string.Join("/", path) == "geo")
				Send(ctx, 200, new
				{
					ip = req.RemoteEndPoint.Address.ToString(),
					city = home.Name,
					country = home.CountryCode,
					loc = Num(home.Lat) + "," + Num(home.Lon)
				});
			else if (string.Join("/", path) == "maps/api/elevation/json")
			{
				// Only one lat,lng pair is read, while the Google elevation service also takes
				// several points separated by '|'. Its answer gives the stored height of the
				// nearest place in places.csv, not the terrain height at the point itself, and it
				// has no resolution field.
				if (!ParseLatLon(query["locations"], out double lat, out double lon))
					Send(ctx, 400, new { status = "INVALID_REQUEST", results = new object[0] });
				else
					Send(ctx, 200, new
					{
						status = "OK",
						results = new[] { new { elevation = Nearest(lat, lon).Elevation, location = new { lat, lng = lon } } }
					});
			}
			else if (string.Join("/", path) == "maps/api/geocode/json")
			{
				// No key parameter is read, while Google's map services refuse a request without a
				// valid API key.
				if (!ParseLatLon(query["latlng"], out double lat, out double lon))
					Send(ctx, 400, new { status = "INVALID_REQUEST", results = new object[0] });
				else
				{
					// Reverse geocoding here gives one result holding only the country of the
					// nearest listed place. Google's service gives several results for the point
					// itself, from the street address upward, with components such as locality and
					// administrative areas.
					Place p = Nearest(lat, lon);
					var types = new[] { "country", "political" };
					Send(ctx, 200, new
					{
						status = "OK",
						results = new[] { new {
							address_components = new[] { new { long_name = p.CountryName, short_name = p.CountryCode, types } },
							formatted_address = p.CountryName,
							types } }
					});
				}
			}
			else
				Send(ctx, 404, new { code = "NOT_FOUND" });
		}

		static void GameService(HttpListenerContext ctx, string action, Dictionary<string, string> form)
		{
			form.TryGetValue("jwt", out string jwt);
			bool hasUser = ReadJwt(jwt, out string uid, out string dname);
			// The highscores list is public (the game lists it in instant play, without a jwt);
			// a jwt that is sent must still be one this service issued.
			if (!hasUser && (action != "highscores-list" || !string.IsNullOrEmpty(jwt)))
			{
				Send(ctx, 401, new { code = "AUTH" });
				return;
			}
			switch (action)
			{
				case "get-prefs":
					SendPrefs(ctx, uid, dname);
					break;
				case "set-prefs":
					form.TryGetValue("prefs", out string prefs);
					form.TryGetValue("sig", out string sig);
					if (string.IsNullOrEmpty(prefs) || string.IsNullOrEmpty(sig))
						Send(ctx, 400, new { code = "MISSINGINFO" });
					else if (!SignatureMatches(prefs, sig, uid) || !IsJsonObject(prefs))
						Send(ctx, 400, new { code = "TECHNICAL" });
					else
					{
						store.Prefs[uid] = prefs;
						Save();
						SendPrefs(ctx, uid, dname);
					}
					break;
				case "reset-prefs":
					store.Prefs.Remove(uid);
					Save();
					SendPrefs(ctx, uid, dname);
					break;
				case "highscores-list":
					form.TryGetValue("offset", out string offsetText);
					int.TryParse(offsetText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int offset);
					offset = Math.Max(0, offset);
					SendScores(ctx, offset, null);
					break;
				case "highscore-create":
					form.TryGetValue("score", out string scoreText);
					form.TryGetValue("countryCode", out string cc);
					form.TryGetValue("countryName", out string cn);
					form.TryGetValue("sig", out string scoreSig);
					cc = cc ?? string.Empty;
					cn = cn ?? string.Empty;
					if (!long.TryParse(scoreText, NumberStyles.Integer, CultureInfo.InvariantCulture, out long score) || scoreSig == null)
						Send(ctx, 400, new { code = "MISSINGINFO" });
					else if (!SignatureMatches(scoreText + cc + cn, scoreSig, uid))
						Send(ctx, 400, new { code = "TECHNICAL" });
					else
					{
						var row = new ScoreRow { Uid = uid, DName = dname, Score = score, CCode = cc, CName = cn,
							Date = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) };
						store.Scores.Add(row);
						Save();
						int index = Sorted().IndexOf(row);
						int start = Math.Max(0, Math.Min(index - PageSize / 2, store.Scores.Count - PageSize));
						SendScores(ctx, start, index - start);
					}
					break;
				default:
					Send(ctx, 404, new { code = "NOT_FOUND" });
					break;
			}
		}

		static void SendPrefs(HttpListenerContext ctx, string uid, string dname)
		{
			// An empty object when nothing is stored: the client rejects an empty prefs string.
			string prefs = store.Prefs.TryGetValue(uid, out string p) ? p : "{}";
			Send(ctx, 200, new { prefs, sig = Base64Url(PrefsHmac(prefs, uid), true), userInfo = new { uid, dname } });
		}

		/// <summary>Highest score first; equal scores keep the order they were sent in.</summary>
		static List<ScoreRow> Sorted() => store.Scores.OrderByDescending(s => s.Score).ToList();

		static void SendScores(HttpListenerContext ctx, int start, int? myIndex)
		{
			var scores = Sorted().Skip(start).Take(PageSize)
				.Select(s => new { dName = s.DName, score = s.Score, date = s.Date, cName = s.CName, cCode = s.CCode }).ToArray();
			// startPos is the rank of the first row the client holds: a list page is appended to the
			// rows already held from rank 1, while the rows around a new score start at their own rank.
			if (myIndex.HasValue)
				Send(ctx, 200, new { myIndex = myIndex.Value, startPos = start + 1, scores });
			else
				Send(ctx, 200, new { startPos = 1, scores });
		}

		/// <summary>The client's rule (SimpleApiWindow.getSignature): HMAC-SHA256 of the UTF-8 message under a
		/// 32-byte key whose first 8 bytes are the user id as a little-endian long, the rest zero.</summary>
		static byte[] PrefsHmac(string message, string uid)
		{
			byte[] key = new byte[32];
			byte[] idBytes = BitConverter.GetBytes(long.Parse(uid, CultureInfo.InvariantCulture));
			if (!BitConverter.IsLittleEndian)
				Array.Reverse(idBytes);
			idBytes.CopyTo(key, 0);
			return HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(message));
		}

		static bool SignatureMatches(string message, string sig, string uid)
		{
			byte[] sent = FromBase64Url(sig);
			return sent != null && CryptographicOperations.FixedTimeEquals(sent, PrefsHmac(message, uid));
		}

		/// <summary>header.payload.signature, each base64url without padding, signed HS256 under this run's secret.</summary>
		static string IssueJwt(string uid, string dname)
		{
			string header = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { alg = "HS256", typ = "JWT" }), false);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			string payload = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new { uid, dname, iat = now }), false);
			string signed = header + "." + payload;
			return signed + "." + Base64Url(HMACSHA256.HashData(secret, Encoding.ASCII.GetBytes(signed)), false);
		}

		static bool ReadJwt(string jwt, out string uid, out string dname)
		{
			uid = dname = null;
			string[] parts = (jwt ?? string.Empty).Split('.');
			if (parts.Length != 3)
				return false;
			byte[] sig = FromBase64Url(parts[2]);
			byte[] expected = HMACSHA256.HashData(secret, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
			if (sig == null || !CryptographicOperations.FixedTimeEquals(sig, expected))
				return false;
			using JsonDocument doc = JsonDocument.Parse(FromBase64Url(parts[1]));
			uid = doc.RootElement.GetProperty("uid").GetString();
			dname = doc.RootElement.GetProperty("dname").GetString();
			return true;
		}

		static string Base64Url(byte[] data, bool keepPadding)
		{
			string s = Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');
			return keepPadding ? s : s.TrimEnd('=');
		}

		static byte[] FromBase64Url(string s)
		{
			s = s.Replace('-', '+').Replace('_', '/').TrimEnd('=');
			s += new string('=', (4 - s.Length % 4) % 4);
			try { return Convert.FromBase64String(s); }
			catch (FormatException) { return null; }
		}

		static bool IsJsonObject(string text)
		{
			try { using JsonDocument doc = JsonDocument.Parse(text); return doc.RootElement.ValueKind == JsonValueKind.Object; }
			catch (JsonException) { return false; }
		}

		/// <summary>The posted form: application/x-www-form-urlencoded (WWWForm's text fields) or multipart/form-data.</summary>
		static Dictionary<string, string> ReadForm(HttpListenerRequest req)
		{
			var form = new Dictionary<string, string>();
			if (!req.HasEntityBody)
				return form;
			string body;
			using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string type = req.ContentType ?? string.Empty;
			int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b != -1)
			{
				string boundary = "--" + type.Substring(b + 9).Split(';')[0].Trim('"');
				foreach (string part in body.Split(boundary))
				{
					int headEnd = part.IndexOf("\r\n\r\n");
					int n = part.IndexOf("name=\"");
					if (headEnd == -1 || n == -1 || n > headEnd)
						continue;
					string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
					string value = part.Substring(headEnd + 4);
					form[name] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
				}
			}
			else
			{
				var fields = System.Web.HttpUtility.ParseQueryString(body);
				foreach (string key in fields.AllKeys)
					if (key != null)
						form[key] = fields[key];
			}
			return form;
		}

		static bool ParseLatLon(string text, out double lat, out double lon)
		{
			lat = lon = 0;
			string[] parts = (text ?? string.Empty).Split(',');
			return parts.Length == 2
				&& double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
				&& double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
				&& Math.Abs(lat) <= 90 && Math.Abs(lon) <= 180;
		}

		/// <summary>The place of the data file nearest by great-circle distance (haversine).</summary>
		static Place Nearest(double lat, double lon)
		{
			double Rad(double d) => d * Math.PI / 180;
			double Dist(Place p)
			{
				double dLat = Rad(p.Lat - lat), dLon = Rad(p.Lon - lon);
				double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Rad(lat)) * Math.Cos(Rad(p.Lat)) * Math.Pow(Math.Sin(dLon / 2), 2);
				return 2 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
			}
			return places.OrderBy(Dist).First();
		}

		static List<Place> LoadPlaces(string file)
		{
			var list = new List<Place>();
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Split(',');
				if (line.StartsWith("#") || f.Length != 6 || f[0] == "name")
					continue;
				var inv = CultureInfo.InvariantCulture;
				list.Add(new Place { Name = f[0], Lat = double.Parse(f[1], inv), Lon = double.Parse(f[2], inv),
					Elevation = double.Parse(f[3], inv), CountryCode = f[4], CountryName = f[5] });
			}
			return list;
		}

		static string Num(double d) => d.ToString("0.0###", CultureInfo.InvariantCulture);

		static void Save()
		{
			if (dataPath != null)
				File.WriteAllText(dataPath, JsonSerializer.Serialize(store));
		}

		static void Send(HttpListenerContext ctx, int status, object body)
			=> SendText(ctx, status, "application/json; charset=utf-8", JsonSerializer.Serialize(body, jsonOptions));

		static void SendText(HttpListenerContext ctx, int status, string contentType, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
