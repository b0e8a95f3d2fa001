/*
 * Runs the intro scene. The play button triggers the intro animation on both the character and the
 * camera. String events from the player's clip starts and ends then fade the music down and, on
 * "introFinished", switch to the home scene. Each switch goes through the internal loader scene,
 * which reads the target from Globals.currentScene.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.SceneManagement;

using PRIVIVEX.Character;
using PRIVIVEX.Utils;
namespace PRIVIVEX.Intro
{
    public class IntroController : MonoBehaviour {
        public SpaceKid spaceKid;
        public Animator cameraAnimator;
        public GameObject playButton;

        public AudioSequencer audioSequencer;

        public GameObject hackPlay;
        public AudioSource BGMusic;

        void Start() {
            hackPlay.SetActive(false);
            UnityEngine.Analytics.Analytics.CustomEvent("INTRO_SCENE_START");
        }

        public void startIntro() {
            spaceKid.modelAnimator.SetTrigger ("intro");
            cameraAnimator.SetTrigger ("intro");
            playButton.SetActive (false);
            hackPlay.SetActive (true);
            UnityEngine.Analytics.Analytics.CustomEvent("INTRO_PLAY_BEGIN");
        }

        /// <summary>
        /// The clip events are static, so the handler is removed again in OnDisable to stop a
        /// disabled controller from receiving them.
        /// </summary>
        void OnEnable()
        {
            CharacterStateMachine.OnClipStartString += HandleClipEventSimpleString;
            CharacterStateMachine.OnClipEndString += HandleClipEventSimpleString;
        }

        void OnDisable()
        {
            CharacterStateMachine.OnClipStartString -= HandleClipEventSimpleString;
            CharacterStateMachine.OnClipEndString -= HandleClipEventSimpleString;
        }

        void HandleClipEventSimpleString(CharacterType characterType, string dataString)
        {
            // Clip events from any character other than the player are ignored.
            if(characterType != CharacterType.PLAYER)
            {
                return;
            }

            switch(dataString)
            {
                case "fadeDownMusic":
                    // Fades background music volume to 0.2 over one second.
                    BGMusic.DOFade(0.2f, 1f);
                    break;
                case "introFinished":
                    ChangeScene(CALENDARSCENE.HOME);
                    break;
                default:
                    break;
            }
        }

        public void ChangeScene(string targetScene)
        {
            ChangeScene(CalendarScene.fromString(targetScene));
        }

        public void ChangeScene(CALENDARSCENE targetScene)
        {
            // SELF means stay on the current scene, so no load happens.
            if(targetScene == CALENDARSCENE.SELF)
            {
                return;
            }

            Globals.currentScene = targetScene;
            SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
        }

    }
}
