// Stand-in for the Unity engine's Camera: one simple perspective model (a pinhole at the camera's
// position looking along its forward, fieldOfView vertical, over Screen.width × Screen.height),
// or an orthographic view orthographicSize units from the screen's middle to its top.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (var go in EngineHost.AllSceneObjects())
				{
					var c = go.GetComponent<Camera>();
					if (c != null && c.isActiveAndEnabled && go.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		float Focal { get { return (Screen.height / 2f) / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
			var local = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, Focal);
			return new Ray(transform.position, transform.rotation * local);
		}

		/// <summary>Screen x and y in pixels; z is the depth along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (orthographic) return new Vector3(Screen.width / 2f + local.x / UnitsPerPixel, Screen.height / 2f + local.y / UnitsPerPixel, local.z);
			float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return new Vector3(Screen.width / 2f + local.x / z * Focal, Screen.height / 2f + local.y / z * Focal, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float scale = orthographic ? UnitsPerPixel : position.z / Focal;
			var local = new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}
}
