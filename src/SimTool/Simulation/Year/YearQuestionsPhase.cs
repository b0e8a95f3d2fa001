/*
 * Year quiz phase: the answer is the month the Earth is dragged to, and the quiz-runner intro clip
 * is passed in only in that mode.
 */
namespace PRIVIVEX.SimTool.Simulation.Year {
	using System;
	using Utils;
	using Events;
	using UnityEngine;
	using UnityEngine.Events;
	using DG.Tweening;

	public class YearQuestionsPhase : QuestionPhase {

		private YearSimulation yearSimulation;
		private PhaseSettings phaseSettings;

		[Serializable]
		public class PhaseSettings {
			public PhaseQuestion[] questions;
			public AudioClip intro { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerIntro : null; } }
			public AudioClip ending { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerEnding : null; }  }
			public AudioClip runnerIntro;
			public AudioClip runnerEnding;
		}
		
		public YearQuestionsPhase(PhaseSettings _phaseSettings,YearSimulation _yearSimulation) : base(_phaseSettings.questions,Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? _yearSimulation.simulationsController.quizUI.yearRunnerIntroSound : null,_yearSimulation) {
			phaseSettings = _phaseSettings;
			yearSimulation = _yearSimulation;

			yearSimulation.simulationsController.yearIsraelFlag.SetActive(true);
			yearSimulation.simulationsController.window.counterPanelContainer.SetActive(false);
			// Seeds currentAnswer before any drag, since the listener only runs on later updates.
			onMonthUpdated();
			yearSimulation.OnMonthUpdated.AddListener(onMonthUpdated);
		}

		void onMonthUpdated() {
			// Rounds up, unlike the week phase. currentMonth is perc times monthsInYear, at least
			// 1, so with 12 months a value of 6.2 gives 7 and 6.0 gives 6.
			currentAnswer = Mathf.CeilToInt(yearSimulation.currentMonth);
		}
		
	}
}
