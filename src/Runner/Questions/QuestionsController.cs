/*
 * Builds and serves the mission's quiz questions. ProcessJson reads the "Items" and "Questions"
 * arrays from the mission's jsonConfig and turns each question entry into a Question. Every item
 * not excluded for that question becomes an Answer, marked correct when listed in its correct_ids.
 * SetQuestion activates one question by id: it enables the "question" collectible prefab, plays
 * the prompt audio and spawns a header piece. ValidateAnswer updates the score and plays feedback.
 * Until ProcessJson has run, allQuestions is null and SetQuestion does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;
using UnityEngine.Events;

using PRIVIVEX.Utils;
using PRIVIVEX.Runner.World;
using PRIVIVEX.Runner.Mission;

namespace PRIVIVEX.Runner.Questions
{
	public class QuestionsController : MonoBehaviour
	{
		public GameController gameController;

		/// <summary>
		/// Raw JSON entries keyed by their "id" field. A duplicate id keeps the later entry.
		/// </summary>
		Dictionary<string, JSONClass> jsonItems;
		Dictionary<string, JSONClass> jsonQuestions;

		private Dictionary<string, Question> allQuestions;

		private Question _currentQuestion;

		public void ClearCurrentQuestion()
		{
			if(gameController.missionController != null)
			{
				// Disabling the "question" prefab stops question collectibles from being pooled
				// while no question is active.
				gameController.missionController.collectiblesPool.togglePrefabById("question", false);

			}

			_currentQuestion = null;
		}

		public void SetQuestion(string id)
		{
			// Clearing first means every early return below leaves no question active.
			ClearCurrentQuestion();

			if(allQuestions == null || gameController.debugSettings.noCollectibles || gameController.world.active == false)
			{
				return;
			}

			// An unknown id leaves no current question, so the collectible stays disabled and no
			// audio plays.
			if(!allQuestions.ContainsKey(id))
			{
				_currentQuestion = null;
			}
			else
			{
				_currentQuestion = allQuestions[id];
			}

			if(_currentQuestion != null)
			{
				gameController.missionController.collectiblesPool.togglePrefabById("question", true);

				gameController.soundController.Play(SoundController.QUESTION.ASK, _currentQuestion.audioClip);

				if(_currentQuestion.headerTexture != null)
				{
					BasePiece questionHeaderBase = gameController.world.questions.GenerateOneShot("header");
					DecorationPiece questionHeaderPiece = questionHeaderBase.GetComponent<DecorationPiece>();

					// The texture is set on the shared material, so every renderer using that
					// material shows the new header.
					questionHeaderPiece.meshRenderer.sharedMaterial.mainTexture = _currentQuestion.headerTexture;
				}
			}
			
		}

		public Question currentQuestion
		{
			get
			{
				return _currentQuestion;
			}
		}
		
		public bool ValidateAnswer(Question question, Answer answer)
		{
			// A correct answer plays the mission-specific effect and then the item's correct clip.
			// Play(FX, clip) queues them in that order.
			if(answer.isCorrect)
			{
				gameController.score.QuestionCorrect();

				Debug.Log(answer.correctAudio);

				if(Globals.currentMission == MISSION.MONTH)
				{
					gameController.soundController.Play(SoundController.FX.COLLECTIBLE_MONTH_CORRECT, answer.correctAudio);
				}
				else
				{
					gameController.soundController.Play(SoundController.FX.COLLECTIBLE_CORRECT, answer.correctAudio);
				}

				return true;
			}
			else
			{
				gameController.score.QuestionWrong();

				gameController.soundController.Play(SoundController.FX.COLLECTIBLE_WRONG, answer.wrongAudio);

				return false;
			}
		}

		public void ProcessJson()
		{
			JSONArray itemsJsonArray = gameController.missionController.jsonConfig["Items"] as JSONArray;
			JSONArray questionsJsonArray = gameController.missionController.jsonConfig["Questions"] as JSONArray;

			if(itemsJsonArray == null || questionsJsonArray == null)
			{
				Debug.LogErrorFormat("Couldn't get items or questions! {0} {1}", itemsJsonArray, questionsJsonArray);
			}

			jsonItems = new Dictionary<string, JSONClass>();
			jsonQuestions = new Dictionary<string, JSONClass>();

			foreach(JSONClass jc in itemsJsonArray)
			{
				// jc["id"] converts to its string value for the key.
				jsonItems[jc["id"]] = jc;
			}

			foreach(JSONClass jc in questionsJsonArray)
			{
				jsonQuestions[jc["id"]] = jc;
			}

			allQuestions = new Dictionary<string, Question>();

			foreach(string questionId in jsonQuestions.Keys)
			{
				JSONClass compQuestion = jsonQuestions[questionId];
				Question q = new Question(questionId);

				//Audio
				q.audioClip = gameController.missionController.getAudioClip(compQuestion, "audio");
				q.headerTexture = gameController.missionController.getTexture(compQuestion, "header_tex_id");

				//Question info
				List<string> excludedIds = gameController.missionController.getListFromJsonArray(compQuestion["excluded_ids"] as JSONArray);
				List<string> correctIds = gameController.missionController.getListFromJsonArray(compQuestion["correct_ids"] as JSONArray);

				List<string> processedIds = new List<string>();

				// Each question gets fresh Answer objects, so isCorrect is decided per question.
				// For example, with items A, B, C, D, excluded_ids [D] and correct_ids [A], the
				// result is correct [A] and wrong [B, C].
				foreach(string itemId in jsonItems.Keys)
				{
					if(excludedIds.Contains(itemId))
					{
						continue;
					}
					else
					{
						JSONClass compItem = jsonItems[itemId];
						Answer a = new Answer();
						a.correctAudio = gameController.missionController.getAudioClip(compItem, "correct_audio");
						a.wrongAudio = gameController.missionController.getAudioClip(compItem, "wrong_audio");
						a.texture = gameController.missionController.getTexture(compItem, "texture_name");

						if(correctIds.Contains(itemId))
						{
							a.isCorrect = true;

							q.correctAnswers.Add(a);
						}
						else
						{
							a.isCorrect = false;

							q.wrongAnswers.Add(a);
						}
					}
				}

				// These checks only log; the question is still stored and can be set.
				if(q.correctAnswers.Count == 0)
				{
					Debug.LogErrorFormat("ZERO CORRECT ANSWERS FOR ID {0}", q.id);
				}

				if(q.wrongAnswers.Count == 0)
				{
					Debug.LogErrorFormat("ZERO WRONG ANSWERS FOR ID {0}", q.id);
				}

				allQuestions[q.id] = q;
			}
		}
	}
}
