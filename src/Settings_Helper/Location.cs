/*
 * Stores the player's coordinates, time zone id and country in PlayerPrefs and builds a cached
 * Zmanim GeoLocation from them. SetGeo writes every field plus a last-updated time, then forces
 * the cache to rebuild. When the stored time zone id is empty or cannot be loaded, the device's
 * current UTC offset is used instead.
 */
using UnityEngine;
using System;
using Zmanim.TimeZone;
using Zmanim.Utilities;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Settings_Helper
{
	public class Location
	{
		private GeoLocation geoLocation;
		public bool inIsrael;
		public ITimeZone timeZone;

		public Location()
		{

		}

		public void SetGeo(GeoSerialized geoSerialized)
		{
			Settings.SetDouble("geoLatitude", geoSerialized.latitude);
			Settings.SetDouble("geoLongitude", geoSerialized.longitude);
			Settings.SetDouble("geoElevation", geoSerialized.elevation);
			PlayerPrefs.SetInt("geoInIsrael", geoSerialized.inIsrael ? 1 : 0);
			PlayerPrefs.SetString("geoTimeZoneId", geoSerialized.tzId);
			PlayerPrefs.SetString("geoCountryCode", geoSerialized.countryCode);
			PlayerPrefs.SetString("geoCountryName", geoSerialized.countryName);
			PlayerPrefs.SetInt("geoLastUpdated", (int)DateUtils.GetUnixEpochSeconds());
			PlayerPrefs.Save();
			GetGeoLocation(true);
		}

		public GeoSerialized GetGeoSerialized()
		{
			// Returns null when geoLastUpdated was never saved, and GetGeoLocation then returns
			// null as well.
			if (!PlayerPrefs.HasKey("geoLastUpdated") && PlayerPrefs.GetInt("geoLastUpdated") == 0)
				return null;
			GeoSerialized gs = new GeoSerialized();
			gs.tzId = PlayerPrefs.GetString("geoTimeZoneId");
			gs.latitude = Settings.GetDouble("geoLatitude");
			gs.longitude = Settings.GetDouble("geoLongitude");
			gs.elevation = Settings.GetDouble("geoElevation");
			gs.countryCode = PlayerPrefs.GetString("geoCountryCode");
			gs.countryName = PlayerPrefs.GetString("geoCountryName");
			gs.inIsrael = (PlayerPrefs.GetInt("geoInIsrael") == 1);
			return gs;
		}

		public GeoLocation GetGeoLocation()
		{
			return GetGeoLocation(false);
		}

		/// <summary>
		/// Reuses the cached GeoLocation unless force is set. inIsrael and timeZone are refreshed
		/// only when it is rebuilt.
		/// </summary>
		public GeoLocation GetGeoLocation(bool force)
		{
			if (geoLocation == null || force)
			{
				GeoSerialized gc = GetGeoSerialized();
				if (gc == null)
					return null;
				inIsrael = (PlayerPrefs.GetInt("geoInIsrael") == 1);
				bool timeZoneOK = (gc.tzId != null && gc.tzId != string.Empty);
				if (timeZoneOK)
				{
					try
					{
						timeZone = new JiTimeZone(gc.tzId);
					}
					catch (Exception)
					{
						Debug.LogWarningFormat("Could not set timezone for {0}", gc.tzId);
						timeZoneOK = false;
					}
				}
				if (!timeZoneOK)
				{
					// Keeps only the whole hours of the offset, so +5:30 becomes 5.
					TimeSpan tsOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);
					timeZone = new OffsetTimeZone(tsOffset.Hours);
				}
				geoLocation = new GeoLocation(timeZone.GetId(), gc.latitude, gc.longitude, gc.elevation, timeZone);
			}
			return geoLocation;
		}

		/// <summary>
		/// The cached geoLocation object stays in place until a forced rebuild.
		/// </summary>
		public void DeleteAll()
		{
			PlayerPrefs.DeleteKey("geoLatitude");
			PlayerPrefs.DeleteKey("geoLongitude");
			PlayerPrefs.DeleteKey("geoElevation");
			PlayerPrefs.DeleteKey("geoTimeZoneId");
			PlayerPrefs.DeleteKey("geoLastUpdated");
			PlayerPrefs.DeleteKey("geoCountryCode");
			PlayerPrefs.DeleteKey("geoCountryName");
		}

		[Serializable]
		public class GeoSerialized
		{
			public string tzId;
			public double longitude;
			public double latitude;
			public double elevation;
			public bool inIsrael;
			public string countryCode;
			public string countryName;

			public GeoSerialized()
			{
			}
		}
	}
}
