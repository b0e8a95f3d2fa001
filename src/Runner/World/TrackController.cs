/*
 * Supplies the mission's track pool to the PiecesController base and spaces each piece by its own
 * offset.
 */
using UnityEngine;
using DG.Tweening;

using PRIVIVEX.Utils;

namespace PRIVIVEX.Runner.World
{
	public class TrackController : PiecesController
	{
		WorldController world;

		public TrackController(WorldController _world) : base(_world)
		{
			world = _world;
		}

		public override MultiWeightedObjectPool GetPool()
		{
			return world.gameController.missionController.GetTrackPool();
		}

		/// <summary>
		/// Each piece must carry a TrackPiece component, because the spacing is read from it.
		/// </summary>
		public override float GetObjectSpacing(BasePiece piece)
		{
			return piece.GetComponent<TrackPiece>().spacingOffset;
		}

		public void addHeader(Texture2D materialTexture)
		{

		}
	}
}
