/*
 * Snaps a horizontal ScrollRect to the cell nearest the view's centre. Start collects the
 * container's direct children as cells. OnScrollChanged arms a drag state when the left button is
 * held. While that state is armed, Update reports the nearest cell each frame. Once the button is
 * up and horizontal speed falls below velocityThreshhold, Update calls JumpToIndex, which scrolls
 * exactly to that cell, clears the drag state and fires onSnappedEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

namespace PRIVIVEX
{
	namespace Interactions
	{
		namespace HorizontalPicker
		{
			public class HorizontalPickerController : MonoBehaviour {
				public float velocityThreshhold;
				public Transform cellsContainer;
				
				public IndexEvent onUpdateEvent;
				public IndexEvent onSnappedEvent;
				

				private RectTransform rectTransform;
				private ScrollRect scrollRect;
				/// <summary>
				/// World x of the view's centre, computed once in Start and reused by every
				/// updateView distance test.
				/// </summary>
				private float viewMidWorldX;
				private bool WaitingForRelease;
				private List<CellInfo> cells;

				/// <summary>
				/// Stays -1 until the first JumpToIndex.
				/// </summary>
				private int _selectedIndex = -1;


				void Awake() {
					scrollRect = GetComponent<ScrollRect>();
					rectTransform = GetComponent<RectTransform>();
				}
				void Start() {
					cells = new List<CellInfo>();
					foreach(Transform cell in cellsContainer){
						CellInfo cellInfo = new CellInfo();
						cellInfo.obj = cell.gameObject;
						cellInfo.rectTransform = cell.GetComponent<RectTransform>();
						cells.Add(cellInfo);
					}

					viewMidWorldX = rectTransform.TransformPoint(rectTransform.rect.center).x;

					updateView();
				}
				void Update() {
					int snapIndex = -1;
					if(WaitingForRelease){
						snapIndex = updateView();
						if(snapIndex != -1){
							// Fires every frame while dragging or coasting, not only when the
							// nearest cell changes.
							onUpdateEvent.Invoke(snapIndex, cells[snapIndex].obj);

							if(Input.GetMouseButton(0) == false){
								float velocity = Mathf.Abs(scrollRect.velocity.x);
								if(velocity < velocityThreshhold){
									JumpToIndex(snapIndex);
								}
							}
						}
					}
				}

				/// <summary>
				/// Returns the index of the cell whose centre is nearest viewMidWorldX in world x,
				/// or -1 when there are no cells; on equal distance the earlier index wins.
				/// </summary>
				private int updateView(){
					int closestIndex = -1;
					float minDist = 0;
					for(int i = 0; i < cells.Count; i++){
						CellInfo cell = cells[i];
						Vector3 cellWorldpos = cell.rectTransform.TransformPoint(cell.rectTransform.rect.center);
						float cellDist = Mathf.Abs(viewMidWorldX - cellWorldpos.x);
						if(closestIndex == -1 || cellDist < minDist){
							closestIndex = i;
							minDist = cellDist;
						}
					}


					return closestIndex;
				}

				public int selectedIndex{
					get{ return _selectedIndex; }
				}
				public void OnScrollChanged(Vector2 newPos){
					if(WaitingForRelease == false){
						if(Input.GetMouseButton(0)){
							WaitingForRelease = true;
						}
					}
					if(WaitingForRelease == true){
						updateView();
					}
				}
				public void JumpToIndex(int index){
					JumpToIndex(index, true);
				}
				public void JumpToIndex(int index, bool dispatchAfter){
					// A -1 index, as updateView gives for an empty list, is ignored.
					if(index == -1){ return; }

					_selectedIndex = index;

					// Maps the cell's anchored x onto the 0..1 scroll range as its share of the
					// last cell's x: with cells at 0, 100, 200 and 300, index 2 gives 200 / 300 ≈
					// 0.67.
					float cellUiLength = Mathf.Abs(cells[index].UiPosition);
					float contentUiLength = Mathf.Abs(cells[cells.Count - 1].UiPosition);
					// A single cell (a last cell at 0) stays at the start.
					float ratioAlong = contentUiLength == 0 ? 0 : cellUiLength / contentUiLength;
					

					// Stopping inertia first keeps the ScrollRect from drifting away from the
					// position set next.
					scrollRect.StopMovement();
					scrollRect.normalizedPosition = new Vector2(ratioAlong, 0);
					updateView();

					// Clearing the drag state ends the per-frame checks in Update until another
					// held-button scroll arms them again.
					WaitingForRelease = false;

					if(dispatchAfter){
						if(onSnappedEvent != null){
							onSnappedEvent.Invoke(index, cells[index].obj);
						}
					}
				}



				[System.Serializable]
				public class IndexEvent : UnityEvent<int, GameObject> {}

				
				private class CellInfo {
					public GameObject obj;
					public RectTransform rectTransform;

					public float UiPosition{
						get{
							return rectTransform.anchoredPosition.x;
						}
					}
					public float WorldPosition{
						get{
							return rectTransform.TransformPoint(rectTransform.rect.center).x;
						}
					}
				}



			}
		}
	}
}
