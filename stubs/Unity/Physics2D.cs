// Stand-in for the Unity engine's 2D colliders: polygon and circle shapes in their object's local
// plane, tested through the object's transform so they turn with it.
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;

		/// <summary>True when the world point, brought into the object's local plane, lies inside the shape.</summary>
		public bool OverlapPoint(Vector2 point)
		{
			var local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Contains(new Vector2(local.x, local.y) - offset);
		}

		protected abstract bool Contains(Vector2 local);
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		protected override bool Contains(Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
				if ((points[i].y > p.y) != (points[j].y > p.y) && p.x < (points[j].x - points[i].x) * (p.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
					inside = !inside;
			return inside;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		protected override bool Contains(Vector2 p) { return p.magnitude <= radius; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
	}

	public static class Physics2D
	{
		/// <summary>The nearest enabled 2D collider whose plane the ray meets inside its shape.</summary>
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
		{
			var best = new RaycastHit2D { distance = distance };
			foreach (var c in EngineHost.AllSceneObjects().SelectMany(g => g.GetComponents<Collider2D>()))
			{
				if (!c.isActiveAndEnabled || Mathf.Abs(ray.direction.z) < 1e-9f) continue;
				float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
				var p = ray.GetPoint(t);
				if (t < 0 || t > best.distance || !c.OverlapPoint(p)) continue;
				best = new RaycastHit2D { collider = c, point = p, distance = t };
			}
			return best;
		}
	}
}
