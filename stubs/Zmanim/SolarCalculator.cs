// Stand-in for the Zmanim library: the sun's position (NOAA / Meeus low-precision formulas) and
// the UTC times at which it crosses a given zenith angle or the meridian.
using System;

namespace Zmanim
{
	internal static class SolarCalculator
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// UTC time of solar noon for the solar day that belongs to the civil date's noon at the
		/// given longitude.
		/// </summary>
		public static DateTime TransitUtc(DateTime date, double longitude)
		{
			double dayStart = DaysSinceEpoch(date.Date);
			double t = dayStart + 0.5 - longitude / 360.0;
			for (int i = 0; i < 3; i++) {
				double decl, eqTime;
				SunPosition(t, out decl, out eqTime);
				t = dayStart + (720.0 - 4.0 * longitude - eqTime) / 1440.0;
			}
			return FromDays(t);
		}

		/// <summary>
		/// UTC time the sun's center reaches the zenith angle (degrees from straight up) in the
		/// morning (rising) or evening of the civil date, or null if it does not that day.
		/// </summary>
		public static DateTime? ZenithCrossingUtc(DateTime date, double latitude, double longitude, double zenith, bool rising)
		{
			double dayStart = DaysSinceEpoch(date.Date);
			double t = dayStart + 0.5 - longitude / 360.0;
			for (int i = 0; i < 4; i++) {
				double decl, eqTime;
				SunPosition(t, out decl, out eqTime);
				double latRad = ToRad(latitude), declRad = ToRad(decl);
				double cosH = (Math.Cos(ToRad(zenith)) - Math.Sin(latRad) * Math.Sin(declRad))
					/ (Math.Cos(latRad) * Math.Cos(declRad));
				if (double.IsNaN(cosH) || cosH < -1 || cosH > 1)
					return null;
				double hourAngle = ToDeg(Math.Acos(cosH));
				double transit = 720.0 - 4.0 * longitude - eqTime;
				double minutes = rising ? transit - 4.0 * hourAngle : transit + 4.0 * hourAngle;
				t = dayStart + minutes / 1440.0;
			}
			return FromDays(t);
		}

		/// <summary>Declination (degrees) and equation of time (minutes) at t days since 1970 UTC.</summary>
		private static void SunPosition(double t, out double declination, out double equationOfTime)
		{
			double julianDay = t + 2440587.5;
			double c = (julianDay - 2451545.0) / 36525.0; // Julian centuries since J2000

			double meanLong = Normalize(280.46646 + c * (36000.76983 + c * 0.0003032));
			double meanAnomaly = 357.52911 + c * (35999.05029 - 0.0001537 * c);
			double eccentricity = 0.016708634 - c * (0.000042037 + 0.0000001267 * c);
			double m = ToRad(meanAnomaly);
			double center = Math.Sin(m) * (1.914602 - c * (0.004817 + 0.000014 * c))
				+ Math.Sin(2 * m) * (0.019993 - 0.000101 * c)
				+ Math.Sin(3 * m) * 0.000289;
			double omega = ToRad(125.04 - 1934.136 * c);
			double apparentLong = meanLong + center - 0.00569 - 0.00478 * Math.Sin(omega);

			double meanObliquity = 23.0 + (26.0 + (21.448 - c * (46.815 + c * (0.00059 - c * 0.001813))) / 60.0) / 60.0;
			double obliquity = ToRad(meanObliquity + 0.00256 * Math.Cos(omega));

			declination = ToDeg(Math.Asin(Math.Sin(obliquity) * Math.Sin(ToRad(apparentLong))));

			double y = Math.Tan(obliquity / 2);
			y *= y;
			double l0 = ToRad(meanLong);
			double e = eccentricity;
			double eq = y * Math.Sin(2 * l0) - 2 * e * Math.Sin(m) + 4 * e * y * Math.Sin(m) * Math.Cos(2 * l0)
				- 0.5 * y * y * Math.Sin(4 * l0) - 1.25 * e * e * Math.Sin(2 * m);
			equationOfTime = 4.0 * ToDeg(eq);
		}

		private static double DaysSinceEpoch(DateTime date)
		{
			return (DateTime.SpecifyKind(date, DateTimeKind.Utc) - Epoch).TotalDays;
		}

		private static DateTime FromDays(double days)
		{
			return Epoch.AddTicks((long)Math.Round(days * TimeSpan.TicksPerDay));
		}

		private static double Normalize(double degrees)
		{
			degrees %= 360.0;
			return degrees < 0 ? degrees + 360.0 : degrees;
		}

		private static double ToRad(double degrees) { return degrees * Math.PI / 180.0; }
		private static double ToDeg(double radians) { return radians * 180.0 / Math.PI; }
	}
}
