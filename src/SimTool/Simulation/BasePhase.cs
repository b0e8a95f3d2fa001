/*
 * Contract for a simulation phase, driven and cleaned up by BaseSimulation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.SimTool.Simulation {
	public abstract class BasePhase {
		public abstract void Update();

		public abstract void Cleanup();

		public abstract void FixedUpdate();
	}
}
