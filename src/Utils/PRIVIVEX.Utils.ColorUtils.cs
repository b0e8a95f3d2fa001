/*
 * Converts Color32 values to and from RGBA hex, either as an eight-character string or as a 32-bit
 * integer, with red in the highest byte and alpha in the lowest.
 */
using System.Globalization;

using UnityEngine;

namespace PRIVIVEX.Utils
{
	public static class ColorUtils
	{
     


        public static string Color32ToHexString(Color32 color)
        {
          // Two uppercase digits per channel; e.g. r 255, g 0, b 16, a 255 gives "FF0010FF".
          string hexString =  color.r.ToString("X2") + //convert r to Hex
                              color.g.ToString("X2") + //convert g to Hex
                              color.b.ToString("X2") + //convert b to Hex
                              color.a.ToString("X2");  //convert a to Hex

          return hexString;
          }


        public static Color32 HexStringToColor32(string hex)
        {
            // Expects at least eight hex characters with no leading '#'; the first eight are read
            // as RR GG BB AA.
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber); 
          return new Color32 (r, g, b, a);
        }

        public static Color32 HexIntToColor32(uint HexVal)
        {
		    // Each channel is shifted down and masked; e.g. 0xFF000080 gives R 255, G 0, B 0, A
		    // 128.
		    byte R = (byte)((HexVal >> 24) & 0xFF);
		    byte G = (byte)((HexVal >> 16) & 0xFF);
		    byte B = (byte)((HexVal >> 8) & 0xFF);
		    byte A = (byte)((HexVal >> 0) & 0xFF);
            return new Color32 (R, G, B, A);
        }
	}
}
