/*
 * Adapts a NodaTime TZDB time zone to Zmanim's ITimeZone. The constructor looks the id up; when
 * that fails, validZone is false and zone stays null. Offsets come from converting a DateTime to
 * an Instant, and daylight saving from scanning the zone's intervals for that year.
 */
using System;
using NodaTime;
using NodaTime.TimeZones;
using UnityEngine;
using Zmanim.Extensions;

namespace Zmanim.TimeZone {
public class JiTimeZone : ITimeZone, ICloneable {
	public bool validZone;
	private NodaTime.DateTimeZone zone = null;

	public JiTimeZone(string tzId) {
		this.validZone = true;
		try {
			this.zone = NodaTime.DateTimeZoneProviders.Tzdb[tzId];
			Debug.LogFormat("Created zone {0}", this.zone.Id);
		} catch(Exception ex) {
			Debug.LogWarningFormat("Could not set timezone for {0} {1}", tzId, ex);
			this.validZone = false;
		}
	}
	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the same zone.
	/// </summary>
	public object Clone() {
		return this.MemberwiseClone();
	}

	public int UtcOffset(DateTime dateTime) {

		// The cast's offset follows DateTime.Kind. The result is the total offset in milliseconds,
		// so +02:00 gives 7200000.
		var dtos = (System.DateTimeOffset)dateTime;
		Instant instant = Instant.FromDateTimeOffset(dtos);
		return this.zone.GetUtcOffset(instant).Milliseconds;
	}
	public bool IsDaylightSavingTime(DateTime dateTime) {

		// convert to date time offset
		var dtos = (System.DateTimeOffset)dateTime;
		Instant instant = Instant.FromDateTimeOffset(dtos);

    var year = dateTime.Year;
		// Local midnights on 1 January of this year and the next, mapped leniently so that gaps or
		// repeated times do not throw.
		var start = new LocalDateTime(year,
			                            1,
			                            1,
			                            0,
			                            0).InZoneLeniently(this.zone).ToInstant();
    var end = new LocalDateTime(year+1,
                                1,
                                1,
                                0,
                                0).InZoneLeniently(this.zone).ToInstant();

    var intervals = this.zone.GetZoneIntervals(start, end);
    foreach(var i in intervals) {
      // Intervals that end in this calendar year or later, or never end, are checked, so one
      // that runs on into the next year (a southern summer) still counts.
      if(i.HasEnd && i.IsoLocalEnd.Year < year) {
                continue;
            }
      if(i.Contains(instant)) {
                // Nonzero savings in the interval holding the instant means daylight saving; no
                // matching interval gives false.
                return i.Savings != Offset.Zero;
            }
    }
    return false;
	}
	public string GetId() {
		return this.zone.Id;
	}
	public string GetDisplayName() {
		return this.zone.Id;
	}
	public int GetOffset(long timeFromEpoch) {
		return UtcOffset(timeFromEpoch.ToDateTime());
	}
}
}
