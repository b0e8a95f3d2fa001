/*
 * Places newly generated collectible pieces on the track and supplies the pool and spacing for the
 * PiecesController base. SetupCollectibles takes the new pieces and the obstacle pools' in-use
 * lists. It fixes each piece's final position and moves it into an obstacle's free block when it
 * overlaps one.
 */
using PRIVIVEX.Runner.Questions;
using PRIVIVEX.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class CollectiblesController : PiecesController
	{
		WorldController world;
		TrackPiece farthestPiece;

		int trackCounter;

		public CollectiblesController(WorldController _world) : base(_world)
		{
			world = _world;
		}

		public void SetupCollectibles(List<BasePiece> pieces, List<GameObject>[] activeObstaclePools)
		{
			List<ObstaclePiece> obstacles = new List<ObstaclePiece>();
			
			foreach(var obstacleObjectsInUse in activeObstaclePools)
			{
				foreach (var o in obstacleObjectsInUse)
				{
					obstacles.Add(o.GetComponent<ObstaclePiece>());
				}
			}

			foreach (var piece in pieces)
			{
				Block b = Block.getRandomBlock();
				b.vertical = VLANE.BOTTOM;
				
				Vector3 pos = b.getPosition(piece.transform.position.z);

				// The first obstacle whose z span covers pos.z decides placement. For example, an
				// obstacle at z 20 with size.z 5 covers 20 to 25, so pos.z 23 matches and 26 does
				// not.
				foreach (var obstacle in obstacles)
				{
					if (pos.z >= obstacle.transform.position.z)
					{
						if (pos.z <= obstacle.transform.position.z + obstacle.size.z)
						{
							if (b.fitInto(obstacle.blocks))
							{
								b.setPosition(ref pos);
							}

							// The search stops at the first overlapping obstacle, whether or not
							// the block fit.
							break;
						}
					}
				}

				// The allCollectiblesCentered debug flag overrides any fitted lane by putting x
				// and y at 0.
				if (world.gameController.debugSettings.allCollectiblesCentered)
				{
					pos.x = 0;
					pos.y = 0;
				}

				piece.transform.position = pos;

				if (piece is QuestionPiece)
				{
					(piece as QuestionPiece).question = world.gameController.questions.currentQuestion;
				}
			}
		}

		public override MultiWeightedObjectPool GetPool()
		{
			return world.gameController.missionController.collectiblesPool;
		}

		public override float GetObjectSpacing(BasePiece piece)
		{
			return Random.Range(world.collectibleMinDistance, world.collectibleMaxDistance);
		}
	}
}
