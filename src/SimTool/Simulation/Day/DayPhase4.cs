/*
 * Final guided step of the day lesson. The constructor plays the intro, re-allows touch and waits
 * for the first axis change. That change locks the axis and auto-spins it one full turn at a
 * constant speed. While it turns, Update plays the label clip of whichever sprite the window shows
 * for the passing hour. When the spin ends, the counter panel is hidden, the finished clip plays,
 * and FinishedLearn is called when a clip completes.
 */
using DG.Tweening;
using PRIVIVEX.SimTool.Simulation.Day;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Day
{
    public class DayPhase4 : BasePhase
    {
        private DaySimulation daySimulation;
        private PhaseSettings phaseSettings;
        [Serializable]
        public class PhaseSettings
        {
            public AudioClip introAudioClip;
            public AudioClip finishedClip;
            public float tweenTime;
        }

        /// <summary>
        /// The last label clip started, so each clip starts once rather than on every frame.
        /// </summary>
        private AudioClip currentAudio;
        /// <summary>
        /// Gates Update to the span between the start and the end of the auto-spin.
        /// </summary>
        private bool startProcessing;

        public DayPhase4(PhaseSettings _phaseSettings, DaySimulation _daySimulation)
        {
            phaseSettings = _phaseSettings;
            daySimulation = _daySimulation;
            daySimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClip);
            // Undoes the touch block set by DayPhase3's success branch.
            daySimulation.simulationsController.dayAxis.ignoreTouch = false;
            daySimulation.simulationsController.dayAxis.onAxisChange.AddListener(onAxisChanged);
            daySimulation.simulationsController.window.counterPanelContainer.SetActive(true);
            daySimulation.simulationsController.window.imageLabel.gameObject.SetActive(true);

        }

        private void onAxisChanged(float axisDelta, float inputDiff)
        {
            // Any change triggers the spin whatever its size; removing listeners makes this a
            // one-shot.
            daySimulation.simulationsController.dayAxis.onAxisChange.RemoveAllListeners();
            daySimulation.simulationsController.dayAxis.ignoreTouch = true;
            Vector3 targetRot = daySimulation.simulationsController.dayAxis.transform.localEulerAngles;
            startProcessing = true;
            // From the z of 0 left by DayPhase3, FastBeyond360 turns through all 360 degrees, and
            // Ease.Linear makes the hour advance at a steady rate.
            targetRot.z = 360;
            daySimulation.simulationsController.CharacterIdle();
            daySimulation.simulationsController.dayAxis.transform.DOLocalRotate(targetRot, phaseSettings.tweenTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(() =>
            {
                daySimulation.simulationsController.window.counterPanelContainer.SetActive(false);
                startProcessing = false;
                daySimulation.simulationsController.CharacterTalk(phaseSettings.finishedClip);
                // Listens to per-clip completion rather than sequence completion, and the listener
                // is not removed here.
                daySimulation.simulationsController.audioSequencer.OnClipComplete.AddListener(targetClip =>
                {
                    daySimulation.simulationsController.FinishedLearn();
                });
            });
        }

        public override void Cleanup()
        {
        }

        public override void Update()
        {
            if (!startProcessing)
                return;
            // currentSprite follows the hour because DaySimulation.Update calls window.Show every
            // frame.
            AudioClip newClip = daySimulation.simulationsController.window.currentSprite.labelAudio;
            // A null clip is skipped and currentAudio is kept, so returning to the same sprite
            // later does not replay its clip.
            if (newClip != null && newClip != currentAudio)
            {
                currentAudio = newClip;
                daySimulation.simulationsController.audioSequencer.PlaySequence(currentAudio);
                daySimulation.simulationsController.window.imageLabel.gameObject.SetActive(true);
            }
        }

        public override void FixedUpdate()
        {
        }
    }
}
