#if UNITY_5_4_OR_NEWER
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PRIVIVEX;
using PRIVIVEX.Utils;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace PRIVIVEX.SimTool.Simulation.Quiz {
    public class QuizUI : MonoBehaviour {
		public enum STATE {
			CLEAR,
			INIT,
			ASKING,
			CHECKING,
			FINISHED
		};

		[System.Serializable]
		public class UnityEventResults : UnityEngine.Events.UnityEvent<bool[]> {
			
		}

		[System.Serializable]
		public class PowerupIconSprites {
			[System.Serializable]
			public class Info {
				public Sprite locked;
				public Sprite unlocked;
				public POWERUP powerupType;
			}


			public Info flashlight;
			public Info shoes;
			public Info jetpack;
			public Info shield;
		}




		public string AskQuestionString;
		public string NextQuestionString;
		public string FinishedQuestString;

		public AudioClip singleCorrectSound;
		public AudioClip allCorrectSound;
		public AudioClip wrongSound;

		public AudioClip dayRunnerIntroSound;
		public AudioClip weekRunnerIntroSound;
		public AudioClip monthRunnerIntroSound;
		public AudioClip yearRunnerIntroSound;

		public SimulationsController simulationsController;
		public BottomButtons bottomButtonsRegular;
		public BottomButtons bottomButtonsRunner;
		public Transform starsContainerRegular;
        public Transform starsContainerRunner;
        
		public GameObject runnerObjectContainer;
		public GameObject regularObjectContainer;

		public ObjectPool starsPool;

		public Image powerupImage;
		public PowerupIconSprites powerupIconSprites;

		public GameObject quitToRunnerButton;

        private BottomButtons bottomButtons;
        private QuestionPhase phase;
        private List<Star> starsList;

		public UnityEventResults OnQuizFinished;

		public void assignPhase(QuestionPhase _phase) {
			phase = _phase;
		}

		public void ChangeState(string newState) {
			switch (newState) {
				case "asking":
					state = STATE.ASKING;
					break;
				case "checking":
					state = STATE.CHECKING;
					break;
				case "finished":
					state = STATE.FINISHED;
					break;
			}
		}


        public STATE state {

            set {
                switch (value) {
                    case STATE.CLEAR:
                        {
							starsPool.ReturnAll();


							this.gameObject.SetActive(false);
                        }
                    break;
                    case STATE.INIT:
                        {
							state = STATE.CLEAR;

                            this.gameObject.SetActive(true);

							Debug.LogFormat("CURRENT QUIZ MODE: {0}", Globals.currentSimulationMode);
							if(Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER) {
								runnerObjectContainer.SetActive(true);
								regularObjectContainer.SetActive(false);

								simulationsController.menuOverlay.gameObject.SetActive(false);
                                
								bottomButtonsRegular.gameObject.SetActive(false);
                                bottomButtonsRunner.gameObject.SetActive(true);
                                bottomButtons = bottomButtonsRunner;

								PowerupIconSprites.Info powerupIconSpriteInfo = null;

								switch(Globals.currentMission) {
									case MISSION.DAY: 
										powerupIconSpriteInfo = powerupIconSprites.flashlight;
									break;
									case MISSION.WEEK:
										powerupIconSpriteInfo = powerupIconSprites.shoes;
									break;
									case MISSION.MONTH:
										powerupIconSpriteInfo = powerupIconSprites.jetpack;
									break;
									case MISSION.YEAR:
										powerupIconSpriteInfo = powerupIconSprites.shield;
									break;
								}

								if(powerupIconSpriteInfo != null) {
									bool isLocked = Settings.Powerups.IsLocked(powerupIconSpriteInfo.powerupType);
									powerupImage.sprite = (isLocked ? powerupIconSpriteInfo.locked : powerupIconSpriteInfo.unlocked);
								}
                            } else {
								// fallback to regular sim
								regularObjectContainer.SetActive(true);
								runnerObjectContainer.SetActive(false);

                                simulationsController.menuOverlay.gameObject.SetActive(true);
                                
								bottomButtonsRegular.gameObject.SetActive(true);
								bottomButtonsRunner.gameObject.SetActive(false);
								bottomButtons = bottomButtonsRegular;
							}

							

                            bottomButtons.askQuestionText.text = AskQuestionString;
                            bottomButtons.checkAnswerButton.SetActive(true);

                            #region quiz start index testing
                            if (simulationsController.debugSettings.startQuestionIndex != -1) {
								phase.currentIndex = simulationsController.debugSettings.startQuestionIndex;
							}
							#endregion

							starsList = new List<Star>();
                            for (int i = 0; i < phase.numberOfQuestions; i++) {
								
								Star star = starsPool.GetObject().GetComponent<Star>();

								star.current = false;

                                #region quiz start index testing
                                if (simulationsController.debugSettings.startQuestionIndex != -1) {
									if(i < phase.currentIndex) {
										star.val = StarValue.CORRECT;
									}else {
										star.val = StarValue.EMPTY;
									}
								}else{
									star.val = StarValue.EMPTY;
								}
								#endregion

								star.transform.SetParent(Globals.currentSimulationMode == SIMULATIONMODE.QUIZ_RUNNER ? starsContainerRunner : starsContainerRegular);
								star.transform.localScale = Vector3.one;

                                starsList.Add(star);
                            }

							phase.PlayIntro();
                            starsList[phase.currentIndex].current = true;

						}
						break;

					case STATE.ASKING:
						{
							if(phase.currentIndex > (phase.numberOfQuestions - 1)) {
								state = STATE.FINISHED;
							}else{

								Analytics.CustomEvent("SIMULATIONS_QUEST_ASKED", new Dictionary<string, object>{
									{ "mission", Globals.currentMission.ToString() },
									{ "simulationMode", Globals.currentSimulationMode.ToString() }
								});


								phase.AskQuestion();
	 
	                            starsList[phase.currentIndex].current = true;
	
	                            bottomButtons.askQuestionText.text = AskQuestionString;
	                            bottomButtons.checkAnswerButton.SetActive(true);
							}
						}
					break;

					case STATE.CHECKING:
						{
							PhaseAnswer correctAnswer = null;

							bool isCorrect = phase.checkAnswer(ref correctAnswer);

                            var starValue = isCorrect ? StarValue.CORRECT : StarValue.WRONG;

							starsList[phase.currentIndex].val = starValue;

							Analytics.CustomEvent("SIMULATIONS_QUEST_ANSWER", new Dictionary<string, object>{
								{ "mission", Globals.currentMission.ToString() },
								{ "simulationMode", Globals.currentSimulationMode.ToString() },
								{ "correct", isCorrect }
							}
							);


							// An answer in no configured range has no feedback clip; only the sound
							// effect plays.
							simulationsController.CharacterTalk(new AudioClip[] { GetSoundEffect(isCorrect), correctAnswer != null ? correctAnswer.feedback : null }, false);

							if (isCorrect) {
                                starsList[phase.currentIndex].current = false;
								
								int answeredIndex = phase.currentIndex;
								phase.currentIndex++;
								if (answeredIndex == phase.numberOfQuestions - 1) {
									bottomButtons.askQuestionText.text = FinishedQuestString;
                                } else {
								    bottomButtons.askQuestionText.text = NextQuestionString;
                                }

								bottomButtons.checkAnswerButton.SetActive(false);
							}
						}
					break;

					case STATE.FINISHED:

						bottomButtons.checkAnswerButton.SetActive(false);
						bottomButtons.askQuestionText.text = NextQuestionString;

						if (OnQuizFinished != null) {

                            bool[] result = new bool[starsList.Count];
                            bool allCorrect = true;
                            for (int i = 0; i < starsList.Count; i++) {
								result[i] = (starsList[i].val == StarValue.CORRECT);
                                if (result[i] == false) {
                                    allCorrect = false;
                                }
							}

							Analytics.CustomEvent("SIMULATIONS_QUEST_FINISHED", new Dictionary<string, object>{
								{ "mission", Globals.currentMission.ToString() },
								{ "simulationMode", Globals.currentSimulationMode.ToString() },
								{ "allCorrect", allCorrect }
							}
							);

							OnQuizFinished.Invoke(result);
                        }
						 
                        break;

                }
            }
        }

		public AudioClip GetSoundEffect(bool correct) {

			//use sound based on existing stars
			if (!correct) {
				return wrongSound;
			}

            for(int i = 0; i < starsList.Count; i++) {
                Debug.Log(starsList[i].val);
                if (starsList[i].val != StarValue.CORRECT) {
                    return singleCorrectSound;
                }
            } 

             
			return allCorrectSound;


		}
		
		public void QuitToRunner() {
			Globals.currentScene = CALENDARSCENE.RUNNER;
			SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
		}
		
    }
    
}
#endif 
