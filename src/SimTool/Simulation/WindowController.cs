#if UNITY_5_4_OR_NEWER
using System;

using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.SimTool.Simulation {
    public class WindowController : MonoBehaviour {

        [Serializable]
        public class WindowSprite {
            public Sprite environment;
			public Sprite label;
			public AudioClip labelAudio;
            public float minVal;
            public float maxVal;
            [Range(0.0f,1.0f)]
            public float transitionPerc;
        }

        public GameObject counterPanelContainer;
        public Text counter;
        public Image imageLabel;
        public Text counterLabel;

        public Image prevImage;
        public Image nextImage;

        #region public properties
        public int currentIndex;
        #endregion

        #region privates
        private WindowSprite[] _spriteList;
        
        private int nextIndex;
        #endregion
        
        public void Show(float val, bool updateText) {

			//round val to show
			
			if(updateText) {
				counter.text = Mathf.RoundToInt(val).ToString();
			}
			
            if(_spriteList.Length < 2) {
                return;
            }

            int numberOfEntries = _spriteList.Length;

            int newIndex = -1;


            for(int i = 0; i < _spriteList.Length; i++) {
                WindowSprite s = _spriteList[i];
                if(
                    val >= s.minVal && val <= s.maxVal
                ) {
                    newIndex = i;
                    break;
                }
            }

            if(newIndex == -1) {
                return;
            }
            
            currentIndex = newIndex;
            nextIndex = currentIndex + 1;


            

			
			// CLAMP STUFF
			if(nextIndex == numberOfEntries) {
				nextIndex = 0;
			}

			if(currentIndex > _spriteList.Length - 1) {
				currentIndex = _spriteList.Length - 1;
			}else if(currentIndex < 0) {
				currentIndex = 0;
			}

			if(nextIndex > _spriteList.Length - 1) {
				nextIndex = _spriteList.Length - 1;
			}else if(nextIndex < 0) {
				nextIndex = 0;
			}
            

            prevImage.sprite = _spriteList[currentIndex].environment;
            nextImage.sprite = _spriteList[nextIndex].environment;
			




            float environmentAnim = 0.0f;

            float prevMaxThreshold = Mathf.Lerp(currentSprite.minVal, currentSprite.maxVal, currentSprite.transitionPerc);

			if(val > prevMaxThreshold) {
                float prevMaxAnimVal = val - prevMaxThreshold;
                float prevMaxMax = currentSprite.maxVal - prevMaxThreshold;
                float prevMaxVal = prevMaxAnimVal / prevMaxMax;
                environmentAnim = Mathf.SmoothStep(0.0f, 1.0f, prevMaxVal);
            }

			Color targetColor = Color.white;
			targetColor.a = environmentAnim;

			nextImage.color = targetColor;


			imageLabel.sprite = currentSprite.label;
			
        }

		

        public WindowSprite currentSprite {
            get {
                return _spriteList[currentIndex];
            }
        }

        public WindowSprite[] spriteList {
            set {
                _spriteList = value;
				if(_spriteList.Length == 1) {
					prevImage.sprite = _spriteList[0].environment;
					imageLabel.sprite = _spriteList[0].label;
					nextImage.gameObject.SetActive(false);
				}else{
					nextImage.gameObject.SetActive(true);
				}
                Show(0.0f, false);
            }
        }
		
		private Color getColor(float alpha) {
			Color color = Color.white;
			color.a = alpha;
			return color;
		}
       
    }
}
#endif
