/*
 * Hosts the location sub-windows (automatic, show and manual) and switches between them by
 * SHOWMODE. Each Show first cancels pending location requests. A coroutine then waits until the
 * timezone data is ready, hides all sub-windows and enables the one the mode calls for; some modes
 * close the whole window instead. The class also maps coordinates to a timezone id known to the
 * NodaTime TZDB provider, trying an exact match, then a case-insensitive match, then the closest
 * string.
 */
#region Imports

using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System.Collections;
using PRIVIVEX.Utils;
using NodaTime;
using GeoTimeZone;
using DG.Tweening;
using static PRIVIVEX.Settings_Helper.Location;

#endregion

namespace PRIVIVEX.Home.Location
{
	public class LocationSettingsWindow : MonoBehaviour
	{
		public enum SHOWMODE { SHOW, AUTO_NEW_START, AUTO_NEW_FAIL, AUTO_CACHE_START, AUTO_CACHE_SUCCESS, AUTO_CACHE_FAIL, MANUAL_START, MANUAL_CLOSE , LOCATION_ACCEPTED}

		public PowerupButton powerupFlashlightButton;
		public PowerupButton powerupJetpackButton;
		public PowerupButton powerupShoesButton;
		public PowerupButton powerupShieldButton;

		public GetAutoLocation getAutoWindow;
		public ShowLocationWindow showLocationWindow;
		public ManualLocationWindow manualWindow;
		public HomeController homeController;
		public TimeZoneLookup tzLookup;

		public GameObject LoadingTimezoneWait;

		/// <summary>
		/// Lowercased TZDB ids, built on first use in the same order as Tzdb.Ids. An index found
		/// here therefore selects the correctly cased id there.
		/// </summary>
		List<string> _validTzIds;
		List<string> validTzIds
		{
			get
			{
				if (_validTzIds == null)
				{
					_validTzIds = new List<string>();
					foreach (string id in DateTimeZoneProviders.Tzdb.Ids)
					{
						_validTzIds.Add(id.ToLower());
					}
				}
				return _validTzIds;
			}
		}

		void Start()
		{
			tzLookup.LoadData();
		}

		/// <summary>
		/// Hiding the wait overlay is what ends the wait loop in ShowCoroutine.
		/// </summary>
		public void TimezoneDataLoaded()
		{
			LoadingTimezoneWait.SetActive(false);
		}

		/// <summary>
		/// The reset runs at once, while the show sub-window itself is activated later by the
		/// coroutine.
		/// </summary>
		public void GotUpdatedLocation(GeoSerialized geoSerialized)
		{
			this.Show(SHOWMODE.SHOW);
			showLocationWindow.reset(geoSerialized);
		}

		/// <summary>
		/// Unlike the home controller's string overload, matching here is case-sensitive; unknown
		/// names are ignored.
		/// </summary>
		public void Show(string mode)
		{
			switch(mode)
			{
				case "AUTO_NEW_START":
					Show(SHOWMODE.AUTO_NEW_START);
					break;
				case "SHOW":
					Show(SHOWMODE.SHOW);
					break;
				case "LOCATION_ACCEPTED":
					Show(SHOWMODE.LOCATION_ACCEPTED);
					break;
				case "AUTO_NEW_FAIL":
					Show(SHOWMODE.AUTO_NEW_FAIL);
					break;
				case "AUTO_CACHE_START":
					Show(SHOWMODE.AUTO_CACHE_START);
					break;
				case "AUTO_CACHE_SUCCESS":
					Show(SHOWMODE.AUTO_CACHE_SUCCESS);
					break;
				case "AUTO_CACHE_FAIL":
					Show(SHOWMODE.AUTO_CACHE_FAIL);
					break;
				case "MANUAL_START":
					Show(SHOWMODE.MANUAL_START);
					break;
				case "MANUAL_CLOSE":
					Show(SHOWMODE.MANUAL_CLOSE);
					break;
			}
		}

		public void Show(SHOWMODE mode)
		{
			// Activated first because StartCoroutine cannot run on an inactive GameObject.
			this.gameObject.SetActive(true);
			Analytics.CustomEvent("LOCATION_WINDOW_CHOSEN", new Dictionary<string, object>()
			{
				{"mode", mode.ToString()}
			});

			// Cancels earlier requests so their callbacks cannot act on the mode being opened now.
			getAutoWindow.ClearRequest();
			showLocationWindow.ClearServicesRequest();
			
			StartCoroutine(ShowCoroutine(mode));
		}

		IEnumerator ShowCoroutine(SHOWMODE mode)
		{
			// If the data is already loaded, no frames are waited. Otherwise the loop lasts until
			// something deactivates the wait overlay.
			LoadingTimezoneWait.SetActive(!tzLookup.dataIsReady);
			while (LoadingTimezoneWait.activeSelf)
			{
				yield return null;
			}

			getAutoWindow.gameObject.SetActive(false);
			showLocationWindow.gameObject.SetActive(false);
			manualWindow.gameObject.SetActive(false);

			// AUTO_NEW_FAIL and AUTO_CACHE_FAIL match no case, so all sub-windows stay hidden
			// while this window stays open.
			switch (mode)
			{
				case SHOWMODE.AUTO_NEW_START:
				case SHOWMODE.AUTO_CACHE_START:
					getAutoWindow.gameObject.SetActive(true);
					// true only for AUTO_NEW_START, which forces a fresh lookup. AUTO_CACHE_START
					// reuses a saved location when present.
					getAutoWindow.GetLocationSettings(mode == SHOWMODE.AUTO_NEW_START);
					break;

				case SHOWMODE.AUTO_CACHE_SUCCESS:
				case SHOWMODE.MANUAL_CLOSE:
				case SHOWMODE.LOCATION_ACCEPTED:
					this.gameObject.SetActive(false);
					break;

				case SHOWMODE.MANUAL_START:
					manualWindow.gameObject.SetActive(true);
					manualWindow.Reset();
					break;

				case SHOWMODE.SHOW:
					showLocationWindow.gameObject.SetActive(true);
					break;
			}
		}

		public void ResetPowerups()
		{
			// Saved powerups are deleted before each button reconfigures, so the buttons read the
			// cleared state.
			Settings.Powerups.DeleteAll();
			powerupFlashlightButton.configure();
			powerupJetpackButton.configure();
			powerupShoesButton.configure();
			powerupShieldButton.configure();
		}

		public void DoClose()
		{
			this.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// If the lookup returns null, the id stays empty and falls through to the closest match.
		/// For example, a lowercase "europe/london" fails the exact check, then is found by index
		/// in validTzIds and returned as the TZDB's "Europe/London".
		/// </summary>
		public string GetTimezoneIdFromLocation(double latitude, double longitude)
		{
			
			var ret = tzLookup.GetTimeZone(latitude, longitude);
			
			string id = string.Empty;
			if (ret != null)
			{
				id = ret.Result.ToString();
			}
			if (DateTimeZoneProviders.Tzdb.Ids.Contains(id))
			{
				Debug.Log("Exact Match: " + id);
				return id;
			}
			int idIndex = validTzIds.IndexOf(id.ToLower()); 
			if (idIndex >= 0)
			{
				id = DateTimeZoneProviders.Tzdb.Ids[idIndex];
				Debug.Log("Exact Match: " + id);
				return id;
			}
			// The closest-match index refers to validTzIds, whose order matches Tzdb.Ids.
			idIndex = StringUtils.GetClosestMatchInListIndex(id.ToLower(), validTzIds);
			id = DateTimeZoneProviders.Tzdb.Ids[idIndex];
			Debug.Log("Closest Match: " + id);
			return id;
		}
	}
}
