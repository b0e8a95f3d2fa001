/*
 * Supplies the question headers pool to the PiecesController base.
 */
using PRIVIVEX.Runner.Questions;
using PRIVIVEX.Utils;
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class QuestionsHeaderController : PiecesController
	{
		WorldController world;
		public QuestionsHeaderController(WorldController _world) : base(_world)
		{
			world = _world;
		}
		
		public override MultiWeightedObjectPool GetPool()
		{
			return world.gameController.missionController.questionHeadersPool;
		}

		/// <summary>
		/// Returns no spacing, unlike the random gaps of the other controllers.
		/// </summary>
		public override float GetObjectSpacing(BasePiece piece)
		{
			return 0;
		}
	}
}
