namespace GeoTimeZone
{
    /// <summary>
    /// Class to encode latitude and longitude
    /// </summary>
    internal static class Geohash
    {
        /// <summary>
        /// Array of Geohash bits
        /// </summary>
        private static readonly int[] Bits = new[] { 16, 8, 4, 2, 1 };

        /// <summary>
        /// String for Geohash encode
        /// </summary>
        private const string Base32 = "0123456789bcdefghjkmnpqrstuvwxyz";

        /// <summary>
        /// Encodes latitude and longitude coordinates to be inserted in the Geohash
        /// </summary>
        /// <param name="latitude">Latitude</param>
        /// <param name="longitude">Longitude</param>
        /// <param name="precision">Precision required</param>
        /// <returns>String with latitude and logitude encoded</returns>
        public static string Encode(double latitude, double longitude, int precision = 12)
        {
            // Is the first bit of hash
            bool isEven = true;
            var bitCount = 0;
            int bit = 0;
            int pos = 0;
            // Bits alternate, longitude first, and each one halves the remaining range. A value
            // equal to the midpoint goes to the lower half.
            var lat = new double[] { -90.0, 90.0 };
            var lon = new double[] { -180.0, 180.0 };

            // Is the key precision valid
            if (precision < 1 || precision > 20)
            {
                // Precision outside 1–20 falls back to 12 characters, which is 60 bits.
                precision = 12;
            }

            var geoHash = new char[precision];

            // While length of key is valid
            while (pos < precision)
            {
                if (isEven)
                {
                    double mid = (lon[0] + lon[1]) / 2;
                    if (longitude > mid)
                    {
                        bit |= Bits[bitCount];
                        lon[0] = mid;
                    }
                    else
                    {
                        lon[1] = mid;
                    }
                }
                else
                {
                    double mid = (lat[0] + lat[1]) / 2;
                    if (latitude > mid)
                    {
                        bit |= Bits[bitCount];
                        lat[0] = mid;
                    }
                    else
                    {
                        lat[1] = mid;
                    }
                }

                isEven = !isEven;
                // Five bits make one Base32 character, taken most significant bit first. For (0,
                // 0) the first bits are 0, 0, 1, 1, 1, so the hash starts with '7'.
                if (bitCount < 4)
                {
                    bitCount++;
                }
                else
                {
                    geoHash[pos] = Base32[bit];
                    pos++;
                    bitCount = 0;
                    bit = 0;
                }
            }

            return new string(geoHash);
        }
    }
}
