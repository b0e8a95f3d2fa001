/*
 * Flips a selected flag on each click of the attached Button, which recolours the label text and
 * shows or hides selectedGameObject, then raises toggledEvent.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

namespace PRIVIVEX
{
	namespace Interactions
	{
		public class MenuTextButtonToggle : MonoBehaviour {
			
			public Text text;
			public GameObject selectedGameObject;
			public Color textColorEnabled;
			public Color textColorDisabled;
			public UnityEvent toggledEvent;

			private Image image;
			private Button button;
			private bool _selected;
			

			void Awake() {
				button = GetComponent<Button>();
			}
			void Start() {
				button.onClick.AddListener(Toggle);
			}

			public bool selected{
				get{ return _selected; }
				set{
					_selected = value;
					text.color = (_selected) ? textColorEnabled : textColorDisabled;
					selectedGameObject.SetActive(_selected);
				}
			}
			public void Toggle(){
				selected = !selected;

				// Raised after the state change, so listeners read the new value of selected.
				if(toggledEvent != null){
					toggledEvent.Invoke();
				}
			}
		}
	}
}
