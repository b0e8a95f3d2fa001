/*
 * Maps named sound events to audio clips set in the inspector and hands them to one of two
 * AudioSequencer instances: fx for effects and loop for looping sounds. A caller passes an FX or
 * LOOP value to a Play overload. The matching private GetClip switch turns that value into the
 * clip field of the same meaning. That clip, alone or followed by an extra clip, goes to
 * PlaySequence.
 */
using UnityEngine;

using PRIVIVEX.Utils;
using PRIVIVEX.SimTool.CalendarTool.Month;

namespace PRIVIVEX.SimTool.CalendarTool
{  
    public class SoundController : MonoBehaviour
	{
		/// <summary>
		/// FX values with no case in GetClip, namely LEFTMENU_BUTTON and CALENDAR_TOOL_OPEN,
		/// resolve to null.
		/// </summary>
		[System.Serializable]
        public enum FX
        {
		    TOP_BUTTON_TOGGLE,
            LEFTMENU_BUTTON,

            CALENDAR_TOOL_OPEN,

            DAY_WEATHER_PLACE_GENERIC,
            DAY_WEATHER_PLACE_SUN,
            DAY_WEATHER_PLACE_LIGHTENING,
            DAY_WEATHER_PLACE_RAINY,
            DAY_WEATHER_PLACE_SNOWY,
            DAY_WEATHER_PLACE_THUNDER,
            DAY_WEATHER_PLACE_TORNADO,
            
            YEAR_TOGGLE,
            YEAR_MONTH_SELECT,

            MONTH_DAY_SELECT,
            MONTH_OVERLAY,
            MONTH_SWIPE,

			DAY_SWIPE
        }
		public enum LOOP
        {
            YEAR_WHEEL_ROTATE,
            YEAR_WHEEL_INNER_ROTATE,
			DAY_WEATHER_SCROLL
        }



		/// <summary>
		/// Receives every FX request, while loop receives every LOOP request.
		/// </summary>
		public AudioSequencer fx;
		public AudioSequencer loop;
		public AudioClip FX_TOP_BUTTON_TOGGLE;
		public AudioClip FX_DAY_WEATHER_PLACE_GENERIC;
		public AudioClip FX_DAY_WEATHER_PLACE_SUN;
		public AudioClip FX_DAY_WEATHER_PLACE_LIGHTENING;
		public AudioClip FX_DAY_WEATHER_PLACE_RAINY;
		public AudioClip FX_DAY_WEATHER_PLACE_SNOWY;
		public AudioClip FX_DAY_WEATHER_PLACE_THUNDER;
		public AudioClip FX_DAY_WEATHER_PLACE_TORNADO;
		/// <summary>
		/// Played for FX.DAY_SWIPE; the field name differs from the enum value.
		/// </summary>
		public AudioClip FX_DAY_CHANGE_SWIPE;
		public AudioClip FX_MONTH_DAY_SELECT;
		public AudioClip FX_MONTH_OVERLAY;
		public AudioClip FX_MONTH_SWIPE;
		public AudioClip FX_YEAR_TOGGLE;
		public AudioClip FX_YEAR_MONTH_SELECT;
		public AudioClip LOOP_YEAR_WHEEL_ROTATE;
		public AudioClip LOOP_YEAR_WHEEL_INNER_ROTATE;
		public AudioClip LOOP_DAY_WEATHER_SCROLL;



		public void Play ( FX item )
		{
			fx.PlaySequence( GetClip( item ) );
		}


		/// <summary>
		/// Builds a two-element array with the mapped effect first and the given clip second, and
		/// sends both to the effects sequencer as one sequence.
		/// </summary>
		public void Play ( FX item, AudioClip clip )
		{
			fx.PlaySequence( new AudioClip[] { GetClip( item ), clip } );
		}


		public void Play ( LOOP item )
		{
			loop.PlaySequence( GetClip( item ) );
		}


		/// <summary>
		/// Returns the inspector clip for item. An unassigned field also yields null, so a null
		/// result can come from either an unmapped value or an empty slot.
		/// </summary>
		AudioClip GetClip ( FX item )
		{
			Debug.Log( item );
			switch (item)
			{
                case FX.TOP_BUTTON_TOGGLE:
                    return FX_TOP_BUTTON_TOGGLE;
                case FX.DAY_WEATHER_PLACE_GENERIC:
                    return FX_DAY_WEATHER_PLACE_GENERIC;
                case FX.DAY_WEATHER_PLACE_SUN:
                    return FX_DAY_WEATHER_PLACE_SUN;
                case FX.DAY_WEATHER_PLACE_LIGHTENING:
                    return FX_DAY_WEATHER_PLACE_LIGHTENING;
                case FX.DAY_WEATHER_PLACE_RAINY:
                    return FX_DAY_WEATHER_PLACE_RAINY;
                case FX.DAY_WEATHER_PLACE_SNOWY:
                    return FX_DAY_WEATHER_PLACE_SNOWY;
                case FX.DAY_WEATHER_PLACE_THUNDER:
                    return FX_DAY_WEATHER_PLACE_THUNDER;
                case FX.DAY_WEATHER_PLACE_TORNADO:
                    return FX_DAY_WEATHER_PLACE_TORNADO;
                case FX.YEAR_TOGGLE:
                    return FX_YEAR_TOGGLE;
                case FX.YEAR_MONTH_SELECT:
                    return FX_YEAR_MONTH_SELECT;
                case FX.MONTH_DAY_SELECT:
                    return FX_MONTH_DAY_SELECT;
				case FX.MONTH_OVERLAY:
                    return FX_MONTH_OVERLAY;
                case FX.MONTH_SWIPE:
                    return FX_MONTH_SWIPE;
				case FX.DAY_SWIPE:
					return FX_DAY_CHANGE_SWIPE;
				default:
					return null;
			}
		}


		/// <summary>
		/// The same lookup for loops. Every LOOP value has a case, so the trailing null is reached
		/// only for values outside the enum, such as a cast integer.
		/// </summary>
		AudioClip GetClip(LOOP item)
        {
			Debug.Log( item );
			switch (item)
			{
				case LOOP.YEAR_WHEEL_ROTATE:
					return LOOP_YEAR_WHEEL_ROTATE;
				case LOOP.YEAR_WHEEL_INNER_ROTATE:
					return LOOP_YEAR_WHEEL_INNER_ROTATE;
				case LOOP.DAY_WEATHER_SCROLL:
					return LOOP_DAY_WEATHER_SCROLL;
			}
            return null;
        }


		/// <summary>
		/// Only the effects sequencer receives the cleanup call.
		/// </summary>
		public void Cleanup()
		{
			fx.Cleanup();
		}
	}
}
