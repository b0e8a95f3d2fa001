/*
 * Month header image placed beside the rows. The picker compares its world-space centre with the
 * centre of the view to find the nearest month.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker {
    public class MonthLabel : MonoBehaviour {

        [HideInInspector]
        public RectTransform rectTransform;

        public Image img;

        Vector2 pos;

        /// <summary>
        /// Write-only; assigns the sprite of the image.
        /// </summary>
        public Sprite sprite {
            set {
                img.sprite = value;
            }
        }

        void Awake() {
            rectTransform = GetComponent<RectTransform>();
        }

        public Vector3 worldPoint {
            get {
                return rectTransform.TransformPoint(rectTransform.rect.center);
            }
        }
    }
}
