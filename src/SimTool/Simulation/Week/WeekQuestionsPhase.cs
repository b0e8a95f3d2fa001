/*
 * Week quiz phase: the answer is the day picked by rotating the day axis, rounded from
 * WeekSimulation.getHour, and the quiz-runner intro clip is passed in only in that mode.
 */
namespace PRIVIVEX.SimTool.Simulation.Week {
	using System;
	using Utils;
	using Events;
	using UnityEngine;
	using UnityEngine.Events;
	using DG.Tweening;

	public class WeekQuestionsPhase : QuestionPhase {

		private WeekSimulation weekSimulation;
		private PhaseSettings phaseSettings;
		
		[Serializable]
		public class PhaseSettings {
			public PhaseQuestion[] questions;

			/// <summary>
			/// Runner clips are returned only in quiz-runner mode; any other mode gets null.
			/// </summary>
			public AudioClip intro { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerIntro : null; } }
			public AudioClip ending { get { return Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? runnerEnding : null; }  }
			public AudioClip runnerIntro;
			public AudioClip runnerEnding;
		}
		
		public WeekQuestionsPhase(PhaseSettings _phaseSettings,WeekSimulation _weekSimulation) : base(_phaseSettings.questions,Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? _weekSimulation.simulationsController.quizUI.weekRunnerIntroSound : null,_weekSimulation) {
			phaseSettings = _phaseSettings;
			weekSimulation = _weekSimulation;
			weekSimulation.simulationsController.window.counterPanelContainer.SetActive(false);
			weekSimulation.simulationsController.IsraelFlag.SetActive(true);

			// Seeds currentAnswer from the axis as it stands, since the listener fires only on
			// change. Example: 90° gives perc 0.25, hour 1.75, answer 2.
			onAxisChanged(0,0);
			weekSimulation.simulationsController.dayAxis.onAxisChange.AddListener(onAxisChanged);
		}

		void onAxisChanged(float axisDelta,float inputDiff) {
			currentAnswer = Mathf.RoundToInt(weekSimulation.getHour());
		}
	}
}
