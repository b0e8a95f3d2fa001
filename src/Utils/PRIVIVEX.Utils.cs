/*
 * Converts integers below 900 into Hebrew letter numerals and sorts latitude/longitude pairs into
 * hemispheres. The numeral conversion looks up the hundreds, tens and units parts in a static
 * table, from largest to smallest, then reverses the whole string before returning it. The same
 * reversal is also offered as a string extension. The static constructor fills the table, so it is
 * ready before any method runs. Hemisphere sorting does not depend on the numeral code: it returns
 * a new info object, and that object's flag methods read its two fields.
 */
using System;
using System.Collections.Generic;

namespace PRIVIVEX.Utils
{
    public static class HebrewUtils
    {
        /// <summary>
        /// Maps numbers to letter strings; 15 and 16 have their own entries, which are used in
        /// place of the 10+5 and 10+6 combinations.
        /// </summary>
        private static Dictionary<int, string> values;

        public static string NumberToString(int n)
        {
            string hebNum;
            // hebrew number
            string hebRepr = string.Empty;

            // Numbers of 900 and above come back as plain decimal digits, not reversed.
            if (n >= 900)
            {
                return n.ToString();
            }

            if (n == 15 || n == 16)
            {
                values.TryGetValue(n, out hebRepr);
            }
            else
            {
                if (n >= 100)
                {
                    // Drops the last two digits, so 115 gives 100. That entry is appended and
                    // subtracted, leaving 15 for the special case below.
                    int reducedN = n - n % 100;
                    values.TryGetValue(reducedN, out hebNum);
                    hebRepr += hebNum;
                    n -= reducedN;
                }

                if (n == 15 || n == 16)
                {
                    values.TryGetValue(n, out hebNum);
                    hebRepr += hebNum;
                    n = 0;
                }
                else if (n >= 10)
                {
                    int reducedN = n - n % 10;
                    values.TryGetValue(reducedN, out hebNum);
                    hebRepr += hebNum;
                    n -= reducedN;
                }

                // Zero or negative input gets here with nothing appended, so the result is an
                // empty string.
                if (n > 0)
                {
                    values.TryGetValue(n, out hebNum);
                    hebRepr += hebNum;
                }

            }

            // Reverses the letters, so 115, built as the letter for 100 and then the two for 15,
            // comes out in the opposite order.
            char[] hebRepr_CharArray = hebRepr.ToCharArray();
            Array.Reverse(hebRepr_CharArray);
            return new string(hebRepr_CharArray);
        }

        public static string ReverseString(this string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse( charArray );
            return new string( charArray );
        }

        static HebrewUtils()
        {
            values = new Dictionary<int, string>()
        {
            {1,"א"},
            {2,"ב"},
            {3,"ג"},
            {4,"ד"},
            {5,"ה"},
            {6,"ו"},
            {7,"ז"},
            {8,"ח"},
            {9,"ט"},
            {10,"י"},
            {15,"טו"},
            {16,"טז"},
            {20,"כ"},
            {30,"ל"},
            {40,"מ"},
            {50,"נ"},
            {60,"ס"},
            {70,"ע"},
            {80,"פ"},
            {90,"צ"},
            {100,"ק"},
            {200,"ר"},
            {300,"ש"},
            {400,"ת"},
            {500,"תק"},
            {600,"תר"},
            {700,"תש"},
            {800,"תת"}
        };
        }
    }

    public static class LocationUtils
    {
        public enum Hemisphere
        {
            EQUATOR, NORTH, SOUTH, EAST, WEST
        };

        public class HemisphereInfo
        {
            public Hemisphere Vertical;
            public Hemisphere Horizontal;

            public HemisphereInfo() { }

            public bool isNorth()
            {
                return Vertical == Hemisphere.NORTH;
            }

            public bool isSouth()
            {
                return Vertical == Hemisphere.SOUTH;
            }

            public bool isEast()
            {
                return Horizontal == Hemisphere.EAST;
            }

            public bool isWest()
            {
                return Horizontal == Hemisphere.WEST;
            }

        }

        /// <summary>
        /// Each axis is sorted by its own sign. A zero latitude or longitude maps to EQUATOR, and
        /// NaN matches no branch, so the field keeps its default, EQUATOR, the enum's first member.
        /// </summary>
        public static HemisphereInfo GetHemisphereInfo(double latitude, double longitude)
        {
            HemisphereInfo hemiInfo = new HemisphereInfo();
            if (latitude == 0)
            {
                hemiInfo.Vertical = Hemisphere.EQUATOR;
            }
            else if (latitude > 0)
            {
                hemiInfo.Vertical = Hemisphere.NORTH;
            }
            else if (latitude < 0)
            {
                hemiInfo.Vertical = Hemisphere.SOUTH;
            }

            if (longitude == 0)
            {
                hemiInfo.Horizontal = Hemisphere.EQUATOR;
            }
            else if (longitude > 0)
            {
                hemiInfo.Horizontal = Hemisphere.EAST;
            }
            else if (longitude < 0)
            {
                hemiInfo.Horizontal = Hemisphere.WEST;
            }

            return hemiInfo;
        }
    }
}
