/*
 * Lets the user pick a location by clicking a province on a 2D world map. Reset shows the world
 * picker, subscribes to province clicks and disables the home canvas raycaster; OnDisable undoes
 * all three. Each click builds a new location from the cursor position, with a timezone id and an
 * in-Israel flag, shows it as a label and enables the apply button. The apply button passes the
 * location on through OnGotNewSettings.
 */
#region Imports

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using WPMF;
using System;
using static PRIVIVEX.Settings_Helper.Location;
using UnityEngine.Events;
using GeoTimeZone;
using DG.Tweening;

#endregion

namespace PRIVIVEX.Home.Location
{
	public class ManualLocationWindow : MonoBehaviour
	{
		[Serializable] public class UnityEventLocation : UnityEvent<GeoSerialized> {}

		public LocationSettingsWindow locationSettings;

		public GameObject applyButton;
		public WorldMap2D map;
		public Text currentLocationName;
		public string InstructionString;

		public UnityEventLocation OnGotNewSettings;

		Province province;
		GeoSerialized geoSerialized = new GeoSerialized();

		public void Reset()
		{
			currentLocationName.text = InstructionString;
			locationSettings.homeController.worldPicker.SetActive(true);
			// This subscription is paired with its removal in OnDisable.
			map.OnProvinceClick += OnProvinceClick;
			map.CenterMap();
			applyButton.SetActive(false);
			// With the raycaster off, the home canvas's UI stops receiving pointer events while
			// the map is up.
			locationSettings.homeController.graphicRaycaster.enabled = false;
		}

		void OnDisable()
		{
			map.OnProvinceClick -= OnProvinceClick;
			locationSettings.homeController.graphicRaycaster.enabled = true;
			locationSettings.homeController.worldPicker.SetActive(false);
		}

		void OnProvinceClick(int provinceIndex, int regionIndex)
		{
			province = map.provinces[provinceIndex];
			// A new pick starts from a new location, so no elevation or other value of an
			// earlier pick carries over.
			geoSerialized = new GeoSerialized();

			// Cursor coordinates scale to degrees: x = 0.25, y = 0.25 gives longitude 360 × 0.75 −
			// 180 = 90 and latitude 45.
			geoSerialized.latitude = 180 * map.cursorLocation.y;
			geoSerialized.longitude = 360 * (map.cursorLocation.x + 0.5f) - 180;
			geoSerialized.tzId = locationSettings.GetTimezoneIdFromLocation(geoSerialized.latitude, geoSerialized.longitude);
			geoSerialized.inIsrael = GetInIsrael();
			
			var s = string.Empty;
			s += GetLocationName();
			// Coordinates are rounded to two decimals for the label only; the stored values keep
			// full precision.
			s += "\n" + System.Math.Round(geoSerialized.latitude,2) + "," + System.Math.Round(geoSerialized.longitude, 2);
			
			s +=" "+ geoSerialized.tzId;
			currentLocationName.text = s;

			Debug.LogFormat("IN ISRAEL: {0}", geoSerialized.inIsrael);
			applyButton.SetActive(true);
		}

		string GetLocationName()
		{
			string name = string.Empty;
			name += province.name;
			// A countryIndex of 0 or less adds no country. The comma separator is added only when
			// both the province and country names are non-empty.
			if (province.countryIndex > 0)
			{
				var country = map.countries[province.countryIndex].name;
				if (country != string.Empty && name != string.Empty)
				{
					name += ", ";
				}
				name += country;
			}
			return name;
		}

		bool GetInIsrael()
		{
			if (province.countryIndex > 0 && map.countries[province.countryIndex].name.ToLower() == "israel")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The apply button stays hidden until a province is clicked.
		/// </summary>
		public void TryToSet()
		{
			Analytics.CustomEvent("LOCATION_MANUAL_SELECTED");
			if (OnGotNewSettings != null)
			{
				// Each pick makes a new instance, so later picks do not change one already
				// passed on.
				OnGotNewSettings.Invoke(geoSerialized);
			}
		}
	}
}
