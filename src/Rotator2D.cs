/*
 * Lets the user spin this object around its z axis by dragging. A press over its own 2D collider
 * records the offset between the pointer's angle and the current rotation. Each held frame then
 * sets the rotation to the pointer's angle less that offset, and release raises the static
 * OnRotatorComplete.
 */
using UnityEngine;
using UnityEngine.Events;

public class Rotator2D : MonoBehaviour {
	public delegate void OnRotatorCompleteAction();
	public static event OnRotatorCompleteAction OnRotatorComplete;


	public Camera targetCamera;
	

	float baseAngle;
	float startTouchAngle;
	bool isRotating;
	
	Vector3 screenPosition;
	Vector3 eulerAngles;

	Collider2D thisCollider;
	
	void Awake(){
		thisCollider = GetComponent<Collider2D>();
	}
	
	void Start () {
		
	}
	
	void Update () {
		
		if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0)){
			updateScreenPosition();
			
			if(isRotating){
				if(Input.GetMouseButton(0)){
					float touchAngle = getMouseAngle();
					// Keeps the grab offset: with z at 30 and a press at 90 degrees, baseAngle is
					// 60, so dragging to 120 degrees sets z to 60.
					rotationAngle = touchAngle - baseAngle;
				}else if(Input.GetMouseButtonUp(0)){
					isRotating = false;
					if(OnRotatorComplete != null){
						OnRotatorComplete.Invoke();
					}
				}
			}else{
				if(Input.GetMouseButtonDown(0)){
					Ray ray = targetCamera.ScreenPointToRay(Input.mousePosition);
					if(Physics2D.GetRayIntersection(ray, Mathf.Infinity).collider == thisCollider){
						// Cached so the setter writes only z and keeps x and y from the moment of
						// the press.
						eulerAngles = transform.localEulerAngles;
						startTouchAngle = getMouseAngle();
						baseAngle = startTouchAngle - eulerAngles.z;
						isRotating = true;
					}
				}
			}
			
		}
		
	}
	
	
	public float rotationAngle{
		get{
			return transform.localEulerAngles.z;
		}
		set{
			eulerAngles.z = value;
			transform.localEulerAngles = eulerAngles;
		}
	}
	
	private void updateScreenPosition(){
		screenPosition = targetCamera.WorldToScreenPoint(transform.position);
	}
	
	/// <summary>
	/// Pointer angle around the object's screen position in degrees, shifted from Atan2's -180..180
	/// range into 0..360.
	/// </summary>
	private float getMouseAngle(){
		Vector3 mouseDiff = Input.mousePosition - screenPosition;
		float touchAngle = Mathf.Atan2(mouseDiff.y, mouseDiff.x) * Mathf.Rad2Deg;  
		if(touchAngle < 0){
			touchAngle += 360;
		}
		return touchAngle;
	}
}
