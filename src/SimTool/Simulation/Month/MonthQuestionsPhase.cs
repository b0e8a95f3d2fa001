/*
 * Quiz step of the month lesson, where the answer is the moon's day of the month, rounded. The
 * base QuestionPhase receives the questions, the simulation and an intro sound that is passed only
 * in QUIZ_RUNNER mode. The constructor shows the counter, seeds the answer and then updates it on
 * each drag.
 */
using PRIVIVEX.SimTool.Simulation.Month;
using System;
using UnityEngine;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    public class MonthQuestionsPhase : QuestionPhase
    {
        private MonthSimulation monthSimulation;
        private PhaseSettings phaseSettings;
        [Serializable]
        public class PhaseSettings
        {
            /// <summary>
            /// Index of the question whose ranges MonthSimulation rewrites for today's date each
            /// time the quiz phase is built.
            /// </summary>
            public int questionTodayMonthIndex;
            public PhaseQuestion[] questions;
            public AudioClip runnerIntro;
            public AudioClip runnerEnding;

            /// <summary>
            /// Outside QUIZ_RUNNER mode both intro and ending are null.
            /// </summary>
            public AudioClip intro { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerIntro : null; } }
            public AudioClip ending { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerEnding : null; } }
        }


        public MonthQuestionsPhase(PhaseSettings _phaseSettings, MonthSimulation _monthSimulation) : base(_phaseSettings.questions, Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? _monthSimulation.simulationsController.quizUI.monthRunnerIntroSound : null, _monthSimulation)
        {
            phaseSettings = _phaseSettings;
            monthSimulation = _monthSimulation;
            monthSimulation.simulationsController.window.counterPanelContainer.SetActive(true);
            // Seeds currentAnswer from the moon's current position, so an answer exists before any
            // drag.
            onMonthMove();
            monthSimulation.simulationsController.monthOrbit.onMonthMove.AddListener(onMonthMove);
        }

        private void onMonthMove()
        {
            // Example: getDay 14.4 gives answer 14. Because getDay never goes below 1, the answer
            // is never 0.
            currentAnswer = Mathf.RoundToInt(monthSimulation.getDay());
        }
    }
}
