/*
 * A pooled decoration piece exposing its assigned MeshRenderer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PRIVIVEX.Runner.World
{
	public class DecorationPiece : BasePiece 
	{
		public MeshRenderer meshRenderer;
	}
}
