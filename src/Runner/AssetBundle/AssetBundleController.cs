/*
 * Shows a progress overlay while the loader brings in a named asset bundle, then hides it and
 * raises OnReady when OnComplete is called.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using PRIVIVEX.AssetBundles;

using DG.Tweening;

namespace PRIVIVEX.Runner.AssetBundle
{
    [Serializable]
    public class AssetBundleConfig
    {

    }
    public class AssetBundleController : MonoBehaviour {
        public GameController gameController;
        public GameObject BG;
        public AssetBundleLoader loader;
        public RectTransform progressImageFill, progressImageBG;

        public UnityEvent OnReady;
        void Awake()
        {
            BG.SetActive(false);
        }

        public void Load(string assetBundleName)
        {
            BG.SetActive(true);
            OnProgress(0);
            loader.Load(assetBundleName);
        }

        public void OnProgress(float perc)
        {
            // perc arrives as 0 to 100. The fill's right edge is pulled left by the unfilled share
            // of the background width, so 25 on a 400-wide background gives -300 and fills the
            // left quarter.
            perc/=100;//convert to decimal
            float progressBGWidth = progressImageBG.rect.size.x;
            float difference = (1-perc)*progressBGWidth;

            Vector2 newCoord = new Vector2(-difference, progressImageFill.offsetMax.y);
            progressImageFill.offsetMax = newCoord;
        }

        public void OnComplete()
        {
            BG.SetActive(false);
            if(OnReady != null)
            {
                OnReady.Invoke();
            }
        }
    }
}
