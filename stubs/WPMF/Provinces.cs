// Stand-in for the World Political Map 2D package: its provinces, countries and regions, read from
// the small data file provinces.csv beside the program (WPMF/provinces.csv in the output directory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace WPMF
{
	/// <summary>One area of a province or country. The stand-in's provinces have one region each
	/// (region index 0) and keep no shape.</summary>
	public class Region
	{
	}

	public class Province
	{
		public string name;
		/// <summary>Index into WorldMap2D.countries; real countries start at 1.</summary>
		public int countryIndex;
		/// <summary>The province's centre as a point on the map: x = longitude / 360, y = latitude / 180,
		/// each from -0.5 to 0.5, as WorldMap2D.cursorLocation.</summary>
		public Vector2 center;
	}

	public class Country
	{
		public string name;
	}

	/// <summary>The provinces and countries of the data file, read once on first use.</summary>
	internal static class MapData
	{
		static Province[] provinces;
		static Country[] countries;
		static readonly object gate = new object();

		public static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "WPMF", "provinces.csv"); } }

		public static Province[] Provinces { get { Load(); return provinces; } }
		public static Country[] Countries { get { Load(); return countries; } }

		/// <summary>Lines: province,country,latitude,longitude. Lines starting with # and the header
		/// line are skipped. Countries are numbered in order of first appearance from 1; index 0 is a
		/// placeholder with an empty name.</summary>
		public static void Load()
		{
			lock (gate)
			{
				if (provinces != null) return;
				if (!File.Exists(FilePath)) throw new FileNotFoundException("World map data file is missing", FilePath);
				var provinceList = new List<Province>();
				var countryList = new List<Country> { new Country { name = string.Empty } };
				var countryIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				foreach (var raw in File.ReadAllLines(FilePath))
				{
					var line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("province,")) continue;
					var f = line.Split(',');
					if (f.Length != 4) throw new FormatException("Bad line in " + FilePath + ": " + line);
					float lat = float.Parse(f[2], CultureInfo.InvariantCulture);
					float lon = float.Parse(f[3], CultureInfo.InvariantCulture);
					string country = f[1].Trim();
					if (!countryIndex.TryGetValue(country, out int ci))
					{
						ci = countryList.Count;
						countryIndex[country] = ci;
						countryList.Add(new Country { name = country });
					}
					provinceList.Add(new Province { name = f[0].Trim(), countryIndex = ci, center = new Vector2(lon / 360f, lat / 180f) });
				}
				countries = countryList.ToArray();
				provinces = provinceList.ToArray();
			}
		}
	}
}
