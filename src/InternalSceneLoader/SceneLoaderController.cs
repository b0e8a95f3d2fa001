/*
 * Loading screen that fills a bar while the scene named by Globals.currentScene loads in the
 * background, and cycles dots after "Loading". In debugMode, a fake progress value that rises by
 * debugSpeed per second replaces the real load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace PRIVIVEX.InternalSceneLoader
{
    public class SceneLoaderController : MonoBehaviour
    {
        public bool GLOBAL_DEBUG_DISABLE;

        public Image fillImage;

        public bool debugMode;
        public float debugSpeed;

        public Text status;
        public int maxDots;
        public float dotWaitUpdate;
        int currentDots;

        float lastDotUpdate;
        
        /// <summary>
        /// Write-only shortcut to the bar's fill amount.
        /// </summary>
        float perc
        {
            set
            {
                fillImage.fillAmount = value;
            }
        }

        void Start()
        {
            perc = 0;
            fillImage.fillAmount = 0;
            if(debugMode)
            {
                StartCoroutine(debugLoader());
            } else {
                StartCoroutine(loadSceneAsync(Globals.currentScene.ToString()));
            }
        }
        
        AsyncOperation async;
        IEnumerator loadSceneAsync(string sceneName)
        {
            async = SceneManager.LoadSceneAsync(sceneName);
            while (!async.isDone)
            {
                // Unity's load progress stops at 0.9 until the scene activates, so dividing by 0.9
                // maps it onto the full bar; for example, 0.45 fills half of it.
                if(async.progress <= 0.9f)
                {
                    perc = async.progress/0.9f;
                }
                yield return async.isDone;
            }
        }

        IEnumerator debugLoader()
        {
            float progress = 0;
            while (progress < 1)
            {
                progress += Time.deltaTime*debugSpeed;
                perc = progress;
                yield return null;
            }
        }

        void Update()
        {
            // The text is rebuilt only while the timer is zero, on the first frame and after each
            // reset. The dot count runs from 0 to maxDots and wraps, so with maxDots 3 it shows
            // Loading, Loading., Loading.., Loading... and then starts over.
            if(lastDotUpdate == 0)
            {
                string dots = "Loading";
                for(int i = 0; i < currentDots; i++)
                {
                    dots += ".";
                }
                currentDots++;
                if(currentDots > maxDots)
                {
                    currentDots = 0;
                }
                status.text = dots;
            }
            lastDotUpdate+=Time.deltaTime;
            // Resetting once the timer passes dotWaitUpdate makes the text change about every
            // dotWaitUpdate seconds.
            if(lastDotUpdate > dotWaitUpdate)
            {
                lastDotUpdate = 0;
            }
        }
    }
}
