#if UNITY_5_4_OR_NEWER
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation {
    public class AxisBillboard : MonoBehaviour {

		public Camera m_Camera;

		void Update()
		{
			transform.LookAt ( transform.position + ( m_Camera.transform.rotation * Vector3.forward ),
								m_Camera.transform.rotation * Vector3.up );
		}
	}
}
#endif
