/*
 * Tests for the services API path, the small local web server, the base64 helpers and one
 * highscore row. ServeOnce starts a one-shot loopback HTTP server that returns a canned JSON
 * reply. Its URL is put into JI_SERVICES_URL so the game code under test sends its request there.
 * Jwt builds a token whose middle part carries a chosen uid. The preferences test drives the login
 * callback and checks that a rejected reply leaves the stored settings unchanged. The remaining
 * tests call StatusCode, ByteUtils, WebServerThread and ScoresLine directly.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PRIVIVEX;
using PRIVIVEX.Api;
using PRIVIVEX.Highscores;
using PRIVIVEX.Home;
using PRIVIVEX.Utils;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ApiRulesTests : GameTest
	{
		/// <summary>Answers every request once with the given JSON, as a service that signs wrongly would.</summary>
		static string ServeOnce(string json)
		{
			// Port 0 lets the OS pick any free port; the URL returned at the end reads the
			// assigned port back from LocalEndpoint.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// The thread serves a single connection and then stops the listener, so a second
			// request from the code under test finds nothing listening. IsBackground keeps an
			// unanswered listener from holding the test process open.
			new Thread(() =>
			{
				using (var client = listener.AcceptTcpClient())
				{
					var stream = client.GetStream();
					var buffer = new byte[8192];
					// The request is never parsed. After a short pause for the client to send, one
					// Read of up to 8192 bytes takes whatever has arrived, and anything beyond
					// that is left unread.
					Thread.Sleep(100);
					stream.Read(buffer, 0, buffer.Length);
					var body = Encoding.UTF8.GetBytes(json);
					// Content-Length is the UTF-8 byte count of the body, not its character count.
					// Connection: close tells the client the socket ends after the body.
					var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(body, 0, body.Length);
				}
				listener.Stop();
			}) { IsBackground = true }.Start();
			return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		static string Jwt(string uid)
		{
			// Only the middle part of the token varies. It is the JSON {"uid":"<uid>"} encoded
			// with ByteUtils, with '=' padding trimmed as JWT segments carry none. The first and
			// last parts are fixed literals. For uid "1" the payload is {"uid":"1"}.
			return "eyJhbGciOiJIUzI1NiJ9." + ByteUtils.Base64Encode(Encoding.UTF8.GetBytes("{\"uid\":\"" + uid + "\"}")).TrimEnd('=') + ".c2ln";
		}

		/// <summary>
		/// Case one keeps the uid at 1 but sends "AAAA" as the signature instead of the HMAC of
		/// prefs. Case two sends the correct HMAC (sig falls back to good), but the token's uid 2
		/// differs from the reply's userInfo uid 1.
		/// </summary>
		[Theory]
		[InlineData("1", "AAAA")]
		[InlineData("2", null)]
		public void PreferencesWithAWrongSignatureOrAnotherUserShowTheTechnicalError(string jwtUid, string sig)
		{
			StartHome();
			var prefs = "{\"avatarStyles\":{\"suit\":4}}";
			var key = new byte[32];
			key[0] = 1;
			// good is the base64 of the HMAC-SHA256 of the prefs text's UTF-8 bytes under this
			// 32-byte key.
			var good = ByteUtils.Base64Encode(new System.Security.Cryptography.HMACSHA256(key).ComputeHash(Encoding.UTF8.GetBytes(prefs)));
			var reply = new JSONClass();
			reply["prefs"] = prefs;
			reply["sig"] = sig ?? good;
			reply["userInfo"] = JSON.Parse("{\"uid\":\"1\",\"dname\":\"Mallory\"}");
			// This is set before the login call so that the request made by the login reaches this
			// one-shot server.
			Environment.SetEnvironmentVariable("JI_SERVICES_URL", ServeOnce(reply.ToString()));
			Find<LoginController>().OnWebServerResponse("/login/" + Jwt(jwtUid));
			RunUntil(() => Active("ApiContainer") && TextOf("ApiStatus") != "");
			Assert.Equal("Sorry! A technical error has occured", TextOf("ApiStatus"));
			// The suit style stays 0 and the display name is not taken from the reply, so neither
			// prefs nor userInfo was applied.
			Assert.Equal(0, Settings.Avatar.GetStyle(PRIVIVEX.Settings_Helper.Avatar.STYLE.SUIT));
			Assert.NotEqual("Mallory", Settings.UserInfo.DisplayName);
		}

		[Fact]
		public void ARequestWithoutFormDataStillReportsWhenSignedIn()
		{
			StartHome();
			// The stored JWT makes this a signed-in call, while data = null means it has no form
			// fields. The test passes as soon as OnApiFinished fires, whatever the result, because
			// the listener ignores its argument.
			Settings.Api.SetLoginJwt(Jwt("1"));
			Environment.SetEnvironmentVariable("JI_SERVICES_URL", ServeOnce("{\"ok\":1}"));
			var api = Find<SimpleApiWindow>();
			bool finished = false;
			api.OnApiFinished.AddListener(_ => finished = true);
			api.CallService(new RequestConfig { url = "jicalendar/highscores-list", data = null });
			RunUntil(() => finished);
		}

		[Fact]
		public void StatusCodesReadFromRepliesAndShowTheirTexts()
		{
			// AUTH maps to its message text. An empty code and a null node both fall back to
			// TECHNICAL, and an unknown code gives "Service not found".
			Assert.Equal("No authorization... maybe sign in under a different account?", StatusCode.fromJsonNode(JSON.Parse("{\"code\":\"AUTH\"}")).ToString());
			Assert.Equal("TECHNICAL", StatusCode.fromJsonNode(JSON.Parse("{\"code\":\"\"}")).code);
			Assert.Equal("TECHNICAL", StatusCode.fromJsonNode(null).code);
			Assert.Equal("Service not found", new StatusCode("NOPE").ToString());
		}

		[Fact]
		public void Base64TakesTheUrlAlphabetWithOrWithoutPadding()
		{
			// Bytes fb ff 01 give the 6-bit groups 62, 63, 60, 1, which are "-_8B" in the URL
			// alphabet rather than "+/8B". Byte 02 gives "Ag==". Decoding accepts the form without
			// padding, and CheckEqual is false for a different length.
			var data = new byte[] { 0xfb, 0xff, 0x01, 0x02 };
			var text = ByteUtils.Base64Encode(data);
			Assert.Equal("-_8BAg==", text);
			Assert.True(data.CheckEqual("-_8BAg".Base64Decode()));
			Assert.Equal("fbff0102", data.ToHexString());
			Assert.False(data.CheckEqual(new byte[] { 0xfb, 0xff, 0x01 }));
		}

		static string Send(int port, string request)
		{
			// Send writes the raw request and returns what one Read of up to 1024 bytes receives,
			// which is the whole reply only if it arrives at once.
			using (var client = new TcpClient("127.0.0.1", port))
			{
				var stream = client.GetStream();
				var bytes = Encoding.ASCII.GetBytes(request);
				stream.Write(bytes, 0, bytes.Length);
				var buffer = new byte[1024];
				int n = stream.Read(buffer, 0, buffer.Length);
				return Encoding.ASCII.GetString(buffer, 0, n);
			}
		}

		static WebServerThread Listen()
		{
			// The port is known only once the server has bound, so the loop polls every 10 ms
			// until the server leaves INIT and has a port. It has no timeout.
			var server = new WebServerThread("HTTP/1.1 200 OK\n\nok");
			while (server.state == WebServerThread.STATE.INIT || server.port == -1) Thread.Sleep(10);
			return server;
		}

		[Fact]
		public void WebServerTakesTheGetPathAndThePostBody()
		{
			var get = Listen();
			Assert.Equal("HTTP/1.1 200 OK\n\nok", Send(get.port, "GET /login/abc.def HTTP/1.1\r\nHost: x\r\n\r\n"));
			// For a GET, content holds the request path; for a POST it holds the body, as the next
			// block checks.
			Assert.Equal("/login/abc.def", get.content);
			get.state = WebServerThread.STATE.NONE;

			var post = Listen();
			// Content-Length 9 is exactly the length of "jwt=a.b.c".
			Send(post.port, "POST / HTTP/1.1\r\nHost: x\r\nContent-Length: 9\r\n\r\njwt=a.b.c");
			Assert.Equal("jwt=a.b.c", post.content);
			post.state = WebServerThread.STATE.NONE;
		}

		[Fact]
		public void AScoreLineShowsRankNameAndTheCountryCodeWhenNoName()
		{
			// The row is assembled by hand: four Text components are put into its fields, with
			// displayName on the row's own object.
			var go = new GameObject("line", typeof(RectTransform));
			var line = go.AddComponent<ScoresLine>();
			line.displayName = go.AddComponent<Text>();
			line.score = new GameObject("s").AddComponent<Text>();
			line.date = new GameObject("d").AddComponent<Text>();
			line.country = new GameObject("c").AddComponent<Text>();
			line.tintSelected = new Color32(255, 0, 0, 255);
			// pos 3 plus dName gives "3. " followed by the name. The score number becomes text,
			// and because cName is empty the country field shows cCode.
			line.SetData(JSON.Parse("{\"pos\":\"3\",\"dName\":\"Dina\",\"score\":120,\"date\":\"2026-12-01\",\"cName\":\"\",\"cCode\":\"IL\"}").AsObject);
			Assert.Equal("3. Dina", line.displayName.text);
			Assert.Equal("120", line.score.text);
			Assert.Equal("IL", line.country.text);
			// Selecting the row tints the country text with tintSelected.
			line.isSelected = true;
			Assert.Equal((Color)new Color32(255, 0, 0, 255), line.country.color);
		}
	}
}
