namespace PRIVIVEX.SimTool.Simulation {

	using UnityEngine;

	/// <summary>
	/// A phase owned by a simulation, which forwards its update calls.
	/// </summary>
	public abstract class BasePhase {

		public abstract void Update();
		public abstract void FixedUpdate();
		public abstract void Cleanup();
	}
}
