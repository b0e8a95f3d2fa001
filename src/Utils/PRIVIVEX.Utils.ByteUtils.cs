/*
 * Extension and static helpers for byte arrays: hex and UTF-8 conversion, URL-safe Base64 encoding
 * and decoding, slicing into new arrays, concatenation and element-by-element comparison. The
 * slicing methods allocate a fresh array and copy into it, leaving the source untouched.
 */
using System;
using System.Text;

namespace PRIVIVEX.Utils
{
  public static class ByteUtils
  {
      private static readonly char[] base64Padding = { '=' };

      public static string ToHexString(this byte[] arr)
      {
          StringBuilder sb = new StringBuilder();

          for (int i = 0; i < arr.Length; i++)
          {
              // Two lowercase hex digits per byte, so {10, 255} becomes "0aff".
              sb.Append(arr[i].ToString("x2"));
          }

          return sb.ToString();
      }

      public static string ToRegularString(this byte[] bytes)
      {
          return Encoding.UTF8.GetString(bytes);
      }

      public static byte[] FromRegularString(this string str)
      {
          return Encoding.UTF8.GetBytes(str);
      }

      public static byte[] Base64Decode(this string data)
      {
          string incoming = data
              .Replace('_', '/')
              .Replace('-', '+');

          // Padding is restored from the input length: a length of 6 gets "==" to reach 8, a
          // length of 7 gets "=", and lengths divisible by 4 are left as they are.
          switch (data.Length % 4)
          {
              case 2: incoming += "=="; break;
              case 3: incoming += "="; break;
          }

          return Convert.FromBase64String(incoming);
      }

      public static string Base64Encode(byte[] data)
      {
          // Maps '+' to '-' and '/' to '_' but keeps any '=' padding, which Base64Decode also
          // accepts.
          return Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');
      }

      /// <summary>
      /// Gets the last len bytes of a byte array.
      /// </summary>
      public static byte[] GetLastBytes(byte[] original, int len)
      {
          byte[] dest = new byte[len];
          // Takes the tail: for a 10-byte array and len 4, this copies indices 6 to 9.
          Array.Copy(original, original.Length - len, dest, 0, len);
          return dest;
      }

      /// <summary>
      /// Gets a subset of a byte array, starting from 0 - len'th byte.
      /// </summary>
      public static byte[] GetFirstBytes(byte[] original, int len)
      {
          byte[] dest = new byte[len];
          Array.Copy(original, dest, len);
          return dest;
      }

      public static byte[] GetRangeBytes(byte[] original, int start, int finish)
      {
          // finish is exclusive: start 2 and finish 5 give len 3, which is bytes 2, 3 and 4.
          int len = finish - start;
          return GetSequenceBytes(original, start, len);
      }

      /// <summary>
      /// Gets a a subset of a byte array, starting from position start to position start+len.
      /// </summary>
      public static byte[] GetSequenceBytes(byte[] original, int start, int len)
      {
          byte[] dest = new byte[len];
          Array.Copy(original, start, dest, 0, len);
          return dest;
      }

      public static byte[] Concat(byte[] part1, byte[] part2)
      {
          byte[] output = new byte[part1.Length + part2.Length];
          Array.Copy(part1, 0, output, 0, part1.Length);
          Array.Copy(part2, 0, output, part1.Length, part2.Length);
          return output;
      }

      public static bool CheckEqual(this byte[] a, byte[] b)
      {
          // Arrays of different lengths are never equal; otherwise the loop returns false at the
          // first differing byte.
          if (a.Length != b.Length)
              return false;

          for (int i = 0; i < a.Length; i++)
          {
              if (a[i] != b[i])
              {
                  return false;
              }
          }
          return true;
      }
  }
}
