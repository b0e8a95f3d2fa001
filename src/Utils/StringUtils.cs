using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

namespace PRIVIVEX.Utils {
public static class StringUtils {
  public static bool IsNullOrEmpty(String value) {
      return (value == null || value.Length == 0);
  }

  public static bool IsNullOrWhiteSpace(String value) {
      if (value == null) return true;

      for(int i = 0; i < value.Length; i++) {
          if(!Char.IsWhiteSpace(value[i])) return false;
      }

      return true;
  }


  // the Levenshtein distance is a string metric for measuring the difference between two sequences
  // We are using it to match names with roughly the same spelling
  // Calculated using the Wagner-Fischer algorithm
  public static string GetClosestMatchInList(string needle, List<string> haystack) {
    // Throws on an empty haystack, because the index defaults to 0.
    return haystack[GetClosestMatchInListIndex(needle, haystack)];
  }

  public static int GetClosestMatchInListIndex(string needle, List<string> haystack) {
    int ret = 0;
    int bestDistance = -1;
    for(int i=0; i < haystack.Count; i++) {
      string str = haystack[i];
      int distance = ComputeLevenshteinDistance(needle, str);
      // The strict less-than keeps the first entry on ties.
      if(bestDistance == -1 || distance < bestDistance) {
        ret = i;
        bestDistance = distance;
      }
    }
    return ret;
  }

  /// <summary>
  /// Example: "kitten" and "sitting" give 3.
  /// </summary>
  public static int ComputeLevenshteinDistance(string s, string t) {
    var n = s.Length;
    var m = t.Length;
    // Row and column 0 hold the cost of building a prefix from nothing, which is why the table has
    // n+1 by m+1 cells.
    var d = new int[n + 1, m + 1];

    // Step 1
    if (n == 0) {
      return m;
		}

    if (m == 0) {
      return n;
		}

    // Step 2
    for (var i = 0; i <= n; d[i, 0] = i++) {
			// this space intentionally left blank
		}
    for (var j = 0; j <= m; d[0, j] = j++) {
			// this space intentionally left blank
		}

    // Step 3
    for (var i = 1; i <= n; i++) {
      //Step 4
      for (var j = 1; j <= m; j++) {
        // Step 5
        var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

        // Step 6
        d[i, j] = Math.Min(
            Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
      }
    }
    // Step 7
    return d[n, m];
  }

  public static string ToHex(string s) {
    byte[] bytes = Encoding.UTF8.GetBytes(s);
    string hex = BitConverter.ToString(bytes);
    // BitConverter separates bytes with dashes; removing them gives two uppercase hex digits per
    // UTF-8 byte.
    hex = hex.Replace("-", string.Empty);
    return hex;
  }
}
}
