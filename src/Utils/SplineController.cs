/*
 * Builds a path of points through Interpolate.NewCatmullRom from the world positions of this
 * object's children, in child order, and answers point count and nearest-point queries against it.
 * CreateSplineData also records each child's Euler angles in rotationPoints. It runs again on
 * every gizmo draw, so the editor view follows moved children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PRIVIVEX.Utils {
public class SplineController : MonoBehaviour {
  [HideInInspector]
	public IEnumerable<Vector3> splinePoints;
	[HideInInspector]
  public Vector3[] positionPoints;
  [HideInInspector]
  public Vector3[] rotationPoints;
  public Color debugColor;
  public bool debugDraw = true;

	void Awake() {
    CreateSplineData();
	}

  public void CreateSplineData() {
    positionPoints = new Vector3[transform.childCount];
    rotationPoints = new Vector3[transform.childCount];
    for (int i = 0; i < positionPoints.Length; i++) {
      var child = transform.GetChild(i);
      positionPoints[i] = child.position;
      rotationPoints[i] = child.eulerAngles;
    }
    splinePoints = Interpolate.NewCatmullRom(positionPoints, 10, false);
  }

  public int GetSplinePointCount() {
    int count = 0;
    // Walks the whole splinePoints sequence on each call.
    foreach (Vector3 point in splinePoints) {
      count++;
    }
    return count;
  }

  public Vector3 GetClosestPoint(Vector3 inPoint) {
    Vector3 closestPoint = Vector3.zero;
    float closestDistance = Mathf.Infinity;
    foreach (Vector3 point in splinePoints) {
      // Squared distance keeps the same ordering as distance without a square root; with no
      // points, Vector3.zero is returned.
      float distanceToPoint = (point - inPoint).sqrMagnitude;
      if(distanceToPoint < closestDistance) {
        closestPoint = point;
        closestDistance = distanceToPoint;
      }
    }
    return closestPoint;
  }

  void OnDrawGizmos() {
    if(debugDraw) {
      CreateSplineData();
      Gizmos.color = debugColor;
      for(int j=0; j<positionPoints.Length; j++) {
        Gizmos.DrawWireSphere(positionPoints[j], 0.3f);
      }
      Vector3 last = Vector3.zero;
      bool first = true;
      // Lines join consecutive spline points; the first point only seeds last.
      foreach(Vector3 point in splinePoints) {
        if(first) {
          first = false;
        } else {
          Gizmos.DrawLine(last, point);
        }
        last = point;
      }
    }
  }
}
}
