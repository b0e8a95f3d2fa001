/*
 * A spawned copy of a weather icon that follows the pointer while the left button is held and
 * raises a static OnMoveComplete on release. beginDrag must be called before its first Update,
 * because movement depends on targetCamera and the stored offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.SimTool.CalendarTool.Day
{
	public class WeatherItemDraggable : MonoBehaviour{
		public Camera targetCamera;
		public WeatherType weatherType;
		public Image img;
		[HideInInspector]
		public RectTransform rectTransform;
		private Vector3 startDragOffset;

		public delegate void OnMoveCompleteAction(WeatherItemDraggable item);
		public static event OnMoveCompleteAction OnMoveComplete;

		private void Awake(){
			rectTransform = GetComponent<RectTransform>();
		}
		public void beginDrag(Vector3 _startDragOffset, WeatherType _weatherType, Camera _targetCam, Sprite sprite){
			startDragOffset = _startDragOffset;
			weatherType = _weatherType;
			targetCamera = _targetCam;
			img.sprite = sprite;
		}
		void Update () {
			if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0)){
				if(Input.GetMouseButton(0)){
					// Adding the stored offset keeps the grab point under the pointer, and its z
					// keeps the item at its original camera depth.
					var newPos = new Vector3(Input.mousePosition.x+startDragOffset.x, Input.mousePosition.y+startDragOffset.y, startDragOffset.z);
					transform.position = targetCamera.ScreenToWorldPoint(newPos);
				}
				else if (Input.GetMouseButtonUp(0)){
					if(OnMoveComplete != null){
						OnMoveComplete(this);
					}
				}
			}
		}
	}
}
