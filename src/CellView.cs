/*
 * Holds one picker row's text field and layout data; Awake caches the row's RectTransform, and the
 * picker writes the index and highlight bounds on each layout.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace PRIVIVEX
{
	namespace Interactions
	{
		namespace TextPicker
		{
			public class CellView : MonoBehaviour {
				
				public Text textField;

				[HideInInspector]
				public int index;
				[HideInInspector]
				public RectTransform rectTransform;
				[HideInInspector]
				public float minPointForCellHilight;	
				[HideInInspector]
				public float maxPointForCellHilight;

				void Awake(){
					rectTransform = GetComponent<RectTransform>();
				}
			}
		}
	}
}
