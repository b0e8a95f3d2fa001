/*
 * Lets the user turn the day axis until the hour falls inside a target range. The constructor
 * shows the flag, clears listeners left by earlier phases, plays the intro and spins the axis, and
 * only then re-enables the axis and subscribes onAxisChanged. Each axis change reads
 * DaySimulation.getHour. A hit in range unsubscribes, plays the success clip, rotates the axis
 * back to 0, blocks touch and advances when the audio sequence ends. A miss only updates the
 * per-window-index bookkeeping fields.
 */
using DG.Tweening;
using PRIVIVEX.SimTool.Simulation.Day;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Day
{
    public class DayPhase3 : BasePhase
    {
        private DaySimulation daySimulation;
        private PhaseSettings phaseSettings;
        [Serializable]
        public class PhaseSettings
        {
            /// <summary>
            /// targetMin and targetMax are compared inclusively against getHour, a float between 1
            /// and 24.
            /// </summary>
            public int targetMin;
            public int targetMax;
            public AudioClip introAudioClip;
            public float startRotation;
            public float hideSpinTime;
            public float moveDetectionThreshhold;
            public AudioClip successAudio;
        }

        /// <summary>
        /// Starts at -1 so the first call sees a change for any non-negative window index.
        /// </summary>
        private int lastAudioIndex = -1;
        /// <summary>
        /// Set once a move larger than moveDetectionThreshhold happens while the window shows one
        /// index; cleared whenever that index changes.
        /// </summary>
        private bool playedAudioForThreshhold;

        public DayPhase3(PhaseSettings _phaseSettings, DaySimulation _daySimulation)
        {
            phaseSettings = _phaseSettings;
            daySimulation = _daySimulation;

            daySimulation.simulationsController.dayAxis.enabled = false;
            daySimulation.simulationsController.IsraelFlag.SetActive(true);
            // Drops DayPhase2's sequence-complete listener, which calls NextPhase, so the end of
            // this intro clip does not advance the lesson again.
            daySimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
            Vector3 targetRot = daySimulation.simulationsController.dayAxis.transform.localEulerAngles;

            // With FastBeyond360 this is one full turn plus startRotation; for example,
            // startRotation 90 spins to 450 and ends visually at 90.
            targetRot.z = 360 + phaseSettings.startRotation;
            daySimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClip);
            daySimulation.simulationsController.dayAxis.transform
                .DOLocalRotate(targetRot, phaseSettings.hideSpinTime, RotateMode.FastBeyond360)
                .OnComplete(() =>
                {
                    daySimulation.simulationsController.dayAxis.enabled = true;
                    // Subscribed only after the spin, so the tween cannot trigger the hour check.
                    daySimulation.simulationsController.dayAxis.onAxisChange.AddListener(onAxisChanged);
                });
        }

        private void onAxisChanged(float axisDelta, float inputDiff)
        {
            int currentAudioIndex = daySimulation.simulationsController.window.currentIndex;
            // Example: targetMin 6 and targetMax 8 accept an hour of 7.3 or 8.0, but not 8.5.
            if (daySimulation.getHour() >= phaseSettings.targetMin && daySimulation.getHour() <= phaseSettings.targetMax)
            {
                // Unsubscribing first stops later axis changes from repeating the success branch.
                daySimulation.simulationsController.dayAxis.onAxisChange.RemoveAllListeners();
                daySimulation.simulationsController.CharacterTalk(phaseSettings.successAudio);
                Vector3 targetRot = daySimulation.simulationsController.dayAxis.transform.localEulerAngles;
                targetRot.z = 0;
                // A fixed 2-second tween using the default rotate mode.
                daySimulation.simulationsController.dayAxis.transform.DOLocalRotate(targetRot, 2);
                // Blocks dragging during the success audio; DayPhase4 sets it back to false.
                daySimulation.simulationsController.dayAxis.ignoreTouch = true;
                daySimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
                {
                    daySimulation.NextPhase(true);
                });

            }
            else
            {
                if (currentAudioIndex != lastAudioIndex)
                {
                    lastAudioIndex = currentAudioIndex;
                    playedAudioForThreshhold = false;
                }

                // Mathf.Abs makes moves in either direction count against the threshold.
                if (!playedAudioForThreshhold && Mathf.Abs(axisDelta) > phaseSettings.moveDetectionThreshhold)
                {
                    playedAudioForThreshhold = true;
                }
            }

        }

        public override void Cleanup()
        {
        }

        public override void Update()
        {
        }

        public override void FixedUpdate()
        {
        }
    }
}
