/*
 * Base for a simulation made of numbered phases. It forwards Unity's Update and FixedUpdate to the
 * current phase. Every phase change or cleanup first calls Cleanup on that phase and then clears
 * it.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace PRIVIVEX.SimTool.Simulation {
	public abstract class BaseSimulation : MonoBehaviour {
		public WindowController.WindowSprite[] windowSpriteList;
		public SimulationsController simulationsController;
		protected BasePhase currentPhase;
		public abstract int GetQuestionsPhase();
		protected int currentPhaseIndex;

		protected Camera sceneCamera {
			get {
				return simulationsController.sceneCamera;
			}
		}

		// On cleanup, close the current phase
		public virtual void Cleanup() {
			CloseCurrentPhase();
		}

		// Change phase
		public virtual void ShowPhase(int _currentPhaseIndex, bool initFirst) {
			CloseCurrentPhase();
			currentPhaseIndex = _currentPhaseIndex;
			Analytics.CustomEvent("SIMULATIONS_PHASE_START", new Dictionary<string, object>() {
				{ "mission", Globals.currentMission.ToString() },
				{ "simulationMode", Globals.currentSimulationMode.ToString() },
				{ "phaseNumber", _currentPhaseIndex }
			});

			if (initFirst) {
				simulationsController.ResetUniverse();
				simulationsController.window.spriteList = windowSpriteList;
				simulationsController.window.counterPanelContainer.SetActive(true);
				simulationsController.window.imageLabel.gameObject.SetActive(true);
			}
		}

		// Calls the cleanup function of the current phase
		private void CloseCurrentPhase() {
			if (currentPhase != null) {
				currentPhase.Cleanup();
				currentPhase = null;
			}
		}

		// Go to next phase
		public void NextPhase(bool initFirst) {
			ShowPhase(currentPhaseIndex + 1, initFirst);
		}

		// Go to prev phase
		public void PrevPhase(bool initFirst) {
			ShowPhase(currentPhaseIndex - 1, initFirst);
		}

		void FixedUpdate() {
			if (currentPhase != null) {
				currentPhase.FixedUpdate();
			}
		}

		protected virtual void Update() {
			if (currentPhase != null) {
				currentPhase.Update();
			}
		}
	}
}
