/*
 * An obstacle piece with a special type; on Awake each of its blocks creates a collider on it.
 */
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class ObstaclePiece : BasePiece
	{
		public enum SPECIALTYPE
		{
			NONE,
			SNOW,
			WATER,
		}

		public SPECIALTYPE specialType;

		public Block[] blocks;

		void Awake()
		{
			foreach (Block b in blocks)
			{
				b.createCollider(gameObject);
			}
		}
	}
}
