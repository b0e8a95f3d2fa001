/*
 * Sets up and ends the day mission. VisualSetup sets ambient intensity to zero, parks the rocket
 * in its STATIC state with the engine off and fixes the world curve bend, and GetTrackPool
 * interleaves arch and open track pieces. PlayEnding places the rocket at the farthest track
 * piece, then tweens the kid into it and the camera to just short of it. onDoorsClosed and
 * onStartEngine hide the kid and turn the engine on.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;
using DG.Tweening;
using PRIVIVEX;
using PRIVIVEX.Utils;
using PRIVIVEX.Character;
using SimpleJSON;

namespace PRIVIVEX.Runner.Mission {
	public class DayMissionController : MissionController {

		public MultiWeightedObjectPool trackOpenPool;
		public MultiWeightedObjectPool trackOpenArchPool;
		public Animator rocketAnimator;
		public Transform rocketContainer;
		public Transform targetCharacterPosition;
		public float characterMoveTime;
		public GameObject rocketEngine;

		/// <summary>
		/// Position in the four-piece cycle used by GetTrackPool.
		/// </summary>
		private int trackCounter = 0;

		public override void VisualSetup () {
			// Setup the sky
			RenderSettings.ambientIntensity = 0;
			DynamicGI.UpdateEnvironment ();

			rocketAnimator.Play ("STATIC");
			rocketEngine.SetActive(false);

			// Hardcode for day
			gameController.world.curveController.curve._V_CW_Bend_X = -2.73f;
			gameController.world.curveController.curve._V_CW_Bend_Y = 1f;
		}

		public override void updatePowerup (POWERUP pType) {
		}

		/// <summary>
		/// The track runs from the camera to the rocket, plus two units of margin.
		/// </summary>
		public override float trackLength { get { return Vector3.Distance (camera.transform.position, rocketContainer.transform.position) + 2f; } }

		public override MultiWeightedObjectPool[] AdditionalPoolSetup () {
			return new MultiWeightedObjectPool[] {
				trackOpenPool,
				trackOpenArchPool
			};
		}

		public override MultiWeightedObjectPool GetTrackPool () {
			// Counter 0 gives an arch piece and 1 to 3 give open pieces before wrapping, so the
			// order is arch, open, open, open, arch and so on.
			MultiWeightedObjectPool newTrackPool = trackCounter == 0 ? trackOpenArchPool : trackOpenPool;
			if (++trackCounter == 4)
				trackCounter = 0;
			return newTrackPool;
		}

		public override void PlayEnding () {
			gameController.PrepareForCutScene (true);
			gameController.character.spaceKid.modelAnimator.Play ("OUTRO-DAY");

			// Move SpaceKid and the camera into the rocket.
			float targetZ = gameController.world.track.farthestPiece.transform.position.z;

			rocketContainer.transform.position = gameController.world.track.farthestPiece.transform.position;

			rocketAnimator.Play ("LIFTOFF");
			gameController.character.spaceKid.containerTransform.DOMove (targetCharacterPosition.position, characterMoveTime).OnComplete (delegate() {
				gameController.character.spaceKid.modelAnimator.SetTrigger ("GENERIC");
			});

			// The camera animator is switched off before the camera is tweened to one unit short
			// of the rocket.
			cameraAnimator.enabled = false;
			camera.transform.DOMoveZ (rocketContainer.transform.position.z - 1, characterMoveTime);
		}

		public override void CustomAnimatorMessage (string message) {
		}

		public override void GameLoopModify () {
		}

		public void onDoorsClosed () {
			gameController.character.spaceKid.gameObject.SetActive (false);
		}

		public void onStartEngine () {
			rocketEngine.SetActive (true);
		}

	}
}
