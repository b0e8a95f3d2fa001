/*
 * Holds one quiz question: its id, header texture, prompt audio, and answers split into correct
 * and wrong lists. GetAnswerForWorld hands the world one answer, from either list with even odds.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;
using UnityEngine.Events;

namespace PRIVIVEX.Runner.Questions
{
	public class Question
	{
		//THIS PART GETS RESET BY PARSER EACH TIME
		//QUESTION SO END DATA GETS SHUFFLED IN
		public string id;
		public Texture2D headerTexture;
		public AudioClip audioClip;
		public List<Answer> correctAnswers;
		public List<Answer> wrongAnswers;

		public Question(string _id)
		{
			id = _id;
			correctAnswers = new List<Answer>();
			wrongAnswers = new List<Answer>();
		}

		public Answer GetAnswerForWorld()
		{
			Debug.LogFormat("Getting answer... correct len: {0} wrong len: {1}", correctAnswers.Count, wrongAnswers.Count);

			// A coin flip chooses the list. Integer Random.Range excludes its upper bound, so any
			// element of that list can be picked. ProcessJson logs an error when either list is
			// empty.
			if(Random.Range(0.0f, 1.0f) < 0.5f)
			{
				return correctAnswers[Random.Range(0, correctAnswers.Count)];
			}
			else
			{
				return wrongAnswers[Random.Range(0, wrongAnswers.Count)];
			}
		}
	}
}
