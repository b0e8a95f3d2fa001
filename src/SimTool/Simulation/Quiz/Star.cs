#if UNITY_5_4_OR_NEWER
using UnityEngine;
using UnityEngine.UI;
using PRIVIVEX;

namespace PRIVIVEX.SimTool.Simulation.Quiz {
	public class Star : MonoBehaviour {

		public Sprite correct;
		public Sprite wrong;
		public Sprite empty;

        public GameObject hilight;

        private StarValue _val;
        private Image _img;

        private Image img {
            get {
                if (_img == null) {
                    _img = GetComponent<Image>();
                }
                return _img;
            }
        }


        public bool current {
            set {
                hilight.SetActive(value);
            }
        }
		

        public StarValue val {
			get {
				return _val;
			}
			set {
				_val = value;
				switch(_val) {
					case StarValue.CORRECT:
						img.sprite = correct;
						break;
					case StarValue.WRONG:
						img.sprite = wrong;
						break;
					case StarValue.EMPTY:
						img.sprite = empty;
						break;
				}
			}
		}

	}
	
}

#endif
