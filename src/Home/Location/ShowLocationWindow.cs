/*
 * Displays a location's latitude, longitude, timezone and elevation, and tries to fill in a zero
 * elevation from the Google Maps elevation service. reset picks the location, writes the text
 * fields and, when elevation is zero, starts UpdateElevation. UpdateElevation arms a timeout tween
 * and sends a web request, and either one can lead to FinishedElevationRequest. That method tears
 * down both through ClearServicesRequest, then either shows the failure text or calls reset again
 * to display the new value. AcceptChanges stores the displayed location in settings and moves the
 * settings window to its accepted mode.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using PRIVIVEX.Settings_Helper;
using static PRIVIVEX.Settings_Helper.Location;
using SimpleJSON;

using DG.Tweening;

namespace PRIVIVEX.Home.Location
{
	public class ShowLocationWindow : MonoBehaviour {
		public LocationSettingsWindow locationSettings;
		public float timeoutForService;

		public Text locationTextLatitude;
		public Text locationTextLongitude;
		public Text locationTextTimezone;
		public Text locationTextElevation;

		public string latitudeHeader,
			longitudeHeader,
			timezoneHeader,
			elevationHeader,
			elevationFailText,
			elevationWaitText;

		GeoSerialized geoSerialized;

		Coroutine currentCoroutine;
		Tween currentTween;
		WWW www;


		void Start() {

		}
		void Update() {
		}

		/// <summary>
		/// Disposes the pending request, stops the lookup coroutine and kills the timeout tween,
		/// nulling each one so a repeated call finds nothing left to stop.
		/// </summary>
		public void ClearServicesRequest() {
			if (www!=null) {
				www.Dispose();
				www = null;
			}

			if (currentCoroutine!=null) {
				StopCoroutine(currentCoroutine);
				currentCoroutine = null;
			}

			if (currentTween != null) {
				currentTween.Kill();
				currentTween = null;
			}
		}

		public void AcceptChanges() {
			Settings.Location.SetGeo(geoSerialized);
			locationSettings.Show(LocationSettingsWindow.SHOWMODE.LOCATION_ACCEPTED);
		}

		public void reset(GeoSerialized _geoSerialized) {
			// Clearing first means a new location never shares the screen with a lookup still
			// running for an older one.
			ClearServicesRequest();

			// A null argument falls back to the saved location; if there is none, manual entry is
			// shown and the text fields are left as they were.
			if (_geoSerialized == null) {
				_geoSerialized = Settings.Location.GetGeoSerialized();
			}

			if (_geoSerialized == null) {
				locationSettings.Show(LocationSettingsWindow.SHOWMODE.MANUAL_START);
				return;
			} else {
				this.geoSerialized = _geoSerialized;	
			}

			locationTextLatitude.text = latitudeHeader + Math.Round(geoSerialized.latitude, 2).ToString();
			locationTextLongitude.text = longitudeHeader + Math.Round(geoSerialized.longitude, 2).ToString();
			locationTextTimezone.text = timezoneHeader + geoSerialized.tzId;
			// Zero is treated as missing elevation, so a place truly at zero metres also triggers
			// a lookup.
			if (geoSerialized.elevation == 0) {
				currentCoroutine = StartCoroutine(UpdateElevation());
			} else {
				locationTextElevation.text = elevationHeader + Math.Round(geoSerialized.elevation, 2).ToString();
			}
		}

		IEnumerator UpdateElevation() {
			// If no answer arrives within timeoutForService seconds, FinishedElevationRequest runs
			// anyway and its ClearServicesRequest call abandons the request.
			currentTween = DOVirtual.DelayedCall(
				timeoutForService, 
				FinishedElevationRequest
			);
			locationTextElevation.text = elevationHeader + elevationWaitText;

			Debug.LogFormat("Since elevation is 0, attempting to improve accuracy of elevation via google maps...");

			// InvariantCulture keeps a dot as the decimal separator, so 51.5 is never written as
			// 51,5, which would break the comma-separated latitude,longitude pair.
			var url = "https://maps.googleapis.com/maps/api/elevation/json?locations=" +
				geoSerialized.latitude.ToString(CultureInfo.InvariantCulture) + "," + geoSerialized.longitude.ToString(CultureInfo.InvariantCulture) +
				"&key=YOUR_GOOGLE_MAPS_API_KEY";
			www = new WWW(url);
			yield return www;

			if (www.error != null || www.text == string.Empty) {
				Debug.Log(www.error);
				Debug.Log(www.text);
			} else {
				var response = JSONNode.Parse(www.text).AsObject;
				// Only the first result's elevation is taken; any other reply leaves elevation at
				// zero, which FinishedElevationRequest then reports as a failure.
				if (response["status"] != null && response["status"].Value == "OK" &&
				    response["results"] != null && response["results"][0] != null &&
				    response["results"][0]["elevation"] != null
				) {
					geoSerialized.elevation = response["results"][0]["elevation"].AsDouble;
					Debug.LogFormat("Improved elevation accuracy: {0}", geoSerialized.elevation);
				} else {
						Debug.Log("Unable to parse results");
				}
			}

			FinishedElevationRequest();
		}

		void FinishedElevationRequest() {
			Debug.Log("Finished!");
			ClearServicesRequest();
			// A non-zero elevation makes reset print it directly instead of starting another
			// lookup.
			if (geoSerialized.elevation == 0) {
				//something was wrong if we did not obtain results
				locationTextElevation.text = elevationHeader + elevationFailText;
			} else {
				//call itself to show improved results
				reset(geoSerialized);
			}
		}


	}

}
