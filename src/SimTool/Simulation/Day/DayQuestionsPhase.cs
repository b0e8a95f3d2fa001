/*
 * Quiz step of the day lesson, where the answer is the hour shown by the day axis, rounded. The
 * base QuestionPhase receives the questions, the simulation and an intro sound that is passed only
 * in QUIZ_RUNNER mode. The constructor hides the counter, seeds the answer, re-enables the axis
 * and updates currentAnswer on each axis change.
 */
using PRIVIVEX.SimTool.Simulation.Day;
using PRIVIVEX.SimTool.Simulation.Quiz;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Day
{
    public class DayQuestionsPhase : QuestionPhase
    {
        private DaySimulation daySimulation;
        private PhaseSettings phaseSettings;
        [Serializable]
        public class PhaseSettings
        {
            public PhaseQuestion[] questions;
            public AudioClip runnerIntro;
            public AudioClip runnerEnding;

            /// <summary>
            /// Outside QUIZ_RUNNER mode both intro and ending are null.
            /// </summary>
            public AudioClip intro { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerIntro : null; } }
            public AudioClip ending { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerEnding : null; } }
        }

        public DayQuestionsPhase(PhaseSettings _phaseSettings, DaySimulation _daySimulation) : base(_phaseSettings.questions, Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? _daySimulation.simulationsController.quizUI.dayRunnerIntroSound : null, _daySimulation)
        {
            phaseSettings = _phaseSettings;
            daySimulation = _daySimulation;
            daySimulation.simulationsController.window.counterPanelContainer.SetActive(false);

            daySimulation.simulationsController.IsraelFlag.SetActive(true);
            // Seeds currentAnswer from the current rotation, so an answer exists even if the user
            // never moves the axis.
            onAxisChanged(0, 0);

            daySimulation.simulationsController.dayAxis.enabled = true;
            daySimulation.simulationsController.dayAxis.onAxisChange.AddListener(onAxisChanged);
        }

        private void onAxisChanged(float axisDelta, float inputDiff)
        {
            // getHour lies between 1 and 24. Mathf.RoundToInt rounds halves to even, so 13.6 gives
            // 14 and 12.5 gives 12.
            currentAnswer = Mathf.RoundToInt(daySimulation.getHour());
            Debug.LogFormat("ANSWER UPDATED: {0}", currentAnswer);
        }
    }
}
