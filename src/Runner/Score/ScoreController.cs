/*
 * Adds fixed amounts to the shared Globals.runnerScore for wrong answers, correct answers and
 * coins, then rewrites the label. The total lives in Globals, so it is not reset with this
 * component. Awake shows the current total straight away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.Runner.Score
{
	public class ScoreController : MonoBehaviour
	{
		public int questionWrongAmount;
		public int questionCorrectAmount;
		public int coinAmount;

		public Text text;

		private void Awake()
		{
			Refresh();
		}

		public void QuestionWrong()
		{
			addScore(questionWrongAmount);
		}

		public void QuestionCorrect()
		{
			addScore(questionCorrectAmount);
		}

		public void Coin()
		{
			addScore(coinAmount);
		}

		public void Refresh()
		{
			text.text = Globals.runnerScore.ToString();
		}

		/// <summary>
		/// Every score change goes through here, so the label always matches Globals.runnerScore.
		/// </summary>
		private void addScore(int amt)
		{
			Globals.runnerScore += amt;

			Refresh();

		}
	}
}
