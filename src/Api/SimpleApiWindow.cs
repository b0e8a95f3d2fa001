/*
 * Runs the game's server calls behind one status panel. Each public request builds a RequestConfig
 * and hands it to doApiCall, which shows the spinner and passes it to the inherited CallService.
 * The inherited success and fail events then lead to ApiSuccess or ApiFail. Preferences and high
 * scores are signed with an HMAC-SHA256 keyed from the numeric user id. Downloaded preferences are
 * applied only after their user id matches the login token and their signature matches. StatusCode
 * turns server codes into the messages the panel shows.
 */
using UnityEngine;
using SimpleJSON;
using System.Security.Cryptography;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Api
{
	/// <summary>
	/// Every request shares the one panel and the single redirectOnClose field, so the result of
	/// the latest call decides what the panel shows.
	/// </summary>
	public class SimpleApiWindow : JiApiController
	{
		/// <summary>
		/// showStatus and showLoading switch these three together, and Close hides container.
		/// </summary>
		public Text status;
		public GameObject container;
		public GameObject spinner;

		/// <summary>
		/// Only ApiFail sets this, to HOME on an auth failure, and nothing here clears it, so from
		/// then on every Close also reloads through the loader scene.
		/// </summary>
		CALENDARSCENE redirectOnClose;

		/// <summary>
		/// Hooks the inherited result events once, so that each finished call reaches ApiSuccess or
		/// ApiFail.
		/// </summary>
		void Start()
		{
			OnApiSuccess.AddListener(ApiSuccess);
			OnApiFail.AddListener(ApiFail);
		}

		/// <summary>
		/// Hides the panel and stops all inherited requests. When a redirect scene is stored, it is
		/// written to Globals.currentScene and the loader scene is loaded.
		/// </summary>
		public void Close()
		{
			container.SetActive(false);
			StopAll();
			if (redirectOnClose != CALENDARSCENE.NONE) {
				Globals.currentScene = redirectOnClose;
				SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
			}
		}

		/// <summary>
		/// Sends no fields. The callback runs through ApiSuccess after the panel closes, or runs
		/// with null straight away in instant play.
		/// </summary>
		public void ResetAllPreferences(RequestConfig.SuccessAction callback)
		{
			RequestConfig config = new RequestConfig(); 
			config.callbackOnSuccess = callback;
			config.url = "jicalendar/reset-prefs";
			doApiCall(config);
		}

		public void GetAllPreferences(RequestConfig.SuccessAction callback)
		{
			RequestConfig config = new RequestConfig();
			// Wraps the caller's callback so the preferences are applied before it runs. A
			// response that fails validation shows TECHNICAL instead, and the caller's callback is
			// not called.
			config.callbackOnSuccess = delegate(JSONNode jsonData)
			{
				// Instant play answers with no data, so there is nothing to apply.
				if (jsonData == null || applyCloudPreferences(jsonData))
					callback(jsonData);
				else
					ApiFail(null, new StatusCode("TECHNICAL"));
			};
			config.url = "jicalendar/get-prefs";
			doApiCall(config);
		}

		/// <summary>
		/// Returns false and changes nothing when prefs or sig is missing or empty, when userInfo's
		/// uid differs from the uid in the stored login token, or when the HMAC of the prefs text
		/// differs from sig. Only after all three checks does it store the user info and parse
		/// prefs. A section that comes back null leaves that setting as it was.
		/// </summary>
		private bool applyCloudPreferences(JSONNode jsonData)
		{
			string userPreferenceData = (string)jsonData["prefs"];
			string sig = (string)jsonData["sig"];
			JSONClass userInfo = jsonData["userInfo"].AsObject;
			Debug.Log("Preferences Raw");
			Debug.Log(jsonData);
			if (userPreferenceData == null ||
			    userPreferenceData == string.Empty ||
			    sig == null ||
			    sig == string.Empty)
				return false;
			if (!validateUserId(userInfo["uid"].Value))
				return false;
			// The signature arrives Base64-encoded, the same form SaveAllPreferences sends.
			byte[] inSignature = ByteUtils.Base64Decode(sig);
			if (!validateSignature(userPreferenceData, inSignature, userInfo["uid"].Value))
				return false;
			// good to go!!
			Settings.UserInfo.SetInfoFromJson(userInfo);
			// The signature covers this exact text, so it is parsed only once the signature has
			// matched.
			JSONNode json = SimpleJSON.JSONNode.Parse(userPreferenceData);
			JSONClass avatarStyles = json["avatarStyles"].AsObject;
			JSONClass powerUpsUnlocked = json["powerupsUnlocked"].AsObject;
			if (avatarStyles != null)
				Settings.Avatar.SetStylesFromJson(avatarStyles);
			if (powerUpsUnlocked != null)
				Settings.Powerups.SetUnlockedFromJson(powerUpsUnlocked);
			return true;
		}

		/// <summary>
		/// Concatenates the two settings' JSON strings into one object and signs that exact text.
		/// applyCloudPreferences checks a returned prefs string the same way, so any change to this
		/// format must keep the signed text byte-identical on both sides.
		/// </summary>
		public void SaveAllPreferences(RequestConfig.SuccessAction callback)
		{
			RequestConfig config = new RequestConfig(); 
			config.callbackOnSuccess = callback;
			string rawMsg = "{\"avatarStyles\":" + Settings.Avatar.GetStylesAsJson() + ",\"powerupsUnlocked\":" + Settings.Powerups.GetUnlockedAsJson() + "}";
			// getSignature parses the Id as a long, so outside instant play an empty or
			// non-numeric Id throws here.
			string sig = ByteUtils.Base64Encode(getSignature(rawMsg, Settings.UserInfo.Id));
			config.data.AddField("prefs", rawMsg);
			config.data.AddField("sig", sig);
			config.url = "jicalendar/set-prefs";
			doApiCall(config);
		}

		/// <summary>
		/// Asks an external geocoding service which country lies at the stored coordinates.
		/// </summary>
		public void GetCountryCode(RequestConfig.SuccessAction callback)
		{
			Settings_Helper.Location.GeoSerialized gc = Settings.Location.GetGeoSerialized();
			RequestConfig config = new RequestConfig();
			config.isExternal = true;
			config.data = null;
			// Invariant-culture formatting keeps a dot as the decimal sign, so a locale that uses
			// a comma still sends coordinates such as 12.5,-3.25.
			config.url = "https://maps.googleapis.com/maps/api/geocode/json?latlng=" + gc.latitude.ToString(CultureInfo.InvariantCulture) + "," + gc.longitude.ToString(CultureInfo.InvariantCulture) + "&result_type=country&key=YOUR_GOOGLE_API_KEY";
			config.callbackOnSuccess = callback;
			// The call counts as a success only if a country component was found and saved.
			// Otherwise the caller's callback is skipped and the panel shows TECHNICAL.
			config.callbackOnSuccess = delegate(JSONNode jsonData)
			{
				if (jsonData == null || applyCountryCode(jsonData))
				{
					callback(jsonData);
				}
				else
					ApiFail(null, new StatusCode("TECHNICAL"));
			};
			doApiCall(config);
		}

		/// <summary>
		/// Walks results, then each result's address_components, then each component's types. It
		/// stops at the first component typed country, in any letter case, copies its short_name
		/// and long_name into the stored location and saves it through SetGeo. It returns false
		/// when no such component exists, leaving settings untouched.
		/// </summary>
		private bool applyCountryCode(JSONNode jsonData)
		{
			if (jsonData["results"] != null)
			{
				JSONArray results = jsonData["results"].AsArray;
				foreach(JSONClass r in results)
				{
					if (r["address_components"] != null)
					{
						JSONArray comps = r["address_components"].AsArray;
						foreach(JSONClass c in comps)
						{
							if (c["types"] != null)
							{
								JSONArray types = c["types"].AsArray;
								foreach(JSONNode t in types)
								{
									if (t.Value.ToLower() == "country")
									{
										Settings_Helper.Location.GeoSerialized gc = Settings.Location.GetGeoSerialized();
										if (c["short_name"] != null)
											gc.countryCode = (string)c["short_name"];
										if (c["long_name"] != null)
											gc.countryName = (string)c["long_name"];
										// SetGeo also writes a fresh last-updated time and
										// rebuilds the cached GeoLocation.
										Settings.Location.SetGeo(gc);
										return true;
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Passing allowInstant as true makes this the only call here that still reaches the server
		/// in instant play.
		/// </summary>
		public void LoadHighScores(int offset, RequestConfig.SuccessAction callback)
		{
			RequestConfig config = new RequestConfig();
			config.callbackOnSuccess = callback;
			config.data.AddField("offset", offset.ToString());
			config.url = "jicalendar/highscores-list";
			doApiCall(config, true);
		}

		/// <summary>
		/// The signed text joins score, country code and country name with no separators. For
		/// example, 1200, "US" and "United States" give "1200USUnited States". The three fields
		/// sent must match those values exactly.
		/// </summary>
		public void SendHighScore(RequestConfig.SuccessAction callback)
		{
			RequestConfig config = new RequestConfig();
			config.callbackOnSuccess = callback;
			Settings_Helper.Location.GeoSerialized gc = Settings.Location.GetGeoSerialized();
			string score = Globals.runnerScore.ToString();
			string cc = gc.countryCode.ToString();
			string cn = gc.countryName.ToString();
			string rawMsg = score + cc + cn;
			string sig = ByteUtils.Base64Encode(getSignature(rawMsg, Settings.UserInfo.Id));
			config.data.AddField("score", score);
			config.data.AddField("countryCode", cc);
			config.data.AddField("countryName", cn);
			config.data.AddField("sig", sig);
			config.url = "jicalendar/highscore-create";
			doApiCall(config);
		}

		/// <summary>
		/// Decodes the payload, the second dot-separated part, of the stored login token and
		/// compares its uid claim to userId as strings. An empty token, fewer than two parts,
		/// undecodable Base64, unparsable JSON or a null userId all give false.
		/// </summary>
		bool validateUserId(string userId)
		{
			string jwt = Settings.Api.loginJwt;
			if (jwt == string.Empty)
				return false;
			string[] split = jwt.Split('.');
			if (split.Length < 2)
				return false;
			byte[] data = split[1].Base64Decode();
			if (data == null)
				return false;
			JSONNode jsonData;
			try {
				jsonData = SimpleJSON.JSON.Parse(data.ToRegularString());
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
				return false;
			}
			string tk_uid = (string)jsonData["uid"];
			if (userId == null)
				return false;
			if (tk_uid != userId)
				return false;
			return true;
		}

		/// <summary>
		/// Recomputes the HMAC for the message under the given user id and compares it byte for
		/// byte with the received signature. Both values are logged as hex in either case.
		/// </summary>
		bool validateSignature(string message, byte[] sig, string userIdString)
		{
			byte[] signature = getSignature(message, userIdString);
			byte[] other = sig;
			bool matches = signature.CheckEqual(other);
			if (matches)
				Debug.LogFormat("Signatures are equal! {0} {1}", signature.ToHexString(), other.ToHexString());
			else
				Debug.LogFormat("Signatures are not equal! {0} -> {1}", signature.ToHexString(), other.ToHexString());
			return matches;
		}

		/// <summary>
		/// In instant play every signature is an empty array. Otherwise the user id is parsed as a
		/// 64-bit integer, and its eight little-endian bytes overwrite the first eight of the 32
		/// key bytes. For example, uid "258" puts 02 01 00 00 00 00 00 00 at the front. The result
		/// is the 32-byte HMAC-SHA256 of the message's bytes.
		/// </summary>
		byte[] getSignature(string msg, string userIdString)
		{
			if (Settings.InstantPlay)
				return new byte[0];
			long userId = long.Parse(userIdString);
			byte[] userIdBytes = System.BitConverter.GetBytes(userId);
			// Reversing on big-endian hardware gives every platform the same key bytes.
			if(!System.BitConverter.IsLittleEndian)
				System.Array.Reverse(userIdBytes);
			byte[] userIdHmacKey = new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
			for (int i = 0; i < userIdBytes.Length; i++)
			{
				userIdHmacKey[i] = userIdBytes[i];
			}
			HMACSHA256 hash = new HMACSHA256(userIdHmacKey);
			return hash.ComputeHash(msg.FromRegularString());
		}

		/// <summary>
		/// In instant play, unless allowInstant is set, no request is made: the panel closes and
		/// the success callback receives null, which is why the preference callbacks treat null as
		/// success. Otherwise the object is activated first, so the spinner shows before
		/// CallService runs.
		/// </summary>
		void doApiCall(RequestConfig config, bool allowInstant = false)
		{
			if (Settings.InstantPlay && !allowInstant)
			{
				Close();
				if (config.callbackOnSuccess != null)
					config.callbackOnSuccess(null);
				return;
			}
			gameObject.SetActive(true);
			showLoading();
			CallService (config);
		}

		/// <summary>
		/// Closes before invoking the callback, so a stored scene redirect starts first and the
		/// callback runs with the panel hidden.
		/// </summary>
		void ApiSuccess(Context context, JSONNode jsonData)
		{
			Close();
			if (context.config.callbackOnSuccess != null)
				context.config.callbackOnSuccess(jsonData);
		}

		/// <summary>
		/// AUTH, NOT_ACTIVATED and AUTH_OOB log the user out and store a HOME redirect that takes
		/// effect on the next Close. Every other code shows its message and leaves the panel open.
		/// The context is never read, so callers may pass null.
		/// </summary>
		void ApiFail(Context context, StatusCode statusCode)
		{
			if (statusCode.code == "AUTH" ||
				statusCode.code == "NOT_ACTIVATED" ||
				statusCode.code == "AUTH_OOB")
			{
				Settings.Api.LogOut();
				redirectOnClose = CALENDARSCENE.HOME;
				showStatus("You are not logged in!");
			}
			else
			{
				showStatus(statusCode.ToString());
			}
		}

		/// <summary>
		/// Always hides the spinner. showLoading turns it back on right after.
		/// </summary>
		void showStatus(string msg)
		{
			container.SetActive(true);
			status.text = msg;
			spinner.SetActive(false);
		}

		void showLoading()
		{
			showStatus(string.Empty);
			spinner.SetActive(true);
		}
	}

	/// <summary>
	/// fromJsonNode falls back to TECHNICAL when the node is null or its code is missing or empty.
	/// </summary>
	public class StatusCode
	{
		public string code;

		public StatusCode(string _code)
		{
			code = _code;
		}

		public static StatusCode fromJsonNode(JSONNode jsonData)
		{
			if (jsonData != null)
			{
				string code = (string)jsonData["code"];
				if (code != null && code != string.Empty)
				{
					return new StatusCode(code);
				}
			}
			return new StatusCode("TECHNICAL");
		}

		/// <summary>
		/// INVALID_TYPE and EXPIRED map to an empty string, and any unlisted code gives "Service
		/// not found". This method hides object.ToString instead of overriding it, so it runs only
		/// through a StatusCode-typed reference.
		/// </summary>
		public string ToString()
		{
			string res = string.Empty;
			switch (code)
			{
			case "NOT_ACTIVATED":
				res = "You need to activate your account";
				break;
			case "LOST_INTERNET":
				res = "Lost internet connection, please try again";
				break;
			case "TECHNICAL":
				res = "Sorry! A technical error has occured";
				break;
			case "AUTH":
				res = "No authorization... maybe sign in under a different account?";
				break;
			case "AUTH_OOB":
				res = "Authorization token expired";
				break;
			case "signed-out":
				res = "Your session has expired";
				break;
			case "MISSINGINFO":
				res = "Please fill out all the fields";
				break;
			case "MISSING_EMAIL":
				res = "Please supply your email address";
				break;
			case "MISSING_USERNAME":
				res = "Please supply your email address";
				break;
			case "NOUSERNAME":
				res = "There is no account with that email address";
				break;
			case "NOUSERNAME_OAUTH":
				res = "There is no account registered yet";
				break;
			case "MISSING_PASSWORD":
				res = "Please supply your password";
				break;
			case "WRONG_PASSWORD":
				res = "Wrong password, try again!";
				break;
			case "ALREADY_ACTIVE":
				res = "Your account was already activated ;)";
				break;
			case "SISMA":
				res = "You have been signed out, please sign in!";
				break;
			case "NOEMAIL":
				res = "There is no user registered with that email address";
				break;
			case "TERMS":
				res = "Please read and agree to the terms";
				break;
			case "INVALID_EMAIL":
				res = "Email address is not valid";
				break;
			case "INVALID_USERNAME":
				res = "Username is not valid";
				break;
			case "INVALID_PASSWORD":
				res = "Password must be between 6 and 32 characters";
				break;
			case "INVALID_FIRSTNAME":
				res = "First name must be letters and numbers only";
				break;
			case "INVALID_LASTNAME":
				res = "Last name must be letters and numbers only";
				break;
			case "INVALID_TYPE":
				res = string.Empty;
				break;
			case "EMAIL_EXISTS":
				res = "A user with that email address already exists";
				break;
			case "USERNAME_EXISTS":
				res = "That username already exists";
				break;
			case "EXPIRED":
				res = string.Empty;
				break;
			case "PASSWORDS_NOMATCH":
				res = "Passwords do not match";
				break;
			case "AVATAR_ERROR":
				res = "Problem uploading avatar :(";
				break;
			case "CHECK_EMAIL":
				res = "Please check your email for further instructions!";
				break;
			case "PASSWORD_CHANGED":
				res = "Password changed!<br/>You can now signin with the app :)";
				break;
			case "AVATAR_CHANGED":
				res = "Avatar changed! :)";
				break;
			case "EMAIL_CHANGED":
				res = "Email address changed! :)";
				break;
			case "NAME_CHANGED":
				res = "Name changed! :)";
				break;
			case "ACTIVATION_COMPLETED":
				res = "Account Activated!<br/>You can now signin with the app :)";
				break;
			case "ACTIVATION_EXISTS":
				res = "Account Activated!<br/>You can now signin with the app :)";
				break;
			case "AVATAR_TOOBIG":
				res = "Maximum file size is 5MB";
				break;
			case "LOGOUT_SUCCESS":
				res = "You've signed out :)";
				break;
			default:
				res = "Service not found";
				break;
			}
			return res;
		}
	}
}
