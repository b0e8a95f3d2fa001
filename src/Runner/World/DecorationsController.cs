/*
 * Supplies the decorations pool and a spacing for decoration pieces to the PiecesController base.
 */
using PRIVIVEX.Runner.Questions;
using PRIVIVEX.Utils;
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class DecorationsController : PiecesController
	{
		WorldController world;
		public DecorationsController(WorldController _world) : base(_world)
		{
			world = _world;
		}

		public override MultiWeightedObjectPool GetPool()
		{
			return world.gameController.missionController.decorationsPool;
		}

		/// <summary>
		/// Spacing reuses the collectible min and max distances and is picked at random on each
		/// call.
		/// </summary>
		public override float GetObjectSpacing(BasePiece piece)
		{
			return Random.Range(world.collectibleMinDistance, world.collectibleMaxDistance);
		}
	}
}
