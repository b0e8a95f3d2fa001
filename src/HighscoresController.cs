using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using PRIVIVEX.Utils;
using PRIVIVEX.Api;

/// <summary>
/// Updates a scroll view containing scores. This should handle users being unlogged-in etc.
/// </summary>

namespace PRIVIVEX
{
	namespace Highscores
	{
		

		public class HighscoresController : MonoBehaviour
		{
			private string myIndex;
			public SimpleApiWindow JiApi;
			
			private List<JSONClass> allScores;
			
			public ScrollRect scrollRect;
			
			public GameObject scoresContainer;
			
			public GameObject verticalScrollbar;
			
			private RectTransform _containerRect;
			
			private RectTransform rectTransform
			{
				get
				{
					if (this._rectTransform == null)
					{
						this._rectTransform = this.GetComponent<RectTransform>();
					}
					return this._rectTransform;
				}
			}
			
			private RectTransform containerRect
			{
				get
				{
					if (this._containerRect == null)
					{
						this._containerRect = scoresContainer.GetComponent<RectTransform>();
						// The view's world Y values are cached only on first access and are not
						// refreshed if the view moves or resizes.
						viewMidWorldY = this.rectTransform.TransformPoint(this.rectTransform.rect.center).y;
						viewTopWorldY = this.rectTransform.TransformPoint(this.rectTransform.rect.max).y;
						viewBottomWorldY = this.rectTransform.TransformPoint(this.rectTransform.rect.min).y;
					}
					return this._containerRect;
				}
			}
			
			private RectTransform _rectTransform;
			
			public ObjectPool objectPool;
			
			public float lineHeight; // the height of the player rect
			
			private float viewMidWorldY; // the world height of the mid point of the view rect
			
			private float viewTopWorldY;
			
			private float viewBottomWorldY;
			
			private float[] linePositions;
			
			private int positionStart;
			
			private void Clear ()
			{
				objectPool.ReturnAll ();
				myIndex = string.Empty;
				// Ranks are 1-based unless the server sends startPos.
				positionStart = 1;
				allScores = new List<JSONClass>();
			}
			
			public void LoadAll ()
			{
				Clear ();
				scrollRect.enabled = true;
				verticalScrollbar.SetActive (true);
				loadMoreHighScores ();
			}
			
			public void SendAndLoadSiblings ()
			{
				Clear ();
				scrollRect.enabled = false;
				verticalScrollbar.SetActive (false);
				// An empty country code is filled before sending: Israel is set locally, otherwise
				// it is fetched first. Each path sends exactly once.
				if (Settings.Location.GetGeoSerialized ().countryCode == string.Empty){
					if (Settings.Location.inIsrael){
						var currentGeoLocation = Settings.Location.GetGeoSerialized ();
						currentGeoLocation.countryCode = "IL";
						currentGeoLocation.countryName = "Israel";
						Settings.Location.SetGeo (currentGeoLocation);
						JiApi.SendHighScore (OnHighscoreSent);
						return;
					}
					JiApi.GetCountryCode (data => {
						JiApi.SendHighScore (OnHighscoreSent);
					});
					return;
				}
				Debug.Log("Sending...");
				JiApi.SendHighScore (OnHighscoreSent);
			}

			private void OnHighscoreSent (JSONNode data)
			{
				Debug.Log(data);
				// myIndex is compared in redraw with the list index, so it counts from the first
				// loaded score.
				if (data ["myIndex"] != null) {
					myIndex = data ["myIndex"].Value;
				}
				appendScores (data);
			}

			private void loadMoreHighScores(){
				// The offset is the number already held, so each page is appended after the last.
				JiApi.LoadHighScores(allScores.Count, appendScores);
			}

			private void MoreHighscoresLoaded(JSONNode data){
				appendScores(data);
			}

			private void appendScores (JSONNode data)
			{
				// An unparsable startPos resets to 1, and a missing one keeps the previous value.
				if (data ["startPos"] != null) {
					if (!int.TryParse (data ["startPos"].Value, out positionStart)) {
						positionStart = 1;
					}
				}

				// Without a scores array nothing is added and no redraw happens.
				if (data ["scores"] == null) {
					return;
				} else {
					JSONArray scores = data ["scores"].AsArray;
					foreach(JSONClass score in scores){
						allScores.Add(score);
					}
				}
				gotDataUpdate();
			}

			/// <summary>
			/// Reaching either the top or the bottom edge loads the next page.
			/// </summary>
			public void checkForNewData(){
				//the verticalness is determined by which element is at the top/bottom
				if(scrollRect.verticalNormalizedPosition <= 0 || scrollRect.verticalNormalizedPosition >= 1){
					//make some new requests
					loadMoreHighScores();
					
				}
			}

			private void gotDataUpdate(){
				//the container needs to adjust to the new size
				
				linePositions = new float[allScores.Count];
				
				float currentLineYpos = 0;
				// With lineHeight 50 and 3 scores, lines sit at 0, 50 and 100 and the container is
				// 200, one extra line tall.
				for (var i = 0; i < linePositions.Length; i++) {
					linePositions [i] = currentLineYpos;
					currentLineYpos += lineHeight;
				}
				containerRect.sizeDelta = new Vector2(containerRect.sizeDelta.x, currentLineYpos + lineHeight);
				//then the scollview needs to redraw itself
				redraw();
			}
			
			/// <summary>
			/// This overload matches the ScrollRect value-changed event signature; the position is
			/// ignored.
			/// </summary>
			public void redraw(Vector2 positionFromScroller)
			{
				redraw();
			}
			
			private void redraw()
			{
				// Every pooled line is returned, and only the visible ones are rebuilt on each
				// redraw.
				objectPool.ReturnAll();
				
				// cache this from a property, we use it A LOT
				float currentScrollY = containerRect.anchoredPosition.y;
				
				// if the item is off the top, don't add it
				// if the item is off the bottom, don't add it
				for (var i = 0; i < allScores.Count; i++)
				{
					float lineLocalPosition = linePositions [i]; // the position as it would be when scrollY = 0
					float lineLocalPositionCorrected = lineLocalPosition - currentScrollY; // the potision based on the current scrollY
					// Lines wholly above the view are skipped.
					if (lineLocalPositionCorrected + lineHeight < 0)
					{
						continue;
					}
					
					// Positions only increase, so the first line below the view ends the loop.
					if (lineLocalPositionCorrected - lineHeight > scrollRect.viewport.rect.height)
					{
						break;
					}
					
					
					// find visible players and make or re-purpose them as game objects which are children of playerList
					// set the prefab via inspector, in case different player lines need to be used at different times.
					GameObject lineObj = objectPool.GetObject(false);
					ScoresLine line = lineObj.GetComponent<ScoresLine>();
					JSONClass lineData = allScores[i];
					Debug.Log(positionStart + i);
					// This writes into the stored JSON. With startPos 11, i = 2 gives "13".
					lineData["pos"] = (positionStart + i).ToString();
					line.isSelected = myIndex == i.ToString();
					line.SetData(lineData);
					lineObj.transform.SetParent(scoresContainer.transform);
					lineObj.transform.localScale = Vector3.one;
					lineObj.transform.localPosition = Vector3.zero;
					// The offset is negative because lines stack downward from the container's
					// top.
					line.rectTransform.anchoredPosition = new Vector2(0f, -lineLocalPosition );
				}
			}
		}
	}
}
