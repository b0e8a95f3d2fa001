/*
 * Turns a press on a WeatherItem into a drag: a pressed item's type is remembered, and a
 * WeatherItemDraggable is spawned once the held pointer enters the viewport area. When the drag is
 * released, the picker plays a placement sound, logs an analytics event and, if the pointer is
 * over the target image, shows that weather there. It then destroys the dragged copy. Horizontal
 * scrolling is turned off from the spawn until the release, so dragging does not scroll the strip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Analytics;

namespace PRIVIVEX.SimTool.CalendarTool.Day
{
	public class WeatherPicker : MonoBehaviour{
		[Serializable]
		public class WeatherImage{
			public WeatherType weatherType;
			public Sprite sprite;
		}

		public CalendarTool calendarTool;
		public Transform container;
		public Camera UICam;
		public WeatherItemDraggable prefab;
		public Image targetImage;	
		public GameObject targetImageText;
		public RectTransform viewportRect;
		public ScrollRect scrollRect;
		public WeatherImage[] weatherImageList;

		private Dictionary<WeatherType, Sprite> weatherImages;
		private RectTransform targetArea;
		private WeatherType currentWeatherType;
		private Vector3 currentDragOffset;

		/// <summary>
		/// When two entries share a weatherType, the later one wins. Every type that can be dragged
		/// must be listed, because the dictionary indexer throws for a missing key.
		/// </summary>
		private void Awake(){
			targetArea = targetImage.GetComponent<RectTransform>();	
			weatherImages = new Dictionary<WeatherType, Sprite>();
			foreach(WeatherImage weatherImage in weatherImageList){
				weatherImages[weatherImage.weatherType] = weatherImage.sprite;
			}
		}

		/// <summary>
		/// The events are static, so subscribing here and unsubscribing in OnDisable keeps a
		/// disabled picker from reacting.
		/// </summary>
		private void OnEnable(){
			WeatherItem.OnMoveStarted += WeatherItem_OnMoveStarted;
			WeatherItemDraggable.OnMoveComplete += WeatherItemDraggable_OnMoveComplete;
		}
		private void OnDisable(){
			WeatherItem.OnMoveStarted -= WeatherItem_OnMoveStarted;
			WeatherItemDraggable.OnMoveComplete -= WeatherItemDraggable_OnMoveComplete;
		}
		private void WeatherItem_OnMoveStarted(WeatherType weatherType, Vector3 startDragOffset){
			currentWeatherType = weatherType;
			currentDragOffset = startDragOffset;
		}

		/// <summary>
		/// Releasing the button cancels a pending press that never reached the viewport.
		/// </summary>
		void Update () {
			if(Input.GetMouseButtonUp(0)){
				currentWeatherType = WeatherType.NONE;
			}
			else if(Input.GetMouseButton(0)){
				if(currentWeatherType != WeatherType.NONE){
					Vector2 localPoint;
					RectTransformUtility.ScreenPointToLocalPointInRectangle(viewportRect, Input.mousePosition, UICam, out localPoint);
					// The local point is measured from the viewport's pivot, and the item spawns
					// only when the pointer is above that pivot and horizontally between it and
					// the right edge. Clearing the type afterwards means one press spawns at most
					// one copy.
					if(localPoint.y > 0){
						if(localPoint.x > 0){
							if(localPoint.x < viewportRect.rect.xMax){
								StartItem(currentWeatherType, currentDragOffset);	
								currentWeatherType = WeatherType.NONE;
							}
						}
					}
				}
			}
		}

		private void StartItem(WeatherType weatherType, Vector3 startDragOffset){
			var newItem = Instantiate(prefab);
			newItem.transform.SetParent(container);
			newItem.transform.localScale = Vector3.one;
			newItem.beginDrag(startDragOffset, weatherType, UICam, weatherImages[weatherType]);
			scrollRect.enabled = false;
		}
		/// <summary>
		/// The analytics event and sound fire on every release, even outside the target. Only a
		/// release over the target image changes the shown weather and hides its prompt text.
		/// </summary>
		private void WeatherItemDraggable_OnMoveComplete(WeatherItemDraggable item){
			//Analytics Event
			string eventString = "CALENDAR_TOOL_WEATHER_SELECTED";
			var dict = new Dictionary<string, object>();
			dict.Add ("weather", item.weatherType.ToString());
			Analytics.CustomEvent(eventString, dict);

			switch(item.weatherType){
				case WeatherType.SUN: 
					calendarTool.soundController.Play(SoundController.FX.DAY_WEATHER_PLACE_SUN);
					break;
				case WeatherType.LIGHTENING:
					calendarTool.soundController.Play(SoundController.FX.DAY_WEATHER_PLACE_LIGHTENING);
					break;
				case WeatherType.RAINY:
					calendarTool.soundController.Play(SoundController.FX.DAY_WEATHER_PLACE_RAINY);
					break;
				case WeatherType.SNOWY:
					calendarTool.soundController.Play(SoundController.FX.DAY_WEATHER_PLACE_SNOWY);
					break;
				case WeatherType.THUNDER:
					calendarTool.soundController.Play(SoundController.FX.DAY_WEATHER_PLACE_THUNDER);
					break;						
				case WeatherType.TORNADO:
					calendarTool.soundController.Play(SoundController.FX.DAY_WEATHER_PLACE_TORNADO);
					break;
				default:
					calendarTool.soundController.Play(SoundController.FX.DAY_WEATHER_PLACE_GENERIC);
					break;
			}
			scrollRect.enabled = true;
			bool mouseInArea = RectTransformUtility.RectangleContainsScreenPoint(targetArea, Input.mousePosition, UICam);
			if(mouseInArea){
				targetImage.sprite = weatherImages[item.weatherType];
				targetImageText.SetActive(false);
			}
			Destroy(item.gameObject);
		}
	}
}
