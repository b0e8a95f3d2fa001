using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using Zmanim.JewishCalendar;
using Zmanim.Utilities;

namespace PRIVIVEX.SimTool.CalendarTool.Year
{
	public class MonthWheel : YearWheel
	{
		/// <summary>
		/// -1 is not a real month; the getter returns it when the pointer is over no slice.
		/// </summary>
		public const JewishCalendar.JewishMonth NO_MONTH = (JewishCalendar.JewishMonth)(-1);

		#region Public  Methods
		public JewishCalendar.JewishMonth selectedMonth
		{
			get
			{
				// The first hovered slice in child order wins if two slices overlap.
				foreach( MonthSlice monthSlice in monthSlices )
				{
					if ( monthSlice.isHovered( targetCamera ) ) 
					{
						return monthSlice.month;
					}
				}
				return NO_MONTH;
			}
			set
			{
				// Shows only the slice matching the value; NO_MONTH hides all slices.
				foreach( MonthSlice monthSlice in monthSlices )
				{
					if ( monthSlice.month == value ) 
					{
						monthSlice.image.enabled = true;
					}
					else
					{
						monthSlice.image.enabled = false;
					}
				}
			}
		}
		#endregion

		#region Helpers
		private MonthSlice[] _monthSlices;
		private MonthSlice[] monthSlices
		{
			get
			{
				if (_monthSlices == null)
				{
					// Cached on first use, so slices added later are never picked up; inactive ones
					// count, as the hidden wheel is set first.
					_monthSlices = GetComponentsInChildren<MonthSlice>(true);
				}
				return _monthSlices;
			}
		}
		#endregion
	}
}
