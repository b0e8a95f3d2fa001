using UnityEngine;

namespace FennoTor.SwipeController
{
	/// <summary>
	/// Attach this script as a parent of the camera object. 
	/// It will make an object with this script on follow its target.
	/// </summary>
	[AddComponentMenu("Camera-Control/Smooth Follow CSharp")]
	public class SmoothFollow : MonoBehaviour
	{
		public Transform target;
		public float distance = 10.0f;
		public float height = 5.0f;
		public float heightDamping = 2.0f;
		public float rotationDamping = 3.0f;

		void LateUpdate()
		{
			// Early out if we don't have a target
			if (!target) return;

			// Only the target's yaw is followed; its pitch and roll are ignored.
			float wantedRotationAngle = target.eulerAngles.y;
			float wantedHeight = target.position.y + height;

			// Yaw and height close a fraction of the gap each frame, e.g. damping 3 × deltaTime
			// 0.02 = 6%; LerpAngle takes the short way, so 350° to 10° turns 20°.
			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;

			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

			// Damp the height
			currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			// Convert the angle into a rotation
			Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

			// Set the position of the camera 
			transform.position = target.position;
			// Horizontal position is not damped: it snaps to distance units behind the target
			// along the damped yaw.
			transform.position -= currentRotation * Vector3.forward * distance;

			// Set the height of the camera
			transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

			// Always look at the target
			transform.LookAt(target);
		}
	}
}
