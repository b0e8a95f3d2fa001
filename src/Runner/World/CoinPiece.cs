/*
 * On Awake, builds one middle-lane, bottom-lane Block collider on this piece.
 */
using UnityEngine;

namespace PRIVIVEX.Runner.World
{
	public class CoinPiece : BasePiece
	{
		void Awake()
		{
			Block b = new Block();
			b.horizontal = HLANE.MIDDLE;
			b.vertical = VLANE.BOTTOM;
			b.createCollider(gameObject);
		}
	}
}
