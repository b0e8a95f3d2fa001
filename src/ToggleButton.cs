/*
 * Swaps the Image sprite by a selected flag. Each click of the Button flips the flag and then
 * raises toggledEvent. Awake applies startSelected, so the sprite is right before the first frame.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

namespace PRIVIVEX
{
	namespace Interactions
	{
		public class ToggleButton : MonoBehaviour {
			public Sprite selectedSprite;
			public Sprite deselectedSprite;
			public bool startSelected;

			public UnityEvent toggledEvent;

			private Image image;
			private Button button;
			private bool _selected;

			void Awake() {
				image = GetComponent<Image>();
				button = GetComponent<Button>();
				selected = startSelected;
			}
			void Start() {
				button.onClick.AddListener(Toggle);
			}

			public bool selected{
				get{ return _selected; }
				set{
					_selected = value;
					image.sprite = (_selected) ? selectedSprite : deselectedSprite;
				}
			}
			public void Toggle(){
				selected = !selected;

				if(toggledEvent != null){
					toggledEvent.Invoke();
				}
			}
		}
	}
}
