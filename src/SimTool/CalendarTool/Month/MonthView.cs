/*
 * Shows the month screen: a header image for the selected Hebrew month, a month picker filled from
 * the top navigation, and a 3D overlay mode. SetDate and OnMonthSquaresChosen read and write the
 * month held by calendarTool.topNav, and Redraw takes its month list and leap-year flag from
 * there. The use3DCanvasCam setter moves the canvas between a flat camera and a 3D camera that
 * tweens for two seconds. While that tween runs, finishedTweeningCamera blocks any new toggle
 * until the tween's delayed callback clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;
using UnityEngine.UI;

using Zmanim.JewishCalendar;
using PRIVIVEX.Utils;


using PRIVIVEX.SimTool;
using PRIVIVEX.SimTool.CalendarTool;
using PRIVIVEX.SimTool.CalendarTool.Month.MonthPicker;

namespace PRIVIVEX.SimTool.CalendarTool.Month
{
	public class MonthView : MonoBehaviour
	{
		public Canvas UICanvas;
		public Camera UICanvasCamera;
		public Camera UICanvas3DCamera;
		public Transform target3DCamTransform;

		public Image monthName;

		public CalendarTool calendarTool;
		public MonthPickerController monthPicker;
		public GameObject overlay;

		private DateTime dt;
		private bool _use3DCanvasCam;
		/// <summary>
		/// Starts true so the first toggle is accepted. It is cleared when a toggle begins and set
		/// again only by the two-second delayed call.
		/// </summary>
		private bool finishedTweeningCamera = true;


		public void SetDate( System.DateTime _dt, MISSION fromPickerType )
		{
			dt = _dt;
			Redraw();
			// An open overlay is closed through the setter, so the cameras, canvas, top nav and
			// menu come back too.
			if ( _use3DCanvasCam )
				use3DCanvasCam = false;
			// If a camera tween is still running, the setter above returns early, but the overlay
			// object and the picker flag are still switched off here.
			overlay.SetActive( false );
			monthPicker.overlay = false;
		}


		public void ToggleOverlay ()
		{
			use3DCanvasCam = !use3DCanvasCam;
		}


		public void Redraw()
		{
			Debug.Log("REDRAWING!!!!");
			List<DateUtils.JewishDateInfo> dateInfos = calendarTool.topNav.GetCurrentMonthsOfYearList();
		    monthPicker.scrollContent.SetData(dateInfos.ToArray(), calendarTool.topNav.inIsraelToggle.selected);
			monthPicker.JumpToMonth( calendarTool.topNav.selectedHebrewMonth );
			monthName.sprite = calendarTool.dateMedia.GetMonthForYear( calendarTool.topNav.selectedHebrewMonth, calendarTool.topNav.isLeapYear() ).header;
		}


		public void OnMonthSquaresChosen (int index, JewishCalendar.JewishMonth targetMonth)
		{
			// This goes through the top nav's setter, which rebuilds its pickers and resyncs both
			// calendars. If the month is not in the nav's list, nothing changes there, but the
			// header below is still looked up for it.
			calendarTool.topNav.selectedHebrewMonth = targetMonth;
			monthName.sprite = calendarTool.dateMedia.GetMonthForYear( calendarTool.topNav.selectedHebrewMonth, calendarTool.topNav.isLeapYear() ).header;
		}



		public bool use3DCanvasCam
		{
			get {
				return _use3DCanvasCam;
			}
			set {
				// Calls made during a running tween are dropped, not queued, so ToggleOverlay can
				// leave the state unchanged.
				if (!finishedTweeningCamera )
				{
					return;
				}
				finishedTweeningCamera = false;

				calendarTool.soundController.Play( SoundController.FX.MONTH_OVERLAY );
				// The menu overlay is hidden on opening and shown on closing right away, before
				// any tween starts.
				calendarTool.menuOverlay.visibility = !value;

				if (value ==  true)
				{
							
					calendarTool.topNav.gameObject.SetActive( false );
					overlay.SetActive( true );
					monthPicker.overlay = true;
					_use3DCanvasCam = value;
					UICanvas.worldCamera = UICanvas3DCamera;
					UICanvas3DCamera.gameObject.SetActive( _use3DCanvasCam );
					UICanvasCamera.gameObject.SetActive( ! _use3DCanvasCam );
					

					// The 3D camera starts each opening from the origin with no rotation, then
					// moves and turns to target3DCamTransform over two seconds.
					UICanvas3DCamera.transform.position = Vector3.zero;
					UICanvas3DCamera.transform.eulerAngles  = Vector3.zero;

					UICanvas.renderMode = RenderMode.WorldSpace;

					UICanvas3DCamera.transform.DOMove(  new Vector3( target3DCamTransform.position.x, target3DCamTransform.position.y, target3DCamTransform.position.z ), 2f );
					UICanvas3DCamera.transform.DORotate( new Vector3( target3DCamTransform.eulerAngles.x, target3DCamTransform.eulerAngles.y, target3DCamTransform.eulerAngles.z), 2f, RotateMode.Fast );
					DOVirtual.DelayedCall( 2f, delegate () { finishedTweeningCamera = true; } );
				}
				else 
				{
					// Closing keeps the 3D view during the tween back to the origin.
					// _use3DCanvasCam stays true until the callback, so the getter reports the
					// overlay open for those two seconds.
					UICanvas3DCamera.transform.DOMove(  Vector3.zero, 2f );
					UICanvas3DCamera.transform.DORotate( Vector3.zero, 2f, RotateMode.Fast );

					DOVirtual.DelayedCall( 2f, delegate () {
						calendarTool.topNav.gameObject.SetActive( true );
						overlay.SetActive( false );
						monthPicker.overlay = false;
						_use3DCanvasCam = value;
						finishedTweeningCamera = true;

						UICanvas.worldCamera = UICanvasCamera;
						UICanvas3DCamera.gameObject.SetActive( _use3DCanvasCam );
						UICanvasCamera.gameObject.SetActive( ! _use3DCanvasCam );

						UICanvas.renderMode = RenderMode.ScreenSpaceCamera;
					} );
				}
			}
		}
	}
}
