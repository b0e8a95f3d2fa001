/*
 * A pickup piece that shows an answer to a question: setting question picks its answer for the
 * world, and setting answer puts that answer's texture on the mesh.
 */
using UnityEngine;

using PRIVIVEX.Runner.Questions;

namespace PRIVIVEX.Runner.World
{
	public class QuestionPiece : BasePiece 
	{
		public MeshRenderer meshRenderer;

		Question _question;
		Answer _answer;

		void Awake()
		{
			Block b = new Block();
			b.horizontal = HLANE.MIDDLE;
			b.vertical = VLANE.BOTTOM;
			b.createCollider(gameObject);
		}

		public Question question
		{
			get
			{
				return _question;
			}

			set
			{
				_question = value;

				if (_question != null)
				{
					answer = question.GetAnswerForWorld();
				}
				else
				{
					answer = null;
				}
			}
		}

		public Answer answer
		{
			get
			{
				return _answer;
			}

			// A null answer leaves the texture unchanged and only logs whether the question or its
			// answer was missing.
			set
			{
				_answer = value;

				if (_answer != null)
				{
					meshRenderer.material.mainTexture = answer.texture;
				}
				else if (_question == null)
				{
					Debug.LogFormat("NULL QUESTION!");
				}
				else
				{
					Debug.LogFormat("NO ANSWER FOR QUESTION {0}", _question.id);
				}
			}
		}
	}
}
