/*
 * Supplies the obstacle pool and a spacing based on the shrinking obstacle distance to the
 * PiecesController base.
 */
using PRIVIVEX.Runner.Questions;
using PRIVIVEX.Utils;
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class ObstaclesController : PiecesController
	{
		WorldController world;
		TrackPiece farthestPiece;

		int trackCounter;

		public ObstaclesController(WorldController _world) : base(_world)
		{
			world = _world;
		}

		public override MultiWeightedObjectPool GetPool()
		{
			return world.gameController.missionController.obstaclePool;
		}

		/// <summary>
		/// Spacing is random within runnerObstacleDistance plus or minus obstacleDistanceVariance.
		/// For example, distance 12 with variance 2 gives a value from 10 to 14, so as
		/// WorldController shrinks the distance, obstacles come closer together.
		/// </summary>
		public override float GetObjectSpacing(BasePiece piece)
		{
			float obstacleMinDistanceVariance = Globals.runnerObstacleDistance - world.obstacleDistanceVariance;
			float obstacleMaxDistanceVariance = Globals.runnerObstacleDistance + world.obstacleDistanceVariance;

			return Random.Range(obstacleMinDistanceVariance, obstacleMaxDistanceVariance);
		}
	}
}
