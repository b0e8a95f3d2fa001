/*
 * A weather icon in the picker strip that reports a mouse press inside its own rectangle through a
 * static event. It sends the gap between its screen position and the pointer, so the dragged copy
 * can keep the same grab point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.SimTool.CalendarTool.Day
{
	public class WeatherItem : MonoBehaviour{
		public WeatherType weatherType;
		public Camera UICam;

		public delegate void OnMoveStartedAction(WeatherType weatherType, Vector3 startDragOffset);
		public static event OnMoveStartedAction OnMoveStarted;
		private RectTransform rectTransform;

		private void Awake(){
			rectTransform = GetComponent<RectTransform>();		
		}
		private void Start(){

		}

		void Update () {
			if(Input.GetMouseButtonDown(0)){
				bool mouseIsInArea = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, UICam);
				if(mouseIsInArea){
					if(OnMoveStarted != null){
						// The z of the world-to-screen result is the camera depth, and
						// WeatherItemDraggable later uses it for ScreenToWorldPoint.
						var startDragOffset = UICam.WorldToScreenPoint(transform.position)-Input.mousePosition;
						OnMoveStarted(weatherType, startDragOffset);
					}
				}
			}
		}
	}
}
