/*
 * Checks how the home scene finds and keeps the player's location. It covers the automatic lookup
 * through the services and its timeout fallback to the manual map. It also covers map picks with
 * their own elevation lookups, the stored location read back as a Zmanim location, and time-zone
 * lookup with id matching. The last test checks JiTimeZone's daylight-saving offsets.
 */
using System;
using GeoTimeZone;
using PRIVIVEX;
using PRIVIVEX.Home;
using PRIVIVEX.Home.Location;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zmanim.TimeZone;
using GeoSerialized = PRIVIVEX.Settings_Helper.Location.GeoSerialized;

namespace Tests
{
	public class LocationTests : GameTest
	{
		/// <summary>
		/// The automatic lookups need the services, so each test points the game at them first.
		/// </summary>
		public LocationTests() { UseServices(); }

		/// <summary>
		/// Instant play with no stored location opens the location overlay, which the automatic
		/// tests rely on.
		/// </summary>
		static void InstantPlay()
		{
			StartHome();
			Do("click InstantPlayButton");
		}

		[Fact]
		public void AutomaticLocationAsksTheIpServiceAndIsKeptOnceAccepted()
		{
			InstantPlay();
			// The automatic lookup fills the window's fields; the test waits on the elevation
			// text, then reads the others.
			RunUntil(() => Active("ElevationText") && TextOf("ElevationText") == "Elevation: 754");
			Assert.Equal("Latitude: 31.77", TextOf("LatitudeText"));
			Assert.Equal("Longitude: 35.21", TextOf("LongitudeText"));
			Assert.Equal("Time zone: Asia/Jerusalem", TextOf("TimezoneText"));
			// Accepting closes the overlay and stores the zone id in PlayerPrefs under
			// geoTimeZoneId, together with the elevation.
			Do("click AcceptLocationButton");
			Assert.False(Active("LocationOverlay"));
			Assert.Equal("Asia/Jerusalem", PlayerPrefs.GetString("geoTimeZoneId"));
			Assert.Equal(754, Settings.Location.GetGeoSerialized().elevation);

			// With the services URL changed and only the session cleared, the accepted location
			// still comes from PlayerPrefs, so instant play no longer opens the overlay.
			Environment.SetEnvironmentVariable("JI_SERVICES_URL", "http://127.0.0.1:9");
			Settings.DeleteSession();
			InstantPlay();
			Run(0.5f);
			Assert.False(Active("LocationOverlay"));

			// A new automatic request under the changed URL ends in the manual window.
			Find<HomeController>().locationSettings.Show("AUTO_NEW_START");
			RunUntil(() => Active("ManualLocationWindow"));
		}

