/*
 * Asks the user to drag the moon from day 1 around to day 29. After the intro clip the phase
 * subscribes to onMonthMove and steps a small gate counter. Gate 0 waits for the rounded day to be
 * 1 and records the position there. Gate 1 waits until the moon is more than 50 units from that
 * spot. Gate 2 waits for day 29, then locks touch, shows the lunar label, plays the completion
 * clip and advances when it ends.
 */
using PRIVIVEX.SimTool.Simulation.Month;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    public class MonthPhase2 : BasePhase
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
        /// The moon position at the moment gate 0 passed, used by gate 1's distance test.
        /// </summary>
        private Vector3 startPosition;

        public MonthPhase2(PhaseSettings _phaseSettings, MonthSimulation _monthSimulation)
        {
            phaseSettings = _phaseSettings;
            monthSimulation = _monthSimulation;

            monthSimulation.simulationsController.CharacterTalk(phaseSettings.introAudioClip);
            monthSimulation.simulationsController.window.counterPanelContainer.SetActive(false);
            // Drags during the intro clip move the moon but are not counted toward the gates.
            monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
            {
                monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
                monthSimulation.simulationsController.monthOrbit.onMonthMove.AddListener(onMonthMove);
            });

        }

        /// <summary>
        /// Only increases, from 0 to 2; the counter is never reset inside this phase.
        /// </summary>
        private int gateNumber;
        private void onMonthMove()
        {
            switch (gateNumber)
            {
                case 0:
                    // getDay clamps to at least 1, so near angle 0 the day reads 1; in a 30-day
                    // month any angle under 18 degrees rounds to 1.
                    if (Mathf.RoundToInt(monthSimulation.getDay()) == 1)
                    {
                        // The counter panel appears only once the moon reaches day 1.
                        monthSimulation.simulationsController.window.counterPanelContainer.SetActive(true);
                        startPosition = monthSimulation.simulationsController.monthOrbit.transform.position;
                        gateNumber++;
                    }
                    break;
                case 1:
                    // The moon must leave the day-1 spot by more than 50 world units before the
                    // day-29 check runs.
                    if (Vector3.Distance(monthSimulation.simulationsController.monthOrbit.transform.position, startPosition) > 50)
                    {
                        gateNumber++;
                    }
                    break;
                case 2:
                    // In a 30-day month, day 29 covers getDay 28.5 to 29.5, or about 342 to 354
                    // degrees.
                    if (Mathf.RoundToInt(monthSimulation.getDay()) == 29)
                    {
                        monthSimulation.simulationsController.monthOrbit.onMonthMove.RemoveAllListeners();
                        // Locks dragging during the completion clip; MonthPhase3 turns it back on.
                        monthSimulation.simulationsController.monthOrbit.allowTouch = false;
                        monthSimulation.simulationsController.monthLunarLabel.SetActive(true);
                        monthSimulation.simulationsController.CharacterTalk(phaseSettings.completedAudioClip);
                        monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.AddListener(() =>
                        {
                            monthSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
                            monthSimulation.simulationsController.monthLunarLabel.SetActive(false);
                            monthSimulation.NextPhase(false);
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
