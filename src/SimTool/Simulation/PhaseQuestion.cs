/*
 * Holds the quiz data and the shared flow for question phases. A PhaseQuestion pairs an intro clip
 * with correct and wrong PhaseAnswer ranges. QuestionPhase picks a subset of the supplied
 * questions when it is constructed, registers itself with the quiz UI, and plays clips through the
 * controller's CharacterTalk. It grades currentAnswer, which subclasses keep updated from the
 * scene, against the question at currentIndex.
 */
using System;
using System.Collections.Generic;
using PRIVIVEX.Utils;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;


namespace PRIVIVEX.SimTool.Simulation {

	[Serializable]
	public class PhaseAnswer {
		/// <summary>
		/// Zero means unset. If min is 0, only max counts, as an exact value. If max is 0, only min
		/// counts. See isInRange.
		/// </summary>
		public int min;
		public int max;
		public AudioClip feedback;
	}

	[Serializable]
	public class PhaseQuestion {
		public AudioClip introAudio;
		public PhaseAnswer[] correct;
		public PhaseAnswer[] wrong;
	}
	
	public abstract class QuestionPhase : BasePhase {

		public int numberOfQuestions { get { return questions.Count; } }
		private PhaseQuestion currentQuestion { get { return questions[currentIndex]; }  }
		protected int currentAnswer;
		public int currentIndex;

		
		protected BaseSimulation baseSimulation;
		private List<PhaseQuestion> questions;
		private AudioClip introClip;
		
		public QuestionPhase(PhaseQuestion[] _questions,AudioClip _introClip,BaseSimulation _baseSimulation) {
			introClip = _introClip;
			baseSimulation = _baseSimulation;
			questions = new List<PhaseQuestion>();
			// Indices come from StackUtils.GenerateRandomIntStack over 0 to Length-1, asking for 3
			// in quiz-runner mode and 5 otherwise; questions keeps the order in which they are
			// returned.
			var order = StackUtils.GenerateRandomIntStack(0,_questions.Length-1,Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? 3 : 5);
			foreach ( var i in order ) {
				questions.Add(_questions[i]);
			}

			// Debug overrides: startQuestionIndexLast rewrites the shared debug index to the last
			// slot. Otherwise a set index puts that source question in slot 0 and resets the index
			// to 0.
			if ( baseSimulation.simulationsController.debugSettings.startQuestionIndexLast ) {
				baseSimulation.simulationsController.debugSettings.startQuestionIndex = questions.Count - 1;
			} else if ( baseSimulation.simulationsController.debugSettings.startQuestionIndex != -1 ) {
				questions[0] = _questions[baseSimulation.simulationsController.debugSettings.startQuestionIndex];
				baseSimulation.simulationsController.debugSettings.startQuestionIndex = 0;
			}
				

			baseSimulation.simulationsController.quizUI.assignPhase(this);
		}

		public void AskQuestion() {
			// Clearing OnSequenceComplete first keeps a listener added by an earlier phase from
			// firing when this clip ends.
			baseSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
			baseSimulation.simulationsController.CharacterTalk(currentQuestion.introAudio,false);
		}

		public void PlayIntro() {
			baseSimulation.simulationsController.audioSequencer.OnSequenceComplete.RemoveAllListeners();
			baseSimulation.simulationsController.CharacterTalk(introClip,false);
		}

		/// <summary>
		/// Correct entries are tried first, and the first one that matches sets result and returns
		/// true; questionAlwaysCorrect makes the first correct entry match. Otherwise the first
		/// matching wrong entry sets result and returns false. With no match, result is left as
		/// passed in.
		/// </summary>
		public bool checkAnswer(ref PhaseAnswer result) {
			if ( currentQuestion != null ) {
				foreach ( var ans in currentQuestion.correct ) {
					Debug.LogFormat("Checking if {0} is within {1} {2}",currentAnswer,ans.min,ans.max);
					if ( isInRange(currentAnswer,ans) || baseSimulation.simulationsController.debugSettings.questionAlwaysCorrect ) {
						Debug.Log("YES!");
						result = ans;
						return true;
					} else {
						Debug.Log("NOPE!");
					}
				}
				foreach ( var ans in currentQuestion.wrong ) {
					if ( isInRange(currentAnswer,ans) ) {
						result = ans;
						return false;
					}
				}
			}
			return false;
		}

		bool isInRange(int val,PhaseAnswer answer) {
			// Example: min 0, max 5 accepts only 5, not 0 to 5. Min 3, max 6 accepts 3 through 6
			// inclusive. When both are 0, the error is logged and the min branch then accepts only
			// 0.
			if ( answer.min == 0 && answer.max == 0 ) {
				Debug.LogError("ANSWER MIN AND MAX CAN'T BOTH BE 0!");
			}
			if ( answer.min == 0 ) {
				if ( val == answer.max ) {
					return true;
				} else {
					return false;
				}
			}
			if ( answer.max == 0 ) {
				if ( val == answer.min ) {
					return true;
				} else {
					return false;
				}
			}
			if ( val < answer.min )
				return false;
			if ( val > answer.max )
				return false;
			
			return true;
		}

		public override void Update() {
		}
		
		public override void Cleanup() {
		}
		
		public override void FixedUpdate() {
		}
	}
}
