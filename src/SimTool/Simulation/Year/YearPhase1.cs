/*
 * Intro year phase that waits for the learner to drag the Earth through a stretch of its orbit.
 * After the intro clip ends, month updates are watched. Once the rounded month has moved more than
 * four from the first one seen, two more clips play, and the simulation moves to the next phase
 * when they finish.
 */
using DG.Tweening;

namespace PRIVIVEX.SimTool.Simulation.Year {
	
	using UnityEngine;
	using System;
	
	
	public class YearPhase1 : BasePhase {

		[Serializable]
		public class PhaseSettings {
			public AudioClip introAudioClip;
			public AudioClip secondClip;
			public AudioClip lastClip;
			public Transform earthTransform;
		}
		
		private YearSimulation yearSimulation;
		private PhaseSettings phaseSettings;
		private int startMonth;
		private int gateNumber;

		private AudioClip currentAudio;

		public YearPhase1(PhaseSettings _phaseSettings,YearSimulation _yearSimulation) {
			phaseSettings = _phaseSettings;
			yearSimulation = _yearSimulation;

			yearSimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClip);
			// detectInitialMove runs when the intro finishes and clears the sequence listeners,
			// itself included, so it fires once.
			yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(detectInitialMove);

			yearSimulation.simulationsController.yearOrbitLabel.SetActive(true);
			yearSimulation.simulationsController.yearIsraelFlag.SetActive(true);
		}
		
		public override void Cleanup() {
			
		}

		void finishedInitialMove() {
			// Unsubscribing first stops later month updates from re-entering this method while the
			// clips play.
			yearSimulation.OnMonthUpdated.RemoveListener(onMonthUpdated);
			yearSimulation.simulationsController.CharacterTalk(new AudioClip[]{phaseSettings.secondClip,phaseSettings.lastClip});


			yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() => {
				yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
				yearSimulation.NextPhase(false);
			});
		}

		void detectInitialMove() {
			yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
			yearSimulation.simulationsController.yearOrbitLabel.SetActive(false);
			yearSimulation.OnMonthUpdated.AddListener(onMonthUpdated);
		}

		/// <summary>
		/// Gate 0 records the first month seen after the intro as startMonth; gate 1 waits for a
		/// move of more than four. Example: a start of 2 and a reached month of 7 give a distance
		/// of 5, which ends the step.
		/// </summary>
		void onMonthUpdated() {
			switch ( gateNumber ) {
				case 0:
					startMonth = Mathf.RoundToInt(yearSimulation.currentMonth);
					gateNumber++;
					break;
				case 1:
					if ( Mathf.Abs(Mathf.RoundToInt(yearSimulation.currentMonth) - startMonth) > 4 ) {
						finishedInitialMove();
					}
					break;
			}
		}
		
		public override void Update() {
		}
		
		public override void FixedUpdate() {
			
		}
	}
}
