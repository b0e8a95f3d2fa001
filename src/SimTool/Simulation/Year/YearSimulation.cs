using System;
using UnityEngine.Events;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
using PRIVIVEX.Helpers.EditorHelpers;
#endif

namespace PRIVIVEX.SimTool.Simulation.Year {
	
	using UnityEngine;
	
	public class YearSimulation : BaseSimulation {
		
		[Serializable]
		public class InitSettings {
			public string windowCounterLabel;
			public string windowImageLabel;
		}
		public InitSettings initSettings;
		[Serializable]
		public class PhaseSettings {
			public YearPhase0.PhaseSettings phase0;
			public YearPhase1.PhaseSettings phase1;
			public YearPhase2.PhaseSettings phase2;
			public YearQuestionsPhase.PhaseSettings questionsPhase;
		}
		public PhaseSettings phaseSettings;
		
		public Transform cueEarth;
		public Transform cueLight;

		[HideInInspector]
		public int monthsInYear;
		[HideInInspector]
		public float currentMonth;
		public UnityEvent OnMonthUpdated;
		private float startAngle;
		
		public override void ShowPhase(int _currentPhaseIndex,bool initFirst) {
			base.ShowPhase(_currentPhaseIndex,initFirst);
			
			if ( initFirst ) {
				simulationsController.MoonObject.SetActive(true);
				simulationsController.EarthAxisMarker.SetActive(true);
				simulationsController.EllipticalOrbitMarker.SetActive(true);
				
				simulationsController.monthOrbit.enabled = true;

				simulationsController.earthOrbitAnimator.speed = 0;
				simulationsController.earthOrbitAnimator.enabled = true;

				simulationsController.yearOrbit.enabled = true;
				simulationsController.yearOrbit.onOrbitUpdate.AddListener(onTouchUpdate);
				startAngle = simulationsController.yearOrbit.GetAngle(simulationsController.earthMoonGroup.position);
				onTouchUpdate(startAngle);

				simulationsController.window.counterLabel.text = initSettings.windowCounterLabel;
				simulationsController.window.counterPanelContainer.SetActive(false);

				Zmanim.JewishCalendar.JewishCalendar jCal = new Zmanim.JewishCalendar.JewishCalendar();
				if ( jCal.IsLeapYearFromDateTime(DateTime.Now) ) {
					monthsInYear = 13;
				} else {
					monthsInYear = 12;
				}
			}
			
			switch ( currentPhaseIndex ) {
				case 0:
					currentPhase = new YearPhase0(phaseSettings.phase0,this);
					break;
				case 1:
					currentPhase = new YearPhase1(phaseSettings.phase1,this);
					break;
				case 2:
					currentPhase = new YearPhase2(phaseSettings.phase2,this);
					break;
				case 3:
					currentPhase = new YearQuestionsPhase(phaseSettings.questionsPhase,this);
					simulationsController.quizUI.state = Quiz.QuizUI.STATE.INIT;
					break;
			}
		}
		
		public override int GetQuestionsPhase() {
			return 3;
		}
		
		protected override void Update() {
			base.Update();
			simulationsController.earthMoonGroup.transform.position = cueEarth.position;
			simulationsController.sunLight.transform.rotation = cueLight.rotation;
		}

		public void SetPercAndGetMonth(float perc) {

			if ( perc < 0 )
				perc = 0;
			if ( perc > 1 )
				perc = 1;

			if ( simulationsController.earthOrbitAnimator.speed == 0 ) {
				simulationsController.earthOrbitAnimator.Play("EarthPivotSunAnimation",-1,perc);
			}

			float moonAngle = perc * (monthsInYear * 360);
			simulationsController.monthOrbit.RotateToAngle(moonAngle);

			var f = simulationsController.dayAxis.transform.localEulerAngles;
			f.z = perc * 131400;
			simulationsController.dayAxis.transform.localEulerAngles = f;
			
			currentMonth = perc * monthsInYear;
			if ( currentMonth < 1 )
				currentMonth = 1;
			simulationsController.window.Show(currentMonth,true);
		}
		
		void onTouchUpdate(float angle) {
			angle = startAngle-angle;
			if ( angle < 0 )
				angle = 360+angle;
			float perc = (angle/360);
			SetPercAndGetMonth(perc);
			if ( OnMonthUpdated != null )
				OnMonthUpdated.Invoke();
		}
	}
}
