/*
 * Year phase with no behaviour of its own: the constructor only stores its settings and the
 * simulation, and Update, FixedUpdate and Cleanup do nothing, so nothing here advances the
 * simulation.
 */
namespace PRIVIVEX.SimTool.Simulation.Year {
	using UnityEngine;
	using System;
	
	using Utils;
	using DG.Tweening;
	using Zmanim.JewishCalendar;
	
	public class YearPhase0 : BasePhase {

		[Serializable]
		public class PhaseSettings {
			public float animatorSpeed;
		}
		
		private YearSimulation yearSimulation;
		private PhaseSettings phaseSettings;
		
		public YearPhase0(PhaseSettings _phaseSettings,YearSimulation _yearSimulation) {
			phaseSettings = _phaseSettings;
			yearSimulation = _yearSimulation;
		}
		
		public override void Cleanup() {
			
		}
		
		public override void Update() {
		}
		
		public override void FixedUpdate() {
			
		}
	}
}
