/*
 * Replaces myText's text once, at Start, with the result of HebrewUtils.ReverseString.
 */
using UnityEngine;

namespace PRIVIVEX.Utils {
public class SinglelineTextReverse : MonoBehaviour {
  public UnityEngine.UI.Text myText;
	void Start () {
    this.myText.text = HebrewUtils.ReverseString(this.myText.text);
	}
}
}
