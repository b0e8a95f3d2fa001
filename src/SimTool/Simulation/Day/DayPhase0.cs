/*
 * A phase with no behavior. It stores the settings and simulation it is given, its settings class
 * has no fields, and all three overrides are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVIVEX.Utils;
using Zmanim.Utilities;
using System;

namespace PRIVIVEX.SimTool.Simulation.Day {
	public class DayPhase0 : BasePhase {
		private DaySimulation daySimulation;
		public DayPhase0(PhaseSettings _phaseSettings, DaySimulation _daySimulation) {
			phaseSettings = _phaseSettings;
			daySimulation = _daySimulation;
		}

		public override void Cleanup() {
		}

		public override void Update() {
		}

		public override void FixedUpdate() {
		}

		[Serializable]
		public class PhaseSettings {
		}
		private PhaseSettings phaseSettings;
	}
}
