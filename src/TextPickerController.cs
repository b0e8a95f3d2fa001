/*
 * Vertical text picker over a ScrollRect whose rows come from an object pool and are rebuilt for
 * the visible range on each colour update. SetData must run first: it lays out row offsets, pads
 * the content so the first and last rows can reach the view's middle, and resets the selection. A
 * scroll with the button held arms a drag state. After release, Update snaps through JumpToIndex
 * once vertical speed drops below velocityThreshhold, firing onSnappedEvent with pickerId, index
 * and label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PRIVIVEX.Utils;

namespace PRIVIVEX
{
	namespace Interactions
	{
		namespace TextPicker
		{
			public class TextPickerController : MonoBehaviour {
				public string pickerId;
				public Color selectedColor;
				public Color deselectedColor;

				public RectTransform contentRect;
				public RectTransform labelsContainer;
				public float velocityThreshhold;
				public float contentXOffset;
				public Vector2 cellSize;
				public TextAnchor textAlignment;

				public UnitySnapEvent onSnappedEvent;
				

				[HideInInspector]
				public RectTransform rectTransform;

				private ScrollRect scrollRect;
				private bool WaitingForRelease;
				private float viewMidWorldY;
				private float viewBottomWorldY;
				private float viewTopWorldY;
				private float averageCellHeight;
				private string[] labels;
				private float minPointForCellHilight;
				private float maxPointForCellHilight;

				private float[] cellPositions;

				[HideInInspector]
				private int _selectedIndex;

				[HideInInspector]
				public ObjectPool objectPool;

				void Awake() {
					scrollRect = GetComponent<ScrollRect>();
					rectTransform = GetComponent<RectTransform>();
					objectPool = GetComponent<ObjectPool>();
				}

				public void SetData(string[] _labels){
					labels = _labels;

					objectPool.ReturnAll();

					rectTransform.sizeDelta = new Vector2(cellSize.x, rectTransform.sizeDelta.y);


					viewMidWorldY = rectTransform.TransformPoint(rectTransform.rect.center).y;
					// The min corner goes to viewTopWorldY and the max corner to viewBottomWorldY;
					// Mathf.Min below picks the lower world y either way.
					viewTopWorldY = rectTransform.TransformPoint(rectTransform.rect.min).y;
					viewBottomWorldY = rectTransform.TransformPoint(rectTransform.rect.max).y;
					minPointForCellHilight = Mathf.Min(viewBottomWorldY, viewTopWorldY);
					maxPointForCellHilight = viewMidWorldY;
					

					cellPositions = new float[labels.Length];
					// With a cell height of 40, three labels sit at 0, -40 and -80 below the
					// container top.
					float lastY = 0;
					for(int i = 0; i < labels.Length; i++){
						cellPositions[i] = lastY;
						lastY -= cellSize.y;
					}

					// Padding above and below the rows: a 200-high view with 40-high cells gives
					// 80, so three rows make the content 40 × 3 + 160 = 280 high and the container
					// starts 80 down.
					float halfCellHeight = rectTransform.sizeDelta.y / 2f - cellSize.y / 2f;
					contentRect.sizeDelta = new Vector2(cellSize.x, cellSize.y * labels.Length + halfCellHeight * 2);
					labelsContainer.anchoredPosition = new Vector2(0, -halfCellHeight);

					updateCellColors();
					// Resets to 0 without scrolling or firing onSnappedEvent.
					_selectedIndex = 0;
				}

				void Update() {
					if(WaitingForRelease){
						if(Input.GetMouseButton(0) == false){
							CellView snapCellView = updateCellColors();
							if(snapCellView != null){
								
								float velocity = Mathf.Abs(scrollRect.velocity.y);
								if(velocity < velocityThreshhold){
									JumpToIndex(snapCellView.index);
								}
								
							}
						}
					}
				}


				/// <summary>
				/// Returns every pooled row and lays out only the rows near the view. Each row
				/// fades by its distance from the view's middle. The nearest row is drawn in
				/// selectedColor and returned, or null when no row is drawn.
				/// </summary>
				private CellView updateCellColors(){
					CellView closestCell = null;
					float minDist = 0;
					
					
					objectPool.ReturnAll();
					for(int i = 0; i < labels.Length; i++){
						float cellUiPos = cellPositions[i] * -1f;

						float scrollContentUi = contentRect.anchoredPosition.y;

						// With 40-high cells and a scroll offset of 200, the row at 80 is skipped
						// (80 + 80 < 200) and the row at 120 is drawn.
						if(cellUiPos + cellSize.y * 2f < scrollContentUi){
							continue;
						}else if(cellUiPos - cellSize.y > scrollContentUi + rectTransform.sizeDelta.y){
							break;
						}

						GameObject newObject = objectPool.GetObject(false);
						CellView cell = newObject.GetComponent<CellView>();
						cell.index = i;
						cell.textField.text = labels[i];
						cell.textField.alignment = textAlignment;
						// SetParent keeps the world position by default, so scale and local
						// position are reset before the anchored position places the row.
						cell.transform.SetParent(labelsContainer.transform);
						cell.transform.localScale = Vector3.one;
						cell.transform.localPosition = Vector3.zero;


						cell.rectTransform.anchoredPosition = new Vector2(contentXOffset, cellPositions[i]); 
						cell.rectTransform.sizeDelta = cellSize;
						cell.minPointForCellHilight = minPointForCellHilight;
						cell.maxPointForCellHilight = maxPointForCellHilight;

						
						
						Vector3 cellWorldpos = cell.rectTransform.TransformPoint(cell.rectTransform.rect.center);
						float cellDist = Mathf.Abs(viewMidWorldY - cellWorldpos.y);
						
						
						if(closestCell == null || cellDist < minDist){
							closestCell = cell;
							minDist = cellDist;
						}
						
						// Alpha falls from 1 at the middle to 0 at the mid-to-bottom distance:
						// with that distance at 100, a row 50 away gets 0.5.
						float cellDistToBottom = cellDist / Mathf.Abs(viewMidWorldY - viewBottomWorldY);
						Color newColor = deselectedColor;
						newColor.a = (1f - cellDistToBottom);

						cell.textField.color = newColor;
					}

					if(closestCell != null){
						closestCell.textField.color = selectedColor;
					}

					return closestCell;
				}
				
				public void JumpToIndex(int index){
					JumpToIndex(index, true);
				}
				public void JumpToIndex(int index, bool dispatchAfter){
					if(index == -1){ return; }

					_selectedIndex = index;

					// The row offset becomes a 0..1 share of the last offset, flipped because 1 is
					// the top: with five rows of 40, index 1 gives 40 / 160 = 0.25 and a position
					// of 0.75.
					float cellUiLength = Mathf.Abs(cellPositions[index]);
					float contentUiLength = Mathf.Abs(cellPositions[cellPositions.Length - 1]);
					// A single row (a last row at 0) stays at the top.
					float ratioAlong = contentUiLength == 0 ? 0 : cellUiLength / contentUiLength;
					

					scrollRect.StopMovement();
					scrollRect.normalizedPosition = new Vector2(0, 1f - ratioAlong);
					updateCellColors();

					WaitingForRelease = false;
					
					if(dispatchAfter){
						if(onSnappedEvent != null){
							
							onSnappedEvent.Invoke(pickerId, index, labels[index]);
						}
					}
				}

				public int selectedIndex{
					get{ return _selectedIndex; }
					// Setting the index scrolls there and fires onSnappedEvent.
					set{ JumpToIndex(value); }
				}
				public void OnScrollChanged(Vector2 newPos){
					if(WaitingForRelease == false){
						if(Input.GetMouseButton(0)){
							WaitingForRelease = true;
						}
					}
					if(WaitingForRelease == true){
						updateCellColors();
					}
				}




				public int Length{
					get{
						if(labels == null){ return -1; }

						return labels.Length;
					}
				}






				[System.Serializable]
				public class UnitySnapEvent : UnityEvent<string, int, string> {}
			}
		}
	}
}
