/*
 * Runs the month mission. It lowers the kid's model, sets the curve bend, makes the kid tumble at
 * random while the jetpack is off, and plays the outro by letting an animated dummy carry the kid.
 * GameLoopModify applies the tumble only while the world is active, and copies the dummy's pose
 * once PlayEnding has set followDummy. The freezeWorld message stops the world and with it the
 * tumble.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;
using PRIVIVEX;
using PRIVIVEX.Character;
using PRIVIVEX.Utils;
using SimpleJSON;

namespace PRIVIVEX.Runner.Mission {
	public class MonthMissionController : MissionController {

		public MultiWeightedObjectPool trackPool;
		public Animator endTransitionAnimator;
		public Transform spaceKidDummy;
		public GameObject rocketEngine;
		private bool followDummy;
		/// <summary>
		/// Per-axis tumble state: rot is the rotation rate in degrees per second, delta the amount
		/// added to it each step, and limit the turning point.
		/// </summary>
		class MovementInfo {
			public Vector3 rot;
			public Vector3 limit;
			public Vector3 delta;
		}

		private MovementInfo movement;
		private float minLimit = 90;
		private float maxRotation = 360;
		private float minSpeedChange = 1;
		private float maxSpeedChange = 10;

		public override void VisualSetup () {
			endTransitionAnimator.enabled = false;
			rocketEngine.SetActive(false);
			gameController.character.spaceKid.modelTransform.localPosition = new Vector3(0, -0.5f, 0);

			gameController.world.curveController.curve._V_CW_Bend_X = -2.73f;
			gameController.world.curveController.curve._V_CW_Bend_Y = 1f;
		}

		public override void updatePowerup (POWERUP pType) {
			bool state = Globals.runnerActivatedPowerups [pType];
			if (pType == POWERUP.JETPACK) {
				// Turning the jetpack off starts a tumble with rates and limits drawn from 90 to
				// 360 and steps from 1 to 10; turning it on levels the container and stops the
				// tumble.
				if (state == false) {
					movement = new MovementInfo ();
					movement.rot = new Vector3 (Random.Range (minLimit, maxRotation), Random.Range (minLimit, maxRotation), Random.Range (minLimit, maxRotation));
					movement.limit = new Vector3 (Random.Range (minLimit, maxRotation), Random.Range (minLimit, maxRotation), Random.Range (minLimit, maxRotation));
					movement.delta = new Vector3 (Random.Range (minSpeedChange, maxSpeedChange), Random.Range (minSpeedChange, maxSpeedChange), Random.Range (minSpeedChange, maxSpeedChange));
				} else {
					gameController.character.spaceKid.containerTransform.localEulerAngles = Vector3.zero;
					movement = null;
				}
			}
		}

		public override void PlayEnding () {
			gameController.PrepareForCutScene (false);

			gameController.character.spaceKid.modelAnimator.Play ("OUTRO-MONTH");
			// The container animator is disabled before the outro animator starts moving the dummy
			// the kid will follow.
			gameController.character.spaceKid.containerAnimator.enabled = false;

			endTransitionAnimator.enabled = true;
			endTransitionAnimator.Play ("OUTRO");

			followDummy = true;
		}

		public override MultiWeightedObjectPool[] AdditionalPoolSetup () {
			return new MultiWeightedObjectPool[] {
				trackPool
			};
		}

		public override MultiWeightedObjectPool GetTrackPool () {
			return trackPool;
		}

		public override void CustomAnimatorMessage (string message) {
			if (message == "freezeWorld")
				gameController.world.active = false;
		}

		public override void GameLoopModify () {
			if (gameController.world.active && movement != null) {
				gameController.character.spaceKid.containerTransform.Rotate (movement.rot * Time.deltaTime);
				updateMovementValues ();
			}

			if (followDummy) {
				gameController.character.spaceKid.transform.rotation = spaceKidDummy.rotation;
				gameController.character.spaceKid.transform.position = spaceKidDummy.position;
			}
		}

		private void updateMovementValues () {
			getNewAdjustment (ref movement.rot.x, ref movement.delta.x, ref movement.limit.x);
			getNewAdjustment (ref movement.rot.y, ref movement.delta.y, ref movement.limit.y);
			getNewAdjustment (ref movement.rot.z, ref movement.delta.z, ref movement.limit.z);
		}

		private void getNewAdjustment (ref float rot, ref float delta, ref float limit) {
			// Example: rot 200, delta 5 and limit 150 give rot 205, which is above the limit, so
			// delta is redrawn between -1 and -10 and limit between -90 and -360. Both are redrawn
			// each step while rot stays above the limit, so rot falls until it drops below one,
			// then climbs the same way toward a positive limit.
			rot += delta;

			if (rot < limit) {
				delta = Random.Range (minSpeedChange, maxSpeedChange);
				limit = Random.Range (minLimit, maxRotation);
			} else if (rot > limit) {
				delta = Random.Range (-minSpeedChange, -maxSpeedChange);
				limit = Random.Range (-minLimit, -maxRotation);
			}
		}

		public void onDoorsClosed () {
			gameController.character.spaceKid.gameObject.SetActive (false);
		}

		public void onStartEngine () {
			rocketEngine.SetActive (true);
		}

		public void onStopEngine () {
			rocketEngine.SetActive (false);
		}
	}
}
