/*
 * Inspector holder for the quiz's check-answer and ask-question buttons and label.
 */
using UnityEngine.UI;

namespace PRIVIVEX.SimTool.Simulation.Quiz {
	using UnityEngine;
	
	public class BottomButtons : MonoBehaviour {

		public GameObject checkAnswerButton;
		public GameObject askQuestionButton;
		public Text askQuestionText;
	}
}
