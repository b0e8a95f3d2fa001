/*
 * Last guided step of the month lesson: after the intro clip, the user drags the moon away from
 * where it stands and back to day 1, which ends the learning part. Touch is re-enabled and the
 * start position recorded only when the intro's sequence ends. Gate 0 then requires a move of more
 * than 50 units, and gate 1 waits for the rounded day to be 1 before locking touch, playing the
 * completion clip and calling FinishedLearn when it ends.
 */
using PRIVIVEX.SimTool.Simulation.Month;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    public class MonthPhase3 : BasePhase
    {
        private MonthSimulation monthSimulation;
        private PhaseSettings phaseSettings;
        [Serializable]
        public class PhaseSettings
        {
            public AudioClip introAudioClip;
            public AudioClip completedAudioClip;
        }
        /// <summary>
        /// The position captured when touch is re-enabled, which is where MonthPhase2 left the
        /// moon.
        /// </summary>
        private Vector3 startPosition;
        public MonthPhase3(PhaseSettings _phaseSettings, MonthSimulation _monthSimulation)
        {
            phaseSettings = _phaseSettings;
            monthSimulation = _monthSimulation;

            monthSimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClip);
            monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
            {
                monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
                // Recorded before touch is allowed, so no drag can change the moon position before
                // it is stored.
                startPosition = monthSimulation.simulationsController.monthOrbit.transform.position;
                monthSimulation.simulationsController.monthOrbit.allowTouch = true;
                monthSimulation.simulationsController.monthOrbit.onMonthMove.AddListener(onMonthMove);
            });
        }

        /// <summary>
        /// Counts from 0 to 1; gate 0 must pass before the day-1 test is made.
        /// </summary>
        private int gateNumber;
        private void onMonthMove()
        {
            switch (gateNumber)
            {
                case 0:
                    // Without this gate, a moon already resting near day 1 would finish the phase
                    // on its first drag.
                    if (Vector3.Distance(monthSimulation.simulationsController.monthOrbit.transform.position, startPosition) > 50)
                    {
                        gateNumber++;
                    }
                    break;
                case 1:
                    // getDay clamps to at least 1, so any angle giving less than 1.5 days counts
                    // as day 1.
                    if (Mathf.RoundToInt(monthSimulation.getDay()) == 1)
                    {
                        monthSimulation.simulationsController.monthOrbit.onMonthMove.RemoveAllListeners();
                        monthSimulation.simulationsController.monthOrbit.allowTouch = false;
                        monthSimulation.simulationsController.CharacterTalk(phaseSettings.completedAudioClip);
                        monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
                        {
                            monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
                            // Ends the learning part once the completion clip's sequence finishes.
                            monthSimulation.simulationsController.FinishedLearn();
                        });
                    }
                    break;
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
