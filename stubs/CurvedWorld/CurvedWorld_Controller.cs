// Stand-in for the CurvedWorld shader package's controller: there is no renderer, so the bend
// is only the two values the game sets and eases.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_Controller : MonoBehaviour
	{
		public float _V_CW_Bend_X;
		public float _V_CW_Bend_Y;
	}
}
