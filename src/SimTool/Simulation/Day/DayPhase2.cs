/*
 * Runs the scripted intro of the day lesson's third phase with no user input. The constructor
 * turns off the day axis and starts the first intro: the axis tweens its z rotation back to 0 and
 * then grows the flag into view, while the first clip plays. When the audio sequencer reports the
 * sequence complete, playSecondIntro shows the counter panel and spins the axis almost a full
 * turn. It then plays the second clip and advances the lesson when that sequence completes. The
 * two steps are chained through the shared audioSequencer, so each listener must be added after
 * the CharacterTalk call it waits on.
 */
using DG.Tweening;
using PRIVIVEX.SimTool.Simulation.Day;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Day
{
    public class DayPhase2 : BasePhase
    {
        private DaySimulation daySimulation;
        private PhaseSettings phaseSettings;
        [Serializable]
        public class PhaseSettings
        {
            public float startSpinTime;
            public float hideSpinTime;
            public float flagTweenTime;
            public AudioClip[] introAudioClips;
            public float startRotation;
            public float startFlagScale;
            public float endFlagScale;
        }

        public DayPhase2(PhaseSettings _phaseSettings, DaySimulation _daySimulation)
        {
            phaseSettings = _phaseSettings;
            daySimulation = _daySimulation;

            // Switched off for the scripted spins; DayPhase3 turns it back on only after its own
            // tween finishes.
            daySimulation.simulationsController.dayAxis.enabled = false;
            playFirstIntro();
        }

        private void playFirstIntro()
        {
            Vector3 targetRot = daySimulation.simulationsController.dayAxis.transform.localEulerAngles;
            targetRot.z = 0;
            daySimulation.simulationsController.dayAxis.transform
                .DOLocalRotate(targetRot, phaseSettings.startSpinTime)
                .OnComplete(() =>
                {
                    // The scale is set before activation so the flag never shows at full size for
                    // a frame before growing from startFlagScale to endFlagScale.
                    daySimulation.simulationsController.IsraelFlag.transform.localScale = Vector3.one * phaseSettings.startFlagScale;
                    daySimulation.simulationsController.IsraelFlag.SetActive(true);
                    daySimulation.simulationsController.IsraelFlag.transform.DOScale(Vector3.one * phaseSettings.endFlagScale, phaseSettings.flagTweenTime);
                });


            // introAudioClips needs at least two entries: index 0 is played here and index 1 in
            // playSecondIntro.
            daySimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClips[0]);
            // Fires when clip 0's sequence ends, independently of the spin tween above, so the
            // second intro can start before or after the flag appears.
            daySimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(playSecondIntro);
        }

        private void playSecondIntro()
        {
            // Clears every sequence-complete listener, including this method, so later sequences
            // do not run the second intro again.
            daySimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
            Vector3 targetRot = daySimulation.simulationsController.dayAxis.transform.localEulerAngles;

            // With FastBeyond360, DOTween takes the full numeric path, so from z 0 the axis turns
            // forward 355 degrees rather than back 5.
            targetRot.z = 355;
            daySimulation.simulationsController.window.counterPanelContainer.SetActive(true);
            daySimulation.simulationsController.dayAxis.transform
                .DOLocalRotate(targetRot, phaseSettings.hideSpinTime, RotateMode.FastBeyond360)
                .OnComplete(() =>
                {
                    daySimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClips[1]);
                    // This listener stays registered after it fires; DayPhase3's constructor
                    // clears all sequence-complete listeners.
                    daySimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
                    {
                        daySimulation.NextPhase(true);
                    });
                });


        }

        /// <summary>
        /// Empty because this phase is driven entirely by tween and audio callbacks.
        /// </summary>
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
