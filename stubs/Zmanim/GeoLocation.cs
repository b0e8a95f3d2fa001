// Stand-in for the Zmanim library: a place on earth with its time zone.
using System;
using Zmanim.TimeZone;

namespace Zmanim.Utilities
{
	/// <summary>The name is not kept: nothing reads it.</summary>
	public class GeoLocation
	{
		/// <summary>Degrees, north positive.</summary>
		public double Latitude { get; private set; }
		/// <summary>Degrees, east positive.</summary>
		public double Longitude { get; private set; }
		/// <summary>Meters above sea level.</summary>
		public double Elevation { get; private set; }
		public ITimeZone TimeZone { get; private set; }

		public GeoLocation(string name, double latitude, double longitude, double elevation, ITimeZone timeZone)
		{
			if (latitude < -90 || latitude > 90)
				throw new ArgumentOutOfRangeException("latitude", latitude, "Latitude must be between -90 and 90");
			if (longitude < -180 || longitude > 180)
				throw new ArgumentOutOfRangeException("longitude", longitude, "Longitude must be between -180 and 180");
			Latitude = latitude;
			Longitude = longitude;
			Elevation = elevation;
			TimeZone = timeZone;
		}
	}
}
