/*
 * A track piece that records which pool and prefab slot it came from, so it can be returned to the
 * right pool. Its world-space size is measured once, on first access, by merging the bounds of all
 * child renderers.
 */
using UnityEngine;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Runner.World
{
	public class BasePiece : MonoBehaviour
	{
		[HideInInspector]
		public int poolPrefabIndex;

		[HideInInspector]
		public MultiWeightedObjectPool pool;

		private Vector3 _size;
		private Vector3 _halfSize;
		/// <summary>
		/// Set after the first measurement; later moves or scale changes do not update size or
		/// halfSize.
		/// </summary>
		private bool hasMeasured;
		private Bounds _bounds;

		public Vector3 size
		{
			get
			{
				measureSizes();
				return _size;
			}
		}

		public Vector3 halfSize
		{
			get
			{
				measureSizes();
				return _halfSize;
			}
		}

		private void measureSizes()
		{
			if(!hasMeasured)
			{
				// The bounds start as a zero-size point at the piece's position, so the pivot is
				// always inside them. With the pivot at z 0 and one renderer spanning z 2 to 4,
				// the size in z is 4.
				_bounds = new Bounds(transform.position, Vector3.zero);
				Renderer[] allRends = GetComponentsInChildren<Renderer>();
				foreach(Renderer rend in allRends)
				{
					_bounds.Encapsulate(rend.bounds);
				}

				_size = _bounds.size;
				_halfSize = _bounds.extents;

				hasMeasured = true;
			}
		}
	}
}
