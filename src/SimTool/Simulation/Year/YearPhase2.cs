/*
 * Second year phase. After its intro, each month update plays the current window image's label
 * clip whenever that clip changes. The learner must drag the Earth more than four months from the
 * first month seen and then back to it. A closing clip then plays, and FinishedLearn is called
 * when it ends.
 */
using DG.Tweening;

namespace PRIVIVEX.SimTool.Simulation.Year {
	
	using UnityEngine;
	using System;
	
	
	public class YearPhase2 : BasePhase {
		
		[Serializable]
		public class PhaseSettings {
			public AudioClip introAudioClip;
			public AudioClip lastClip;
			public Transform earthTransform;
		}
		
		private YearSimulation yearSimulation;
		private PhaseSettings phaseSettings;
		private int startMonth;
		private int gateNumber;
		
		private AudioClip currentAudio;
		
		public YearPhase2(PhaseSettings _phaseSettings,YearSimulation _yearSimulation) {
			phaseSettings = _phaseSettings;
			yearSimulation = _yearSimulation;

			yearSimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClip);
			yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() => {
				yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
				yearSimulation.OnMonthUpdated.AddListener(onMonthUpdated);
			});
		}
		
		public override void Cleanup() {
			
		}
		
		void onMonthUpdated() {
			AudioClip newClip = yearSimulation.simulationsController.window.currentSprite.labelAudio;
			// currentAudio stops the same label clip from replaying on every update within one
			// month.
			if ( newClip != null && newClip != currentAudio ) {
				currentAudio = newClip;
				yearSimulation.simulationsController.CharacterTalk(currentAudio);
				yearSimulation.simulationsController.window.imageLabel.gameObject.SetActive(true);
			}

			// Gates: 0 stores startMonth, 1 waits for a distance over four, and 2 waits for the
			// rounded month to equal startMonth again.
			switch ( gateNumber ) {
				case 0:
					startMonth = Mathf.RoundToInt(yearSimulation.currentMonth);
					gateNumber++;
					break;
				case 1:
					if ( Mathf.Abs(Mathf.RoundToInt(yearSimulation.currentMonth) - startMonth) > 4 ) {
						gateNumber++;
					}
					break;
				case 2:
					if ( Mathf.RoundToInt(yearSimulation.currentMonth) == startMonth ) {
						yearSimulation.simulationsController.CharacterTalk(phaseSettings.lastClip);
						// This drops every runtime listener on OnMonthUpdated, not only this one,
						// which ends the gate checks.
						yearSimulation.OnMonthUpdated.RemoveAllListeners();
						yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() => {
							yearSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
							yearSimulation.simulationsController.FinishedLearn();
						});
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
