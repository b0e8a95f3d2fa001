/*
 * Opening of the month lesson. The scene camera renders nothing while the moon makes one full
 * orbit over 8 seconds and the pre-intro clips play with the moon camera animator on "Big". After
 * that sequence, the mask and default animation are restored, the intro clip plays and the labels
 * show. When the intro finishes, the phase waits for the first drag, plays the push clip and
 * advances once it ends. Each stage removes the sequence-complete listeners before adding the
 * next, so only one stage reacts to each end of audio.
 */
using DG.Tweening;
using PRIVIVEX.SimTool.Simulation.Month;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    public class MonthPhase1 : BasePhase
    {
        private MonthSimulation monthSimulation;
        private PhaseSettings phaseSettings;
        [Serializable]
        public class PhaseSettings
        {
            public AudioClip[] preIntroAudioClips;
            public AudioClip introAudioClip;
            public AudioClip pushAudioClip;
        }

        public MonthPhase1(PhaseSettings _phaseSettings, MonthSimulation _monthSimulation)
        {
            phaseSettings = _phaseSettings;
            monthSimulation = _monthSimulation;
            monthSimulation.simulationsController.window.counterPanelContainer.SetActive(false);
            monthSimulation.simulationsController.window.imageLabel.gameObject.SetActive(false);
            // A culling mask of 0 renders no layers; the mask is restored from cameraMask after
            // the pre-intro.
            monthSimulation.simulationsController.sceneCamera.cullingMask = 0;

            // Tweens from the current angle to that angle plus 360 over 8 seconds; for example, 90
            // to 450 returns the moon to where it began.
            DOVirtual.Float(monthSimulation.simulationsController.monthOrbit.GetCurrentAngle(), monthSimulation.simulationsController.monthOrbit.GetCurrentAngle() + 360, 8, targetValue =>
            {
                monthSimulation.simulationsController.monthOrbit.RotateToAngle(targetValue);
                monthSimulation.simulationsController.monthOrbit.moonCamera.LookAt(monthSimulation.simulationsController.monthOrbit.transform);
            });
            monthSimulation.simulationsController.moonCameraAnimator.Play("Big");
            monthSimulation.simulationsController.CharacterTalk(phaseSettings.preIntroAudioClips);
            // Waits on the audio rather than on the 8-second tween, so either one can finish
            // first.
            monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
            {
                monthSimulation.simulationsController.sceneCamera.cullingMask = monthSimulation.simulationsController.cameraMask;
                monthSimulation.simulationsController.moonCameraAnimator.Play("Default");
                // Clears this listener before the intro clip starts, so the intro's completion is
                // handled only by the listener added below.
                monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
                monthSimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClip);
                monthSimulation.simulationsController.monthOrbitLabel.SetActive(true);
                monthSimulation.simulationsController.window.imageLabel.gameObject.SetActive(true);

                monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
                {
                    // Subscribed only after the intro finishes, so earlier drags move the moon but
                    // do not advance the phase.
                    monthSimulation.simulationsController.monthOrbit.onMonthMove.AddListener(onMonthMove);
                });
            });
        }

        private void onMonthMove()
        {
            // One-shot: the first drag after the intro is enough.
            monthSimulation.simulationsController.monthOrbit.onMonthMove.RemoveAllListeners();
            monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
            monthSimulation.simulationsController.monthOrbitLabel.SetActive(false);
            // Any drags during the push clip still move the moon but are no longer handled here.
            monthSimulation.simulationsController.CharacterTalk(phaseSettings.pushAudioClip);
            monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
            {
                monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
                // Advances when the push clip's sequence ends.
                monthSimulation.NextPhase(false);
            });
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
