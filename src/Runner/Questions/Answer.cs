using UnityEngine;

namespace PRIVIVEX.Runner.Questions
{
	public class Answer
	{
		//THIS PART GETS RESET BY PARSER EACH TIME
		//QUESTION SO END DATA GETS SHUFFLED IN
		public bool isCorrect;
		public Texture2D texture;
		public AudioClip correctAudio;
		public AudioClip wrongAudio;

		public Answer()
		{

		}
	}
}
