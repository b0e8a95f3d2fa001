using System.Collections.Generic;
using UnityEngine;

namespace PRIVIVEX.Utils
{
	/// <summary>
	/// Curves through control points.
	/// </summary>
	public static class Interpolate
	{
		/// <summary>
		/// A Catmull-Rom path through every point, with slices steps per segment. With loop the path
		/// closes back to the first point; otherwise the end points are repeated as their own
		/// neighbours. The points are computed lazily, on each enumeration.
		/// </summary>
		public static IEnumerable<Vector3> NewCatmullRom(Vector3[] points, int slices, bool loop)
		{
			if (points.Length == 0) yield break;
			if (points.Length == 1 || slices < 1)
			{
				foreach (var p in points) yield return p;
				yield break;
			}
			int segments = loop ? points.Length : points.Length - 1;
			for (int i = 0; i < segments; i++)
			{
				Vector3 p0 = Point(points, i - 1, loop), p1 = Point(points, i, loop);
				Vector3 p2 = Point(points, i + 1, loop), p3 = Point(points, i + 2, loop);
				for (int s = 0; s < slices; s++)
				{
					float t = s / (float)slices;
					yield return CatmullRom(p0, p1, p2, p3, t);
				}
			}
			yield return loop ? points[0] : points[points.Length - 1];
		}

		static Vector3 Point(Vector3[] points, int i, bool loop)
		{
			int n = points.Length;
			return loop ? points[(i % n + n) % n] : points[Mathf.Clamp(i, 0, n - 1)];
		}

		static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}
	}
}
