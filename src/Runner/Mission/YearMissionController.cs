/*
 * Runs the year mission: weather obstacles and the closing cutscene. Puddle and snow obstacle
 * prefabs start disabled, and animator messages switch them on one kind at a time. PlayEnding
 * freezes the run, plays the outro and the ending audio, and calls nextMission when that audio
 * sequence completes.
 */
using UnityEngine;

using PRIVIVEX.Character;
using PRIVIVEX.Utils;
using PRIVIVEX.Runner.Mission.Year;

using DG.Tweening;

namespace PRIVIVEX.Runner.Mission
{
	public class YearMissionController : MissionController
	{
		public MultiWeightedObjectPool trackPool;

		public YearEnding ending;

		public AudioClip endingAudio;

		public AudioSequencer audioSequencer;

		public GameObject[] endingObjectOff;

		public override void VisualSetup()
		{
			gameController.world.curveController.curve._V_CW_Bend_X = -2.73f;
			gameController.world.curveController.curve._V_CW_Bend_Y = 1.0f;

			toggleWater(false);
			toggleSnow(false);

			ending.gameObject.SetActive(false);
		}

		/// <summary>
		/// Each weather kind has one prefab per lane: left, middle and right. All three are
		/// switched together.
		/// </summary>
		void toggleWater(bool flag)
		{
			obstaclePool.togglePrefabById("puddleLeft", flag);
			obstaclePool.togglePrefabById("puddleMiddle", flag);
			obstaclePool.togglePrefabById("puddleRight", flag);
		}

		void toggleSnow(bool flag)
		{
			obstaclePool.togglePrefabById("snowLeft", flag);
			obstaclePool.togglePrefabById("snowMiddle", flag);
			obstaclePool.togglePrefabById("snowRight", flag);
		}

		public override void PlayEnding()
		{
			Debug.Log("YEAR ENDING");

			gameController.PrepareForCutScene(true);

			gameController.character.spaceKid.modelAnimator.Play("OUTRO-YEAR");

			ending.gameObject.SetActive(true);
			ending.Init();

			gameController.speed = 0.0f;

			// The listener removes itself before advancing, so nextMission is called once per
			// ending.
			audioSequencer.OnSequenceComplete.AddListener(delegate {

				audioSequencer.OnSequenceComplete.RemoveAllListeners();

				nextMission();
			});

			audioSequencer.PlaySequence(endingAudio);

			cameraAnimator.SetTrigger("END");

			// Hides every object listed in endingObjectOff for the cutscene.
			foreach(GameObject go in endingObjectOff)
			{
				go.SetActive(false);
			}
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
			// Water and snow are kept exclusive: enabling one disables the other. Other messages
			// change neither and are only logged.
			if(message == "waterActive")
			{
				toggleWater(true);

				toggleSnow(false);
			}
			else if(message == "snowActive")
			{

				toggleSnow(true);

				toggleWater(false);
			}

			Debug.Log(message);
		}

		public override void GameLoopModify()
		{
			
		}

		public override void updatePowerup(POWERUP pType)
		{
			
		}
	}
}
