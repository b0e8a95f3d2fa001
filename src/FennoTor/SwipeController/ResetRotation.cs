/*
 * Forces world rotation to identity every frame, cancelling any inherited rotation.
 */
using UnityEngine;

namespace FennoTor.SwipeController
{
	public class ResetRotation : MonoBehaviour
	{
		void Update()
		{
			transform.rotation = Quaternion.identity;
		}
	}
}
