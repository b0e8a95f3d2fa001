// Stand-in for the Zmanim library: zmanim for one date and place, from the sun's position.
using System;

namespace Zmanim
{
	/// <summary>
	/// Zmanim on the civil date of the given DateTime at the location, returned as wall-clock
	/// times (DateTimeKind.Unspecified) in the location's time zone, or null when the sun does not
	/// reach the needed position that day (far north or south). Sunrise and sunset are when the
	/// sun's upper edge meets the horizon (center 50 arc-minutes below it: refraction and the
	/// sun's radius); GetSunrise and GetSunset lower the horizon for the elevation, the other
	/// zmanim use sea level. Day-hours (sha'os zmaniyos) follow the GRA: a twelfth of sea-level
	/// sunrise to sea-level sunset.
	/// </summary>
	public class ComplexZmanimCalendar
	{
		private const double SunriseZenith = 90.0 + 50.0 / 60.0;
		private const double EarthRadiusMeters = 6356900.0;

		private readonly DateTime date;
		private readonly Utilities.GeoLocation location;

		public ComplexZmanimCalendar(DateTime date, Utilities.GeoLocation location)
		{
			if (location == null)
				throw new ArgumentNullException("location");
			this.date = date.Date;
			this.location = location;
		}

		public DateTime? GetSunrise()
		{
			return Crossing(SunriseZenith + ElevationDip(), true);
		}

		public DateTime? GetSunset()
		{
			return Crossing(SunriseZenith + ElevationDip(), false);
		}

		public DateTime? GetSeaLevelSunset()
		{
			return Crossing(SunriseZenith, false);
		}

		/// <summary>Dawn: the sun 16.1° below the horizon in the morning.</summary>
		public DateTime? GetAlosHashachar()
		{
			return Crossing(90.0 + 16.1, true);
		}

		/// <summary>Nightfall: the sun 8.5° below the horizon in the evening.</summary>
		public DateTime? GetTzais()
		{
			return Crossing(90.0 + 8.5, false);
		}

		/// <summary>Nightfall 72 minutes after sea-level sunset.</summary>
		public DateTime? GetTzais72()
		{
			return AddMinutes(GetSeaLevelSunset(), 72);
		}

		/// <summary>
		/// Rabbeinu Tam's bein hashmashos (two stars): after sea-level sunset by 5/18 of the time
		/// from dawn (sun 19.8° below the horizon) to sea-level sunrise.
		/// </summary>
		public DateTime? GetBainHasmashosRT2Stars()
		{
			DateTime? dawn = Crossing(90.0 + 19.8, true);
			DateTime? sunrise = Crossing(SunriseZenith, true);
			DateTime? sunset = GetSeaLevelSunset();
			if (!dawn.HasValue || !sunrise.HasValue || !sunset.HasValue)
				return null;
			return sunset.Value + TimeSpan.FromTicks((sunrise.Value - dawn.Value).Ticks * 5 / 18);
		}

		/// <summary>Midday: the sun on the meridian.</summary>
		public DateTime? GetChatzos()
		{
			return ToLocal(SolarCalculator.TransitUtc(date, location.Longitude));
		}

		public DateTime? GetSofZmanShmaGRA()
		{
			return AfterSunriseInDayHours(3);
		}

		public DateTime? GetSofZmanTfilaGRA()
		{
			return AfterSunriseInDayHours(4);
		}

		public DateTime? GetMinchaGedola()
		{
			return AfterSunriseInDayHours(6.5);
		}

		public DateTime? GetMinchaKetana()
		{
			return AfterSunriseInDayHours(9.5);
		}

		public DateTime? GetPlagHamincha()
		{
			return AfterSunriseInDayHours(10.75);
		}

		private DateTime? AfterSunriseInDayHours(double dayHours)
		{
			DateTime? sunrise = Crossing(SunriseZenith, true);
			DateTime? sunset = GetSeaLevelSunset();
			if (!sunrise.HasValue || !sunset.HasValue)
				return null;
			long dayHourTicks = (sunset.Value - sunrise.Value).Ticks / 12;
			return sunrise.Value + TimeSpan.FromTicks((long)(dayHourTicks * dayHours));
		}

		/// <summary>How far (degrees) the visible horizon lies below the level one at the elevation.</summary>
		private double ElevationDip()
		{
			double h = Math.Max(0, location.Elevation);
			return Math.Acos(EarthRadiusMeters / (EarthRadiusMeters + h)) * 180.0 / Math.PI;
		}

		private DateTime? Crossing(double zenith, bool rising)
		{
			DateTime? utc = SolarCalculator.ZenithCrossingUtc(date, location.Latitude, location.Longitude, zenith, rising);
			return utc.HasValue ? ToLocal(utc.Value) : (DateTime?)null;
		}

		private DateTime ToLocal(DateTime utc)
		{
			int offsetMs = location.TimeZone == null ? 0 : location.TimeZone.UtcOffset(utc);
			return DateTime.SpecifyKind(utc.AddMilliseconds(offsetMs), DateTimeKind.Unspecified);
		}

		private static DateTime? AddMinutes(DateTime? time, double minutes)
		{
			return time.HasValue ? time.Value.AddMinutes(minutes) : (DateTime?)null;
		}
	}
}
