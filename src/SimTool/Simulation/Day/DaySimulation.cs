/*
 * Runs the day lesson: it maps a phase index to a phase object and converts the day axis rotation
 * into an hour. ShowPhase calls the base first and, on the first showing, sets up the axis marker,
 * counter label and axis. It then builds the phase for the current index, with index 5 being the
 * quiz. Every frame Update passes getHour to the window, which other phases rely on for the
 * counter and sprite. getHour is derived from getPerc, so every phase reads time from the same z
 * rotation.
 */
using PRIVIVEX.SimTool.Simulation.Day;
using PRIVIVEX.SimTool.Simulation.Quiz;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Day
{
    public class DaySimulation : BaseSimulation
    {
        [Serializable]
        public class InitSettings
        {
            public string windowCounterLabel;
        }

        [Serializable]
        public class PhaseSettings
        {
            public DayPhase0.PhaseSettings phase0;
            public DayPhase1.PhaseSettings phase1;
            public DayPhase2.PhaseSettings phase2;
            public DayPhase3.PhaseSettings phase3;
            public DayPhase4.PhaseSettings phase4;
            public DayQuestionsPhase.PhaseSettings questionsPhase;
        }

        public InitSettings initSettings;
        public PhaseSettings phaseSettings;

        public override void ShowPhase(int _currentPhaseIndex, bool initFirst)
        {
            base.ShowPhase(_currentPhaseIndex, initFirst);
            // One-time setup: the counter panel starts hidden, and DayPhase2 or DayPhase4 show it
            // later.
            if (initFirst)
            {
                Debug.LogFormat("MASK: {0}", sceneCamera.cullingMask);
                simulationsController.EarthAxisMarker.SetActive(true);
                simulationsController.window.counterLabel.text = initSettings.windowCounterLabel;
                simulationsController.dayAxis.enabled = true;
                simulationsController.window.counterPanelContainer.SetActive(false);
            }
            // The switch reads the inherited currentPhaseIndex rather than the argument. An index
            // outside 0 to 5 leaves currentPhase unchanged.
            switch (currentPhaseIndex)
            {
                case 0:
                    {
                        currentPhase = new DayPhase0(phaseSettings.phase0, this);
                        break;
                    }
                case 1:
                    {
                        currentPhase = new DayPhase1(phaseSettings.phase1, this);
                        break;
                    }
                case 2:
                    {
                        currentPhase = new DayPhase2(phaseSettings.phase2, this);
                        break;
                    }
                case 3:
                    {
                        currentPhase = new DayPhase3(phaseSettings.phase3, this);
                        break;
                    }
                case 4:
                    {
                        currentPhase = new DayPhase4(phaseSettings.phase4, this);
                        break;
                    }
                case 5:
                    {
                        currentPhase = new DayQuestionsPhase(phaseSettings.questionsPhase, this);
                        // Puts the quiz UI into its INIT state whenever the question phase is
                        // built.
                        simulationsController.quizUI.state = QuizUI.STATE.INIT;
                        break;
                    }
            }
        }

        public override int GetQuestionsPhase()
        {
            // Must match the quiz case in ShowPhase, which is index 5.
            return 5;
        }

        protected override void Update()
        {
            base.Update();
            // Runs every frame, so the window tracks the axis during tweens as well as drags.
            simulationsController.window.Show(getHour(), true);
        }

        public float getPerc()
        {
            // Unity reports localEulerAngles.z between 0 and 360, so z 90 gives 0.25.
            float perc = simulationsController.dayAxis.transform.localEulerAngles.z / 360f;
            if (perc > 1)
                perc--;
            if (perc < 0)
                perc = 0;
            if (perc > 1)
                perc = 1;
            return perc;
        }

        public float getHour()
        {
            // Example: perc 0.25 gives hour 6. A z of 5 gives 0.33, which is clamped up to 1, so
            // the result ranges from 1 to just under 24.
            float currentHour = getPerc() * 24;
            if (currentHour < 1)
                currentHour = 1;
            return currentHour;
        }
    }
}
