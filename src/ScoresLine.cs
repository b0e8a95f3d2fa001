/*
 * Shows one high-score entry from a JSON object: position and display name, score, date and
 * country. The country name falls back to its code when empty, and every field is tinted by the
 * selection flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;
 
namespace PRIVIVEX
{
	namespace Highscores
	{
		public class ScoresLine : MonoBehaviour {
			
			public Color32 tintSelected;
			public Color32 tintRegular;

			public Text displayName;
			public Text score;
			public Text date;
			public Text country;

			JSONClass scoreInfo;
 
			bool _isSelected;
			RectTransform _rectTransform;
			
			
			
			public RectTransform rectTransform{
				get{
					if(_rectTransform == null){
						_rectTransform = GetComponent<RectTransform>();
					}
					return _rectTransform;
				}
			}
			/// <summary>
			/// Redraws with the stored data; before any SetData it only stores the flag, and the
			/// tint appears on the next SetData.
			/// </summary>
			public bool isSelected{
				set{
					_isSelected = value;
					SetData(scoreInfo);
				}
			}
			public void SetData(JSONClass _scoreInfo){
				scoreInfo = _scoreInfo;
				if(scoreInfo == null){ return; }
 
				displayName.text = getTextFromValue("pos")+ ". " + getTextFromValue("dName");
				score.text = getTextFromValue("score");
				date.text = getTextFromValue("date");

				string _country = getTextFromValue("cName");
				if(_country == string.Empty){
					_country = getTextFromValue("cCode");
				}
				country.text = _country; 
				
				
				displayName.color = (_isSelected) ? tintSelected : tintRegular;
				date.color = (_isSelected) ? tintSelected : tintRegular;
				country.color = (_isSelected) ? tintSelected : tintRegular;
				score.color = (_isSelected) ? tintSelected : tintRegular;
			}

			/// <summary>
			/// Returns an empty string when the key is absent or reading its value throws, so a
			/// partial entry still renders.
			/// </summary>
			private string getTextFromValue(string key){
				string result = string.Empty;
				if(scoreInfo[key] != null){
					try{
						result = scoreInfo[key].Value;
					}catch(Exception){
						result = string.Empty;
					}
				}
				return result;
			}
		}
	}
}
