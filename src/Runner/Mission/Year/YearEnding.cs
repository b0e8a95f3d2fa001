/*
 * Component for the year-ending object, holding a celebrationTime setting.
 */
using UnityEngine;

using DG.Tweening;

namespace PRIVIVEX.Runner.Mission.Year
{
	public class YearEnding : MonoBehaviour
	{
		public float celebrationTime;

		public void Init()
		{

		}
	}
}
