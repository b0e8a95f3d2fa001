/*
 * Runs the runner's moving world each frame. It owns the track, obstacle, collectible, decoration
 * and question-header controllers and has them generate pieces. It then slides every in-use pooled
 * object along negative z and returns pieces that are fully behind backBufferZ. StartControllers
 * must run before active is set, since Update uses the controllers whenever active is true;
 * Cleanup clears them and turns active off. It also shrinks the shared obstacle distance over time
 * and drives the game timer from the environment animation.
 */
using PRIVIVEX.Runner;
using PRIVIVEX.Runner.Character;
using PRIVIVEX.Utils;

using DG.Tweening;

using System.Collections.Generic;
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class WorldController : MonoBehaviour
	{
		[Tooltip("Position behind which we remove the object")]
		public float backBufferZ;

		[Tooltip("Multiplier for object movement from GameController base speed")]
		public float objectSpeedMultiplier;

		[Tooltip("Multiplier for sky movement from GameController base speed")]
		public float skySpeedMultiplier;

		[Tooltip("obstacle distance variance")]
		public float obstacleDistanceVariance;

		public float obstacleShrinkSpeed;
		public float obstacleMinDistance;
		public float obstacleMaxDistance;
		
		[Tooltip("Minimum random distance between collectibles")]
		public float collectibleMinDistance;

		[Tooltip("Maximum random distance between collectibles")]
		public float collectibleMaxDistance;

		public GameController gameController;
		public CurveController curveController;

		[HideInInspector]
		public bool active;

		[HideInInspector]
		public bool objectsEnabled;

		TrackController _track;
		ObstaclesController _obstacles;
		CollectiblesController _collectibles;
		QuestionsHeaderController _questions;

		DecorationsController _stamDecorations;

		public void Cleanup()
		{
			active = false;

			_track = null;
			_obstacles = null;
			_collectibles = null;
			_questions = null;

			_stamDecorations = null;
		}

		public void StartControllers()
		{
			_track = new TrackController(this);
			_obstacles = new ObstaclesController(this);
			_collectibles = new CollectiblesController(this);

			_stamDecorations = new DecorationsController(this);

			_questions = new QuestionsHeaderController(this);

			_track.GenerateInitialTrackFill();
		}
		
		public void RefreshSkyAnimationSpeed()
		{
			foreach(Animator animator in gameController.missionController.environmentAnimators)
			{
				// The speed is copied at call time, so a later change to baseSpeed needs another
				// call.
				animator.speed = skySpeed;
			}
		}

		float objectSpeed
		{
			get
			{
				return gameController.baseSpeed * objectSpeedMultiplier;
			}
		}

		float skySpeed
		{
			get
			{
				return gameController.baseSpeed * skySpeedMultiplier;
			}
		}

		public float frontBufferZ
		{
			get
			{
				// This is the front limit used by InFrontView: camera z plus trackLength. For
				// example, a camera at 0 with trackLength 100 gives 100.
				return gameController.missionController.camera.transform.position.z + gameController.missionController.trackLength;
			}
		}

		public TrackController track
		{
			get
			{
				return _track;
			}
		}

		public QuestionsHeaderController questions
		{
			get
			{
				return _questions;
			}
		}

		public float currentAnimationPerc
		{
			get
			{
				// Reads only layer 0 of the first environment animator; for a looping state, the
				// integer part of normalizedTime counts whole loops.
				return gameController.missionController.environmentAnimators[0].GetCurrentAnimatorStateInfo(0).normalizedTime;
			}

			set
			{
				foreach (Animator animator in gameController.missionController.environmentAnimators)
				{
					animator.enabled = true;
					AnimatorUtils.PlayFromPerc(animator, value);
				}
			}
		}

		void Update()
		{
			// The nullGame debug flag skips the whole frame, GameLoopModify included.
			if (gameController.debugSettings.nullGame)
			{
				return;
			}

			if (active)
			{
				_track.Generate();

				if (objectsEnabled)
				{
					// A debug static distance of 0 or more overrides the shrinking distance and
					// removes the variance on every frame. Otherwise, a runnerObstacleDistance of
					// -1 marks the distance as unset, so it starts at obstacleMaxDistance.
					if (gameController.debugSettings.obstacleStaticDistance > -1)
					{
						Globals.runnerObstacleDistance = gameController.debugSettings.obstacleStaticDistance;
						obstacleDistanceVariance = 0f;
					}
					else if (Globals.runnerObstacleDistance == -1)
					{
						Globals.runnerObstacleDistance = obstacleMaxDistance;
					}

					_obstacles.Generate();

					_stamDecorations.Generate();

					if (!gameController.debugSettings.noCollectibles)
					{
						// Obstacles are generated first, so this frame's new obstacles are in the
						// in-use lists that collectibles are fitted against.
						_collectibles.SetupCollectibles(_collectibles.GenerateAndReturn(), gameController.missionController.obstaclePool.GetListObjectsInUse());
					}

					// The distance shrinks linearly and is clamped at obstacleMinDistance. For
					// example, a shrink speed of 0.5 and a 0.02 s frame remove 0.01.
					Globals.runnerObstacleDistance -= Time.deltaTime * obstacleShrinkSpeed;
					if (Globals.runnerObstacleDistance < obstacleMinDistance)
					{
						Globals.runnerObstacleDistance = obstacleMinDistance;
					}
				}

				gameController.timer.perc = currentAnimationPerc;

				MoveAll();
			}

			gameController.missionController.GameLoopModify();
		}

		void MoveAll()
		{
			Vector3 pos;
			List<BasePiece> returns = new List<BasePiece>();

			foreach(MultiWeightedObjectPool pool in gameController.missionController.allObjectPools)
			{
				List<GameObject>[] listOfListsObjectsInUse = pool.GetListObjectsInUse();

				foreach (List<GameObject> objectsInUse in listOfListsObjectsInUse)
				{
					foreach (GameObject o in objectsInUse)
					{
						pos = o.transform.position;
						// Each object moves by objectSpeed, which is baseSpeed times
						// objectSpeedMultiplier; for example, 10 × 1.5 gives 15 units per second.
						pos.z -= Time.deltaTime * objectSpeed;
						o.transform.position = pos;

						if (pos.z < backBufferZ)
						{
							BasePiece bp = o.GetComponent<BasePiece>();
							// Adding size.z to the local copy tests the piece's far end. For
							// example, with backBufferZ -10 and size 5, z -12 gives -7 and the
							// piece stays, while z -16 gives -11 and it is returned.
							pos.z += bp.size.z;
							if (pos.z < backBufferZ)
							{
								returns.Add(bp);
							}
						}
					}
				}
			}

			foreach (BasePiece p in returns)
			{
				ReturnPiece(p);
			}
		}

		public bool InBackView(GameObject obj)
		{
			// A piece whose origin is not behind backBufferZ counts as in view, and its size is
			// not checked.
			if (obj.transform.position.z < backBufferZ)
			{
				return InBackView(obj.GetComponent<BasePiece>());
			}

			return true;
		}

		public bool InBackView(BasePiece piece)
		{
			if (piece.transform.position.z + piece.size.z < backBufferZ)
			{
				return false;
			}

			return true;
		}

		public bool InFrontView(BasePiece piece)
		{
			// A piece is out of view only when its near end, z minus size.z, lies beyond
			// frontBufferZ.
			if (piece.transform.position.z - piece.size.z > frontBufferZ)
			{
				return false;
			}

			return true;
		}

		public void ReturnPiece(BasePiece piece)
		{
			piece.pool.ReturnObject(piece.poolPrefabIndex, piece.gameObject);
		}
	}
}
