using PRIVIVEX.SimTool.Simulation.Month;
using PRIVIVEX.SimTool.Simulation.Quiz;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    /// <summary>
    /// Month lesson: the day is the Moon's orbit angle scaled to a 30-day cycle.
    /// </summary>
    public class MonthSimulation : BaseSimulation
    {
        [Serializable]
        public class PhaseSettings
        {
            public MonthPhase0.PhaseSettings phase0;
            public MonthPhase1.PhaseSettings phase1;
            public MonthPhase2.PhaseSettings phase2;
            public MonthPhase3.PhaseSettings phase3;
            public MonthQuestionsPhase.PhaseSettings questionsPhase;
        }

        public PhaseSettings phaseSettings;

        public override void ShowPhase(int _currentPhaseIndex, bool asFirstTime)
        {
            base.ShowPhase(_currentPhaseIndex, asFirstTime);
            if (asFirstTime)
            {
                simulationsController.MonthOrbitMarker.SetActive(true);
                // Music and the flag are set up only on first show, so moving between phases does
                // not restart the music.
                simulationsController.audioController.PlayMusic(Globals.appConfig.simulationSettings.studentVoice.musicClip);
                showIsraelFlag();

            }
            // The PHASES values must be 0 and 4 so they line up with the numbered cases.
            switch (currentPhaseIndex)
            {
                case (int)PHASES.TUTORIAL:
                    {
                        currentPhase = new MonthPhase0(phaseSettings.phase0, this);
                        break;
                    }
                case 1:
                    {
                        currentPhase = new MonthPhase1(phaseSettings.phase1, this);
                        break;
                    }
                case 2:
                    {
                        currentPhase = new MonthPhase2(phaseSettings.phase2, this);
                        break;
                    }
                case 3:
                    {
                        currentPhase = new MonthPhase3(phaseSettings.phase3, this);
                        break;
                    }
                case (int)PHASES.BASIC_POSITION_QUIZ:
                    {
                        currentPhase = new MonthQuestionsPhase(phaseSettings.questionsPhase, this);
                        simulationsController.quizUI.state = QuizUI.STATE.INIT;
                        break;
                    }
            }
        }

        public override int GetQuestionsPhase()
        {
            return (int)PHASES.BASIC_POSITION_QUIZ;
        }

        protected override void Update()
        {
            base.Update();
            // The counter receives the rounded day, not a fractional value.
            simulationsController.window.Show(getHour());
        }

        public float getDay()
        {
            // Maps 0 to 360 degrees onto 0 to 30 days, so 180 degrees gives 15.
            return simulationsController.monthOrbit.GetCurrentAngle() / 360 * 30f;
        }

        /// <summary>
        /// Despite its name this returns the rounded day.
        /// </summary>
        public float getHour()
        {
            return Mathf.RoundToInt(getDay());
        }
    }
}
