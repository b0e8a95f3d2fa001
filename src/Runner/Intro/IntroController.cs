/*
 * Shows the runner's intro screen. GameController starts and stops its audio around the play
 * button, and once the kid turns to run it calls FlyOutImages, which tweens the background and
 * items away and deactivates the object after hideTime. Hide is also called directly when the
 * intro is skipped.
 */
using System;
using DG.Tweening;
using PRIVIVEX.Runner.Mission;
using PRIVIVEX.Utils;
using UnityEngine;

namespace PRIVIVEX.Runner.Intro
{
    public class IntroController : MonoBehaviour
    {
        public GameController gameController;
        public Transform bgTransform;
        public Transform[] itemTransforms;
        public float itemDistanceZ;
        public float hideTime;


        private AudioSource _audioSource;
        private AudioSource audioSource
        {
            get
            {
                if (_audioSource == null) { _audioSource = GetComponent<AudioSource>(); }
                return _audioSource;
            }
        }
		
		// Update is called once per frame
		void Update()
		{
		
		}

        public void PlayAudio()
        {
            audioSource.Play();
        }

        public void StopAudio()
        {
            audioSource.Stop();
        }

        public void FlyOutImages()
        {
            Vector3 newPosition = bgTransform.position;
            newPosition.y = -10f;
            bgTransform.DOMove(newPosition, 3f);
            for (int i = 0; i < itemTransforms.Length; i++)
            {
                // The item is copied into a local inside the loop, so each delayed lambda moves
                // its own item. Each item waits 0 to 1 second, then drifts over 2 seconds to a
                // random x in -1..1 and y in 0..2, while moving to itemDistanceZ over 10 to 30
                // seconds.
                var transform = itemTransforms[i];
                DOVirtual.DelayedCall(UnityEngine.Random.Range(0f, 1f), () =>
                {
                    transform.DOMoveX(UnityEngine.Random.Range(-1f, 1f), 2f);
                    transform.DOMoveY(UnityEngine.Random.Range(0f, 2f), 2f);
                    transform.DOMoveZ(itemDistanceZ, UnityEngine.Random.Range(10f, 30f));
                });
            }
            gameController.soundController.Play(PRIVIVEX.Runner.SoundController.FX.RING_COLLECTIBLES_FLY);
            DOVirtual.DelayedCall(hideTime, Hide);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
