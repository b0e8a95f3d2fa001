/*
 * One row of the day view: holds the icon, time and label widgets that DayView fills in, plus the
 * row's info, start time and duration. SetGradient gives the background panel its own three-colour
 * vertical gradient.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace PRIVIVEX.SimTool.CalendarTool.Day
{
	public class ZmanSlice : MonoBehaviour
	{
		public Shader gradientShader;
		public Image icon;
		public GameObject panel;
		public Text timeText;
		public Image hebrewImage;
		public Text englishText;
        [Tooltip("Minimum allowable height. Set to 0 (or below) to ignore")]
		[HideInInspector] public DayView.ZmanSliceInfo info;
		/// <summary>
		/// Seconds until the next row begins, assigned by DayView when the following row is added.
		/// </summary>
		[HideInInspector] public long timeLength;
		[HideInInspector] public DateTime dt;
		[HideInInspector] public RectTransform rectTransform;
		[HideInInspector] public RectTransform hebrewImageRectTransform;
		private Image bgImage;

		private void Awake() {
			rectTransform = GetComponent<RectTransform>();
			bgImage = panel.GetComponent<Image>();
			hebrewImageRectTransform = hebrewImage.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Each call creates a new Material from gradientShader, so rows never share colours. The
		/// top and bottom colours blend into the middle colour, which is placed at half height.
		/// </summary>
		public void SetGradient(Color startColor, Color middleColor, Color endColor) {
			var mat = new Material(gradientShader);
			mat.SetColor("_ColorTop", startColor);
			mat.SetColor("_ColorMid", middleColor);
			mat.SetColor("_ColorBot", endColor);
			mat.SetFloat("_Middle", 0.5f);
			bgImage.material = mat;
		}
	}
}
