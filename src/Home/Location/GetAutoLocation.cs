/*
 * Finds the device location, either from the saved cache or by asking the platform location
 * service and then, failing that, an IP geolocation service. A fresh request is a coroutine paired
 * with a DOTween delayed call that acts as its timeout. Whichever reaches FinishedServicesRequest
 * first clears the other through ClearRequest and raises one of the success or failure events.
 * ClearRequest stops the location service, web request, coroutine and tween, so a new request
 * cancels an old one. On success the timezone id is looked up from the coordinates before
 * listeners receive the result.
 */
#region Imports

using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine.Events;
using static PRIVIVEX.Settings_Helper.Location;
using SimpleJSON;

#endregion

namespace PRIVIVEX.Home.Location
{
	public class GetAutoLocation : MonoBehaviour
	{
		[System.Serializable] public class UnityEventLocation : UnityEvent<GeoSerialized> {}

		public LocationSettingsWindow locationSettings;

		public float timeoutForService;
		public string ipInfoToken;

		public UnityEventLocation OnGotCachedSettings;
		public UnityEvent OnGotFailedSettings;
		public UnityEventLocation OnGotNewSettings;

		/// <summary>
		/// The result being built; null means no location was found yet. It is shared by the
		/// coroutine and the timeout callback.
		/// </summary>
		GeoSerialized geoSerialized;
		Coroutine currentCoroutine;
		Tween currentTween;
		WWW www;

		/// <summary>
		/// A cached location is passed straight to OnGotCachedSettings, with no timeout, analytics
		/// or timezone lookup. fromNew set to true forces a fresh request even when a cache exists.
		/// </summary>
		public void GetLocationSettings(bool fromNew)
		{
			geoSerialized = Settings.Location.GetGeoSerialized();
			if (geoSerialized == null || fromNew)
			{
				currentCoroutine = StartCoroutine(RequestFromServices());
			}
			else
			{
				OnGotCachedSettings.Invoke(geoSerialized);
			}
		}

		/// <summary>
		/// Safe to call more than once, because each handle is nulled after it is released and
		/// stopping the location service again does nothing.
		/// </summary>
		public void ClearRequest()
		{
			Input.location.Stop();
			if (www != null)
			{
				www.Dispose();
				www = null;
			}
			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}
			if (currentTween != null)
			{
				currentTween.Kill();
				currentTween = null;
			}
		}

		/// <summary>
		/// Drops any partial result, so FinishedServicesRequest reports failure and listeners can
		/// switch to manual entry.
		/// </summary>
		public void AbortToManual()
		{
			geoSerialized = null;
			FinishedServicesRequest();
		}

		/// <summary>
		/// ClearRequest runs first. Called from the timeout, it stops the coroutine; called at the
		/// coroutine's end, it kills the pending timeout. Either way the result is reported only
		/// once per request.
		/// </summary>
		void FinishedServicesRequest()
		{
			ClearRequest();
			if (geoSerialized != null)
			{
				Analytics.CustomEvent("LOCATION_AUTO_RESULT", new Dictionary<string, object>() {
					{"was_success", true}
				});
				
				// tzId is filled only on this fresh path; cached results keep whatever tzId they
				// were saved with.
				geoSerialized.tzId = locationSettings.GetTimezoneIdFromLocation(geoSerialized.latitude, geoSerialized.longitude);

				Debug.LogFormat("Got Essential Info: Latitude {0} Longitude {1} Elevation {2} Timezone {3}", geoSerialized.latitude, geoSerialized.longitude, geoSerialized.elevation, geoSerialized.tzId);
				OnGotNewSettings.Invoke(geoSerialized);
			}
			else
			{
				Analytics.CustomEvent("LOCATION_AUTO_RESULT", new Dictionary<string, object>() {
					{"was_success", false}
				});

				Debug.Log("Location timed out (or aborted to manual)!");
				OnGotFailedSettings.Invoke();
			}
		}

		IEnumerator RequestFromServices()
		{
			// This runs before StartCoroutine returns, so currentCoroutine still points to any
			// earlier request, and that earlier one is what gets stopped here.
			ClearRequest();

			// The timer starts before the service work. If it fires while GPS is initializing or
			// the web request is pending, geoSerialized is still null and the request is reported
			// as failed.
			currentTween = DOVirtual.DelayedCall(timeoutForService, FinishedServicesRequest);

			geoSerialized = null;
			Analytics.CustomEvent("LOCATION_AUTO_START");

			Debug.Log("Getting info from GPS Service");    
			var locationService = Input.location;
						   
			if(locationService.isEnabledByUser)
			{
				locationService.Start();

				// Waits only while initializing. lastData is read only once the service runs;
				// otherwise the IP lookup below is tried.
				while(locationService.status == LocationServiceStatus.Initializing)
				{
					yield return null;
				}

				// A Failed or Stopped status leaves geoSerialized null, so the IP lookup below
				// runs.
				if (locationService.status == LocationServiceStatus.Running)
				{
					var locationInfo = locationService.lastData;
					geoSerialized = new GeoSerialized();
					geoSerialized.latitude = locationInfo.latitude;
					geoSerialized.longitude = locationInfo.longitude;
					// Only the GPS path sets elevation; the IP path leaves it at its default.
					geoSerialized.elevation = locationInfo.altitude;

					Analytics.CustomEvent("LOCATION_AUTO_TYPE", new Dictionary<string, object>() {
							{"type", "gps"}
						});
				}
			}

			if (geoSerialized == null) {

				string ipUrl = "http://ipinfo.io/geo";
				// The token query is appended only when a token is set.
				if (ipInfoToken != string.Empty)
				{
					ipUrl += "?token=" + ipInfoToken;
				}
				Debug.Log("#LWI# GPS Service couldn't start... getting IP Address");
				Debug.Log(ipUrl);
				www = new WWW(ipUrl);
				yield return www;

				// On a web error or an empty body, geoSerialized stays null and the request ends
				// as a failure.
				if (www.error != null || www.text == string.Empty) {
					Debug.Log(www.error);
					Debug.Log(www.text);
				}
				else {
					var N = JSONNode.Parse(www.text);
					var obj = N.AsObject;
					string loc = obj["loc"];
					// loc holds "latitude,longitude"; for example "40.71,-74.01" gives latitude
					// 40.71 and longitude -74.01. It is parsed with the invariant culture, so the
					// dot is the decimal separator whatever the device locale.
					if (loc != null && loc.IndexOf(",") != -1)
					{
						var coords = N["loc"].Value.Split(new char[] {','});
						geoSerialized = new GeoSerialized();
						geoSerialized.latitude = double.Parse(coords[0], CultureInfo.InvariantCulture);
						geoSerialized.longitude = double.Parse(coords[1], CultureInfo.InvariantCulture);
						Analytics.CustomEvent("LOCATION_AUTO_TYPE", new Dictionary<string, object>() {
								{"type", "ip"}
							});
					}
				}
			}

			// Reached whether or not a location was found, and it cancels the pending timeout.
			FinishedServicesRequest();
		}
	}
}
