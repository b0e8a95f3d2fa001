using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace GeoTimeZone
{
    /// <summary>
    /// Finds the time zone of a point from the tz database's zone table: the zone whose principal
    /// place is nearest to the point, by great-circle distance.
    /// </summary>
    public class TimeZoneLookup : MonoBehaviour
    {
        /// <summary>
        /// The zone table, one zone a line: id, latitude and longitude in degrees, tab-separated;
        /// lines starting with # are comments.
        /// </summary>
        public TextAsset zoneTable;

        /// <summary>
        /// Raised once the table has been read.
        /// </summary>
        public UnityEvent OnDataLoaded;

        struct Zone
        {
            public string id;
            public double latitude, longitude;
        }

        List<Zone> zones;

        public bool dataIsReady
        {
            get { return zones != null; }
        }

        public void LoadData()
        {
            var list = new List<Zone>();
            foreach (var raw in zoneTable.text.Split('\n'))
            {
                var line = raw.Trim();
                if (line == string.Empty || line.StartsWith("#"))
                    continue;
                var parts = line.Split('\t');
                list.Add(new Zone
                {
                    id = parts[0],
                    latitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                    longitude = double.Parse(parts[2], CultureInfo.InvariantCulture)
                });
            }
            zones = list;
            if (OnDataLoaded != null)
                OnDataLoaded.Invoke();
        }

        /// <summary>
        /// Null until the data is loaded.
        /// </summary>
        public TimeZoneResult GetTimeZone(double latitude, double longitude)
        {
            if (!dataIsReady)
                return null;
            string best = null;
            double bestDistance = double.MaxValue;
            foreach (var zone in zones)
            {
                double d = CentralAngle(latitude, longitude, zone.latitude, zone.longitude);
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = zone.id;
                }
            }
            return new TimeZoneResult { Result = best };
        }

        static double CentralAngle(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180;
            double dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