		[Fact]
		public void ATimeoutBeforeTheServiceAnswersLeadsToTheManualWindow()
		{
			// The listener is started but never accepts, so a request to it gets no answer and
			// only the timeout can end the wait.
			var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			silent.Start();
			Environment.SetEnvironmentVariable("JI_SERVICES_URL", "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port);
			StartHome();
			// Shortens the wait to half a second so the fallback shows within the 2-second
			// RunUntil.
			Find<HomeController>().locationSettings.getAutoWindow.timeoutForService = 0.5f;
			Do("click InstantPlayButton");
			Assert.True(Active("AutoLocationWindow"));
			RunUntil(() => Active("ManualLocationWindow"), 2f);
			// Nothing is stored when the lookup times out.
			Assert.Null(Settings.Location.GetGeoSerialized());
			silent.Stop();
		}

		[Theory]
		[InlineData(40.71, -74.0, "New York, United States\n40.71,-74 America/New_York", false)]
		[InlineData(31.78, 35.22, "Jerusalem District, Israel\n31.78,35.22 Asia/Jerusalem", true)]
		public void ManualLocationIsPickedOnTheMap(double lat, double lon, string shown, bool inIsrael)
		{
			StartHome();
			Find<HomeController>().locationSettings.Show("MANUAL_START");
			RunUntil(() => Active("ManualLocationWindow"));
			Assert.False(Active("ApplyLocationButton"));
			// The map click takes longitude and latitude doubled: New York's −74, 40.71 becomes
			// −148, 81.42; Invariant formatting keeps dots in the numbers.
			Do(FormattableString.Invariant($"click WorldMap {lon * 2} {lat * 2}"));
			Assert.Equal(shown, TextOf("ManualLocationText"));
			Do("click ApplyLocationButton");
			RunUntil(() => Active("ShowLocationWindow"));
			Do("click AcceptLocationButton");
			var stored = Settings.Location.GetGeoSerialized();
			Assert.Equal(inIsrael, stored.inIsrael);
			// Latitude is compared to one decimal place.
			Assert.Equal(lat, stored.latitude, 1);
		}

		[Fact]
		public void EachMapPickLooksUpItsOwnElevation()
		{
			StartHome();
			var location = Find<HomeController>().locationSettings;
			// Each pick reopens the manual window; under the doubling above, 70 64 is longitude
			// 35, latitude 32, and −148 81 is longitude −74, latitude 40.5, and each must show its
			// own elevation.
			foreach (var (click, elevation) in new[] { ("click WorldMap 70 64", "Elevation: 5"), ("click WorldMap -148 81", "Elevation: 10") })
			{
				location.Show("MANUAL_START");
				RunUntil(() => Active("ManualLocationWindow"));
				Do(click);
				Do("click ApplyLocationButton");
				RunUntil(() => Active("ShowLocationWindow") && TextOf("ElevationText") == elevation);
			}
		}

		[Fact]
		public void TheStoredLocationGivesTheZmanimLocationAndPowerupsCanBeLockedAgain()
		{
			var file = System.IO.Path.GetTempFileName();
			// JI_PLAYERPREFS names a file for the prefs; reloading after SetGeo makes the
			// read-back come from that file, and DeleteSession clears the session in between.
			Environment.SetEnvironmentVariable("JI_PLAYERPREFS", file);
			PlayerPrefs.HostReload();
			Settings.Location.SetGeo(new GeoSerialized { latitude = 40.71, longitude = -74.0, elevation = 10, tzId = "America/New_York", countryCode = "US", countryName = "United States" });
			PlayerPrefs.HostReload();
			Settings.DeleteSession();
			Assert.Equal("United States", Settings.Location.GetGeoSerialized().countryName);
			var geo = Settings.Location.GetGeoLocation(true);
			// The variable is cleared and the prefs reloaded before the asserts, so a failure does
			// not leave later tests on the temporary file.
			Environment.SetEnvironmentVariable("JI_PLAYERPREFS", null);
			PlayerPrefs.HostReload();
			Assert.Equal(40.71, geo.Latitude, 5);
			Assert.Equal("America/New_York", geo.TimeZone.GetId());
			// The stored location did not set inIsrael.
			Assert.False(Settings.Location.inIsrael);

			Settings.Powerups.UnlockPowerup(POWERUP.JETPACK);
			StartHome();
			var location = Find<HomeController>().locationSettings;
			location.gameObject.SetActive(true);
			Run(0.1f);
			Assert.Equal("PowerupJetpack_unlocked", location.powerupJetpackButton.GetComponent<Image>().sprite.name);
			// Resetting power-ups locks the jetpack again and swaps its button to the locked
			// sprite.
			Do("click ResetPowerupsButton");
			Assert.Equal("PowerupJetpack_locked", location.powerupJetpackButton.GetComponent<Image>().sprite.name);
			Assert.True(Settings.Powerups.IsLocked(POWERUP.JETPACK));
		}

		[Fact]
		public void TimeZonesOfKnownPlacesAndIdMatching()
		{
			StartHome();
			var location = Find<HomeController>().locationSettings;
			var lookup = location.tzLookup;
			// LoadData reads the zone table before any lookup, and places away from Jerusalem's
			// own coordinates still resolve to Asia/Jerusalem.
			lookup.LoadData();
			Assert.Equal("Asia/Jerusalem", lookup.GetTimeZone(32.08, 34.78).Result);
			Assert.Equal("America/New_York", lookup.GetTimeZone(40.71, -74.0).Result);
			Assert.Equal("Europe/London", lookup.GetTimeZone(51.5, -0.12).Result);
			Assert.Equal("Australia/Sydney", lookup.GetTimeZone(-33.87, 151.2).Result);
			Assert.Equal("Asia/Jerusalem", location.GetTimezoneIdFromLocation(31.78, 35.22));

			// A replacement table with an upper-case id and a misspelt one: nearby points are
			// mapped to the valid ids Asia/Tokyo and Europe/Paris.
			lookup.zoneTable = new TextAsset("ASIA/TOKYO\t35.65\t139.74\nEurope/Pariss\t48.86\t2.33\n");
			lookup.LoadData();
			Assert.Equal("Asia/Tokyo", location.GetTimezoneIdFromLocation(35.6, 139.7));
			Assert.Equal("Europe/Paris", location.GetTimezoneIdFromLocation(48.8, 2.3));
		}

		[Fact]
		public void JiTimeZoneFollowsDaylightSavingAcrossATransition()
		{
			var tz = new JiTimeZone("Asia/Jerusalem");
			var before = new DateTimeOffset(2024, 3, 28, 12, 0, 0, TimeSpan.Zero).UtcDateTime;
			var after = new DateTimeOffset(2024, 3, 30, 12, 0, 0, TimeSpan.Zero).UtcDateTime;
			// Israel's offset moves from 2 to 3 hours, in milliseconds, between Mar 28 and Mar 30
			// 2024, and GetOffset on Unix milliseconds agrees.
			Assert.Equal(2 * 3600000, tz.UtcOffset(before));
			Assert.Equal(3 * 3600000, tz.UtcOffset(after));
			Assert.False(tz.IsDaylightSavingTime(before));
			Assert.True(tz.IsDaylightSavingTime(after));
			Assert.Equal(3 * 3600000, tz.GetOffset(new DateTimeOffset(after).ToUnixTimeMilliseconds()));
			// An unknown zone id gives an invalid zone.
			Assert.False(new JiTimeZone("Nowhere/Atlantis").validZone);
			var summer = new DateTime(2024, 12, 15, 12, 0, 0, DateTimeKind.Utc);
			// Mid-December is daylight time in Sydney, while Tokyo has none.
			Assert.True(new JiTimeZone("Australia/Sydney").IsDaylightSavingTime(summer));
			Assert.False(new JiTimeZone("Asia/Tokyo").IsDaylightSavingTime(summer));
		}
	}
}
