/*
 * A clickable wedge tied to one Hebrew month, hit-tested against the mouse pointer with its 2D
 * polygon collider.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using Zmanim.JewishCalendar;
using Zmanim.Utilities;

namespace PRIVIVEX.SimTool.CalendarTool.Year
{
	public class MonthSlice : MonoBehaviour
	{
		//	PUBLIC
		public JewishCalendar.JewishMonth month;
		[HideInInspector] public PolygonCollider2D	polyCollider;

		/// <summary>
		/// Fetched with GetComponent on first access and then cached.
		/// </summary>
		private Image _image;
		public Image image {
			get {
				if (_image == null)
				{
					_image = GetComponent<Image>();
				}
				return _image;
			}
		}


		#region Base Overrides

		void Awake ()
		{
			polyCollider = GetComponent<PolygonCollider2D>();
		}

		#endregion
		
		#region Public  Methods

		/// <summary>
		/// Converts the mouse position to world space with the given camera. OverlapPoint takes a
		/// 2D point, so the z of the result is ignored.
		/// </summary>
		public bool isHovered (Camera targetCamera)
		{
			Vector3 worldPos = targetCamera.ScreenToWorldPoint(Input.mousePosition);
			Debug.LogFormat( "World Point: {0}", worldPos );
			return polyCollider.OverlapPoint(worldPos);
		}
		#endregion
	}
}
