// Stand-in for the Unity engine's Camera: one simple perspective model (a pinhole at the camera's
// position looking along its forward, fieldOfView vertical, over Screen.width × Screen.height).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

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

		public Ray ScreenPointToRay(Vector3 position)
		{
			var local = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, Focal);
			return new Ray(transform.position, transform.rotation * local);
		}

		/// <summary>Screen x and y in pixels; z is the depth along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return new Vector3(Screen.width / 2f + local.x / z * Focal, Screen.height / 2f + local.y / z * Focal, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var local = new Vector3((position.x - Screen.width / 2f) * position.z / Focal, (position.y - Screen.height / 2f) * position.z / Focal, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
