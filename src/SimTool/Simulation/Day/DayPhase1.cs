/*
 * Phase that waits for the user to turn the day axis far enough in the right direction. The
 * constructor starts the intro speech and subscribes to axis changes and clip completion. The
 * arrows appear when the intro ends, or stay as they are if the user moves first. Each axis change
 * adds or subtracts the angle turned, and reaching endThreshhold moves to the next phase with
 * initFirst.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVIVEX.Utils;
using System;

namespace PRIVIVEX.SimTool.Simulation.Day {
	public class DayPhase1 : BasePhase {
		private DaySimulation daySimulation;
		private float movedAmount;
		private Vector3 oldDir;
		private bool removedIntro;
		public DayPhase1(PhaseSettings _phaseSettings, DaySimulation _daySimulation) {
			phaseSettings = _phaseSettings;
			daySimulation = _daySimulation;
			daySimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClips);
			// Add listener for axis rotation
			daySimulation.simulationsController.dayAxis.onAxisChange.AddListener(onAxisChanged);
			daySimulation.simulationsController.audioSequencer.OnClipComplete.AddListener(introClipComplete);

			oldDir = daySimulation.simulationsController.dayAxis.transform.up;
		}

		private void introClipComplete(AudioClip targetClip) {
			daySimulation.simulationsController.audioSequencer.OnClipComplete.RemoveListener(introClipComplete);
			daySimulation.simulationsController.axisDeco.SetActive(true);
			removedIntro = true;
		}

		// Callback for axis rotation
		private void onAxisChanged(float axisDelta, float inputDiff) {

			if (!removedIntro) {
				daySimulation.simulationsController.audioSequencer.OnClipComplete.RemoveListener(introClipComplete);
				removedIntro = true;
			}
			// Deltas within plus or minus moveThreshhold change neither the speech nor the arrows,
			// but they still count toward movedAmount.
			if (inputDiff < -phaseSettings.moveThreshhold) {
				// Wrong way - show arrows
				daySimulation.simulationsController.CharacterTalk(phaseSettings.wrongAudio);
				daySimulation.simulationsController.axisDeco.SetActive(true);
			}
			else if (inputDiff > phaseSettings.moveThreshhold) {
				// Right dircetion - hide arrows
				daySimulation.simulationsController.CharacterIdle();
				daySimulation.simulationsController.axisDeco.SetActive(false);
			}
			// Calc the amount of movement in terms of angular distance
			float magnitude;
			Vector3 axis;
			// The angle between successive up vectors is always positive. inputDiff supplies the
			// sign.
			Quaternion.FromToRotation(oldDir, daySimulation.simulationsController.dayAxis.transform.up).ToAngleAxis(out magnitude, out axis);
			oldDir = daySimulation.simulationsController.dayAxis.transform.up;
			if (inputDiff < 0) {
				movedAmount -= magnitude;
			}
			else if (inputDiff > 0) {
				movedAmount += magnitude;
			}
			// Check if enough movement was made
			if (movedAmount >= phaseSettings.endThreshhold) {
				daySimulation.NextPhase(true);
			}
		}

		public override void Cleanup() {
		}

		public override void Update() {

		}

		public override void FixedUpdate() {
		}

		[Serializable]
		public class PhaseSettings {
			public AudioClip[] introAudioClips;
			public AudioClip wrongAudio;
			public float endThreshhold;
			public float moveThreshhold;
		}
		private PhaseSettings phaseSettings;
	}
}
