// Stand-in for the Zmanim library: the time zone interface and a fixed-offset time zone.
using System;

namespace Zmanim.TimeZone
{
	/// <summary>
	/// A time zone as the zmanim calculations need it. Offsets are in milliseconds; a DateTime
	/// passed in is an instant (give it DateTimeKind.Utc), a long is milliseconds since 1970 UTC.
	/// </summary>
	public interface ITimeZone
	{
		int UtcOffset(DateTime dateTime);
		bool IsDaylightSavingTime(DateTime dateTime);
		string GetId();
		string GetDisplayName();
		int GetOffset(long timeFromEpoch);
	}

	/// <summary>A zone with a fixed whole-hour offset from UTC and no daylight saving time.</summary>
	public class OffsetTimeZone : ITimeZone
	{
		private readonly int hours;

		public OffsetTimeZone(int hours)
		{
			this.hours = hours;
		}

		public int UtcOffset(DateTime dateTime)
		{
			return hours * 3600000;
		}

		public bool IsDaylightSavingTime(DateTime dateTime)
		{
			return false;
		}

		/// <summary>"UTC", "UTC+2", "UTC-5".</summary>
		public string GetId()
		{
			return hours == 0 ? "UTC" : "UTC" + (hours > 0 ? "+" : "-") + Math.Abs(hours);
		}

		public string GetDisplayName()
		{
			return GetId();
		}

		public int GetOffset(long timeFromEpoch)
		{
			return hours * 3600000;
		}
	}
}
