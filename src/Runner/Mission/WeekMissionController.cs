/*
 * Runs the week mission's scripted finish. A "shabbosStart" animator message opens the doors,
 * stops curve transitions and sets shabbosDoorsOpening. GameLoopModify then waits, frame by frame,
 * for the friend to pass friendFadePosition, stops the world and starts the outro talk. When that
 * talk's audio sequence completes, the doors close. Either a "doorsClosed" message or the
 * character clip event "FriendFinishedTalking" shows shabbosTransition. PlayEnding is a separate
 * path: it plays shavuaTov and then the "FLY" end animation.
 */
using UnityEngine;

using PRIVIVEX.Character;
using PRIVIVEX.Utils;
using PRIVIVEX.Runner.Mission.Week;
using DG.Tweening;

namespace PRIVIVEX.Runner.Mission
{
	public class WeekMissionController : MissionController
	{
		public static float ShabbosStartTimeDebug = 0.75f;

		public MultiWeightedObjectPool trackPool;

		public Animator endTransitionAnimator;
		public GameObject endTransition;

		public ShabbosTransition shabbosTransition;
		public Animator doorsAnimator;

		public AudioClip shavuaTov;

		public FriendController friend;
		public GameObject rocketEngine;
		public float friendFadePosition;

		/// <summary>
		/// Set by "shabbosStart" and cleared as soon as the finish block runs, so that block runs
		/// only once per door opening.
		/// </summary>
		private bool shabbosDoorsOpening = false;

		public override void VisualSetup()
		{
			endTransition.SetActive(false);

			rocketEngine.SetActive(false);

			shabbosTransition.Hide();

			gameController.world.curveController.curve._V_CW_Bend_X = -2.73f;
			gameController.world.curveController.curve._V_CW_Bend_Y = 1.0f;

			friend.updateStyle(gameController.character.spaceKid);
			// Drops any completion listeners left on the friend's sequencer so that handlers from
			// an earlier run cannot fire.
			friend.audioSequencer.OnSequenceComplete.RemoveAllListeners();

			shabbosTransition.canvas.worldCamera = gameController.UICamera;
		}

		private void OnEnable()
		{
			// The handler is added on enable and removed on disable, so the static event never
			// calls it while this component is disabled.
			CharacterStateMachine.OnClipStartString += HandleClipEventSimpleString;
		}

		private void OnDisable()
		{
			CharacterStateMachine.OnClipStartString -= HandleClipEventSimpleString;

		}

		private void HandleClipEventSimpleString(CharacterType characterType, string dataString)
		{
			switch(dataString)
			{
				case "FriendFinishedTalking":
				{
					shabbosTransition.Show();
					break;
				}
			}
		}

		public override void PlayEnding()
		{
			gameController.PrepareForCutScene(false);

			camera.gameObject.SetActive(false);

			endTransition.SetActive(true);

			gameController.world.curveController.StopTransitions(0.0f);

			// The listener removes itself before starting "FLY", so a later sequence on the same
			// sequencer does not replay the animation.
			friend.audioSequencer.OnSequenceComplete.AddListener(delegate {
				friend.audioSequencer.OnSequenceComplete.RemoveAllListeners();

				endTransitionAnimator.Play("FLY");

			});

			friend.audioSequencer.PlaySequence(shavuaTov);

		}

		public override MultiWeightedObjectPool[] AdditionalPoolSetup()
		{
			return new MultiWeightedObjectPool[] { trackPool };
		}

		public override MultiWeightedObjectPool GetTrackPool()
		{
			return trackPool;
		}

		public override void CustomAnimatorMessage(string message)
		{
			if(message == "shabbosStart")
			{
				shabbosDoorsOpening = true;

				Debug.LogFormat("SHABBOS!");
				Debug.LogFormat("TIME: {0}", gameController.world.currentAnimationPerc);
				doorsAnimator.Play("OPEN");

				gameController.PrepareForCutScene(false);
				// The curve transitions wind down over 3 seconds here, while PlayEnding passes 0.
				gameController.world.curveController.StopTransitions(3.0f);
			}
			else if(message == "doorsClosed")
			{
				// Clears any pending completion listener before the transition is shown.
				friend.audioSequencer.OnSequenceComplete.RemoveAllListeners();

				shabbosTransition.Show();

			}
		}

		public override void GameLoopModify()
		{
			if(shabbosDoorsOpening)
			{
				// The finish starts once the friend's z drops below friendFadePosition.
				if(friend.transform.position.z < friendFadePosition)
				{
					//FINISH
					shabbosDoorsOpening = false;

					gameController.world.active = false;
					gameController.speed = 0.0f;

					gameController.character.spaceKid.modelAnimator.Play("OUTRO-WEEK");
					gameController.character.spaceKid.containerAnimator.SetTrigger("OUTRO-WEEK");
					friend.startTalking();

					// The doors close only after the talk sequence started by startTalking
					// completes. The listener clears itself first so that it fires once.
					friend.audioSequencer.OnSequenceComplete.AddListener(delegate {
						friend.audioSequencer.OnSequenceComplete.RemoveAllListeners();

						doorsAnimator.Play("CLOSE");
					});

				}
			}
		}

		public override void updatePowerup(POWERUP pType)
		{

		}

		public void onStartEngine()
		{
			rocketEngine.SetActive(true);
		}

		public void onStopEngine()
		{
			rocketEngine.SetActive(false);
		}
	}
}
