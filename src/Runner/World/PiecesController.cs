/*
 * Base spawner for pieces that form a chain along z ahead of the world. Subclasses supply the pool
 * and the spacing for each piece. Generate keeps _farthestPiece between calls: the first call
 * places one piece, and each call then adds pieces, each one spacing beyond the farthest, while
 * the farthest is still in front view. GenerateOneShot spawns a standalone piece that does not
 * join the chain.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Runner.World
{
	public abstract class PiecesController
	{
		private WorldController world;

		private BasePiece _farthestPiece;

		public PiecesController(WorldController _world)
		{
			world = _world;
		}

		public BasePiece farthestPiece
		{
			get
			{
				return _farthestPiece;
			}
		}

		public BasePiece GetSinglePiece()
		{
			return GetSinglePiece(string.Empty);
		}

		public BasePiece GetSinglePiece(string prefabId)
		{
			//First try a piece of the prefab we ask for
			int prefabIndex;
			MultiWeightedObjectPool pool = GetPool();

			GameObject piece = pool.GetObject(prefabId, out prefabIndex);

			if(piece == null)
			{
				return null;
			}

			BasePiece bp = piece.GetComponent<BasePiece>();

			// Records which pool and prefab slot the piece came from, as reported by GetObject.
			bp.poolPrefabIndex = prefabIndex;
			bp.pool = pool;

			//Where we place it if we get a new one
			Vector3 originPos = Vector3.zero;

			// New pieces start at x 0, y 0, at the world's front buffer.
			originPos.z = world.frontBufferZ;
			bp.transform.position = originPos;

			return bp;

		}

		/// <summary>
		/// This does not touch _farthestPiece, so one-shot pieces never affect where chain pieces
		/// are placed.
		/// </summary>
		public BasePiece GenerateOneShot(string prefabId)
		{
			return GetSinglePiece(prefabId);
		}

		public void Generate()
		{
			Generate(false, false);
		}

		public void GenerateInitialTrackFill()
		{
			Generate(true, false);
		}

		public List<BasePiece> GenerateAndReturn()
		{
			return Generate(false, true);
		}

		private List<BasePiece> Generate(bool fillToBackBuffer, bool andReturn)
		{
			List<BasePiece> returnList = null;
			
			if(andReturn)
			{
				returnList = new List<BasePiece>();
			}

			//INITIAL
			if(_farthestPiece == null)
			{
				_farthestPiece = GetSinglePiece();

				//Failure, couldn't get one to start with
				if(_farthestPiece == null) return returnList;

				// For the initial fill, the first piece moves to the origin, so the chain fills
				// from z 0 out to the front view rather than starting at the buffer.
				if(fillToBackBuffer)
				{
					_farthestPiece.transform.position = Vector3.zero;
				}

				if(andReturn)
				{
					returnList.Add(_farthestPiece);
				}
			}

			//FILL IN NEXT PIECES
			while(world.InFrontView(_farthestPiece))
			{
				BasePiece newFarthest = GetSinglePiece();

				if(newFarthest == null)
				{
					// When the pool runs out, generation stops with the chain unchanged; the next
					// call resumes from the same farthest piece.
					return returnList;
				}

				float spacing = GetObjectSpacing(newFarthest);

				// Each piece is placed relative to the previous farthest one. For example, with
				// the farthest at z 10 and a spacing of 5, the new piece goes to z 15.
				Vector3 newPosition = _farthestPiece.transform.position;
				newPosition.z += spacing;

				newFarthest.transform.position = newPosition;

				if(andReturn)
				{
					returnList.Add(newFarthest);
				}

				_farthestPiece = newFarthest;

				// With zero spacing the chain cannot advance, so the loop stops instead of
				// stacking pieces at one spot.
				if(spacing == 0)
				{
					return returnList;
				}
			}

			return returnList;
		}

		public abstract MultiWeightedObjectPool GetPool();

		public abstract float GetObjectSpacing(BasePiece piece);
	}

}
