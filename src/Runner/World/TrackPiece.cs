/*
 * A track segment piece holding its spacing offset, hidden from the Inspector.
 */
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class TrackPiece : BasePiece
	{
		[HideInInspector]
		public float spacingOffset = 3.15f;
	}
}
