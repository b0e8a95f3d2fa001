// Stand-in for the World Political Map 2D package's map component: a flat quad whose local x and y
// run from -0.5 to 0.5 (longitude -180..180, latitude -90..90); a click on it picks the province
// whose centre is nearest by great-circle distance.
using System;
using UnityEngine;

namespace WPMF
{
	public class WorldMap2D : MonoBehaviour
	{
		/// <summary>A click farther than this from every province centre is on no province.</summary>
		public const float ProvinceClickLimitKm = 600f;
		const float EarthRadiusKm = 6371f;

		/// <summary>Called with (provinceIndex, regionIndex) when a province is clicked. The project's
		/// own OnProvinceEvent delegate lives in src/WPMF, which this library cannot see; any handler
		/// with that signature subscribes here as a method group.</summary>
		public event Action<int, int> OnProvinceClick;

		/// <summary>The last clicked point on the map, in local coordinates (-0.5..0.5 on x and y).</summary>
		public Vector2 cursorLocation;

		public Province[] provinces { get { return MapData.Provinces; } }
		public Country[] countries { get { return MapData.Countries; } }

		void Awake()
		{
			MapData.Load();
		}

		/// <summary>Puts the cursor back on the middle of the map (latitude 0, longitude 0).</summary>
		public void CenterMap()
		{
			cursorLocation = Vector2.zero;
		}

		void Update()
		{
			if (!Input.GetMouseButtonDown(0)) return;
			var cam = Camera.main;
			if (cam == null) return;
			var ray = cam.ScreenPointToRay(Input.mousePosition);
			var plane = new Plane(transform.forward, transform.position);
			float enter;
			if (!plane.Raycast(ray, out enter)) return;
			var local = transform.InverseTransformPoint(ray.GetPoint(enter));
			if (Mathf.Abs(local.x) > 0.5f || Mathf.Abs(local.y) > 0.5f) return;
			cursorLocation = new Vector2(local.x, local.y);
			int index = ProvinceAt(cursorLocation);
			if (index >= 0 && OnProvinceClick != null) OnProvinceClick(index, 0);
		}

		/// <summary>The province whose centre is nearest the map point, or -1 when none is within
		/// ProvinceClickLimitKm.</summary>
		int ProvinceAt(Vector2 point)
		{
			var all = provinces;
			int best = -1;
			double bestKm = ProvinceClickLimitKm;
			for (int i = 0; i < all.Length; i++)
			{
				double km = DistanceKm(point, all[i].center);
				if (km <= bestKm) { bestKm = km; best = i; }
			}
			return best;
		}

		/// <summary>Great-circle (haversine) distance between two map points.</summary>
		static double DistanceKm(Vector2 a, Vector2 b)
		{
			double lat1 = a.y * Math.PI, lat2 = b.y * Math.PI;
			double dLat = lat2 - lat1, dLon = (b.x - a.x) * 2 * Math.PI;
			double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			return 2 * EarthRadiusKm * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
		}
	}
}
