using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
using PRIVIVEX.Helpers.EditorHelpers;
#endif

namespace PRIVIVEX.SimTool.Simulation.Week {
	
	using System;

	
	public class WeekSimulation : BaseSimulation {
		
		[Serializable]
		public class InitSettings {
			public string windowCounterLabel;
		}
		public InitSettings initSettings;
		[Serializable]
		public class PhaseSettings {
			public WeekQuestionsPhase.PhaseSettings questionsPhase;
		}
		public PhaseSettings phaseSettings;
		
		public override void ShowPhase(int _currentPhaseIndex,bool initFirst) {
			base.ShowPhase(_currentPhaseIndex,initFirst);
			
			if ( initFirst ) {
				simulationsController.EarthAxisMarker.SetActive(true);
				simulationsController.window.counterLabel.text = initSettings.windowCounterLabel;

				simulationsController.dayAxis.enabled = true;
			}

			currentPhase = new WeekQuestionsPhase(phaseSettings.questionsPhase,this);
			simulationsController.quizUI.state = Quiz.QuizUI.STATE.INIT;
			
		}
		
		public override int GetQuestionsPhase() {
			return 0;
		}

		protected override void Update() {
			base.Update();
			simulationsController.window.Show(getHour(),true);
		}
		
		public float getPerc() {
			var result =  simulationsController.dayAxis.transform.localEulerAngles.z / 360;
			if ( result > 1 )
				result -= 1;
			if ( result < 0 )
				result = 0;
			if ( result > 1 )
				result = 1;
			return result;
		}

		public float getHour() {
			float result = getPerc()*7;
			if ( result < 1 )
				result = 1;
			return result;
		}
	}
}
