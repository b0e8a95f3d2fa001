/*
 * Rewraps myText into lines of about numberOfAlphabetsInSingleLine characters, passes each line
 * through HebrewUtils.ReverseString, and replaces the text with the result.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;
using System;
using System.Linq;

namespace PRIVIVEX.Utils {
public class MultilineTextReverse : MonoBehaviour {
  public Text myText;
  public int numberOfAlphabetsInSingleLine= 20;
  private string individualLine = string.Empty;
	void Start () {
    List<string> words = myText.text.Split(' ').ToList();
    // The reversed lines replace the original text.
    myText.text = string.Empty;
    foreach(string word in words) {
        // The length check runs before a word is added, so lines may run past the limit. With a
        // limit of 10 and "hello world foo", "hello world " is emitted first, then "foo ".
        if(individualLine.Length >= numberOfAlphabetsInSingleLine) {
            myText.text += HebrewUtils.ReverseString(individualLine) + "\n";
            individualLine= string.Empty;
        }
        individualLine += word + " ";
    }
    // The last, partial line is written too.
    myText.text += HebrewUtils.ReverseString(individualLine);
	}
}
}
