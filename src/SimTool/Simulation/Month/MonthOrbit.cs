/*
 * Keeps an object on a circle of radius orbitDistance around orbitCollider and converts between
 * its position and an angle. While allowTouch is set, holding the mouse over the collider casts a
 * ray and snaps the object to the point on the circle in the direction of the hit. Each such move
 * fires onMonthMove, which the month phases subscribe to. The moon camera is pointed at the object
 * every frame. The month phases drive the object through RotateToAngle and read it back through
 * GetCurrentAngle.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    public class MonthOrbit : MonoBehaviour
    {
        public Collider orbitCollider;
        public float scrollSpeed;
        public Camera touchCamera;
        public float orbitDistance;
        public bool allowTouch;
        public Transform moonCamera;

        public UniverseSoundController soundController;
        [HideInInspector]
        public UnityEvent onMonthMove;
        private void Start()
        {
        }

        public void RotateToAngle(float angle)
        {
            // Rotates the collider's up vector about its forward axis, so angle 0 sits at up times
            // orbitDistance. Any float works, so 450 and 90 give the same point.
            transform.position = orbitCollider.transform.position + Quaternion.AngleAxis(angle, orbitCollider.transform.forward) * (orbitCollider.transform.up * orbitDistance);
        }

        public float GetCurrentAngle()
        {
            var targetDelta = transform.position - orbitCollider.transform.position;
            // Vector3.Angle returns only 0 to 180 degrees; the local x sign picks the side,
            // mapping a point at 90 on that side to 270.
            float angle = Vector3.Angle(targetDelta, orbitCollider.transform.up);
            if (orbitCollider.transform.InverseTransformPoint(transform.position).x > 0)
            {
                // The % 360 keeps the result below 360.
                angle = (360 - angle) % 360;
            }
            return angle;

        }

        private RaycastHit hitInfo;

        private void Update()
        {
            if (allowTouch)
            {
                // Releasing the button stops sounds even when the press was not over the orbit.
                if (Input.GetMouseButtonUp(0))
                {
                    soundController.StopAll();
                }
                if (Input.GetMouseButton(0))
                {
                    Ray ray = touchCamera.ScreenPointToRay(Input.mousePosition);
                    if (orbitCollider.Raycast(ray, out hitInfo, Mathf.Infinity))
                    {
                        // The orbit sound starts only when the press begins over the collider in
                        // that same frame.
                        if (Input.GetMouseButtonDown(0))
                        {
                            soundController.PlayMoonOrbit();
                        }
                        Vector3 delta = hitInfo.point - orbitCollider.transform.position;
                        Ray projectedRay = new Ray(orbitCollider.transform.position, delta);
                        // The Ray constructor normalizes its direction, so the point lands exactly
                        // orbitDistance from the center whatever the hit depth.
                        transform.position = (projectedRay.GetPoint(orbitDistance));
                        if (onMonthMove != null)
                            onMonthMove.Invoke();
                    }
                }
            }

            // Runs even when touch is off, so tweens that move the object also keep the camera
            // aimed.
            moonCamera.LookAt(transform);
        }
    }
}
