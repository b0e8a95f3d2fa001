/*
 * Colours a Text by a selected flag; Start applies startSelected, so the chosen colour shows from
 * the first frame on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PRIVIVEX.InputProcessor;

public class TextButton : MonoBehaviour {
	public Color selectedColor;
	public Color deselectedColor;
	public bool startSelected;
	public Text text;

	bool _selected;
	
	void Start () {
		selected = startSelected;
	}

	public bool selected{
		get{ return _selected; }
		set{
			_selected = value;
			text.color = (_selected) ? selectedColor : deselectedColor;
		}
	}
}
