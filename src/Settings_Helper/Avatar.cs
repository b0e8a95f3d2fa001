/*
 * Holds the avatar's chosen variant index for each STYLE in a dictionary. The dictionary is
 * created lazily with every style at 0, and DeleteAll brings it back to that state. Styles load
 * from and save to a fixed JSON object with one integer field per style.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PRIVIVEX.Settings_Helper
{
	public class Avatar
	{
		public enum STYLE
		{
			SUIT,
			SKIN,
			PANTS,
			SHOES,
			HELMET,
			HAIR,
			EYES,
			JETPACK
		}

		private Dictionary<STYLE, int> _styles;
		private Dictionary<STYLE, int> styles
		{
			get
			{
				if (_styles == null)
				{
					_styles = new Dictionary<STYLE, int>();
					foreach (STYLE s in (STYLE[])Enum.GetValues(typeof(STYLE)))
					{
						_styles[s] = 0;
					}
				}
				return _styles;
			}
		}

		public Avatar()
		{

		}
		
		public void DeleteAll()
		{
			_styles = null;
		}

		public int GetStyle(STYLE styleId)
		{
			return styles[styleId];
		}

		public int SetStyle(STYLE styleId, int val)
		{
			styles[styleId] = val;
			return val;
		}

		/// <summary>
		/// Overwrites all eight styles, and its key names must match those written by
		/// GetStylesAsJson.
		/// </summary>
		public void SetStylesFromJson(SimpleJSON.JSONClass data)
		{
			SetStyle(STYLE.SUIT, data["suit"].AsInt);
			SetStyle(STYLE.SKIN, data["skin"].AsInt);
			SetStyle(STYLE.PANTS, data["pants"].AsInt);
			SetStyle(STYLE.SHOES, data["shoes"].AsInt);
			SetStyle(STYLE.HELMET, data["helmet"].AsInt);
			SetStyle(STYLE.HAIR, data["hair"].AsInt);
			SetStyle(STYLE.EYES, data["eyes"].AsInt);
			SetStyle(STYLE.JETPACK, data["jetpack"].AsInt);
		}

		/// <summary>
		/// Resets first, so any style missing from inStyles falls back to 0.
		/// </summary>
		public void SetStylesFromStyles(Dictionary<STYLE, int> inStyles)
		{
			DeleteAll();
			foreach(KeyValuePair<STYLE,int> s in inStyles)
			{
				styles[s.Key] = s.Value;
			}
		}

		public string GetStylesAsJson()
		{
			return "{" +
				"\"suit\":" + styles[STYLE.SUIT].ToString() + "," +
				"\"skin\":" + styles[STYLE.SKIN].ToString() + "," +
				"\"pants\":" + styles[STYLE.PANTS].ToString() + "," +
				"\"shoes\":" + styles[STYLE.SHOES].ToString() + "," +
				"\"helmet\":" + styles[STYLE.HELMET].ToString() + "," +
				"\"hair\":" + styles[STYLE.HAIR].ToString() + "," +
				"\"eyes\":" + styles[STYLE.EYES].ToString() + "," +
				"\"jetpack\":" + styles[STYLE.JETPACK].ToString() +
				"}";
		}

		/// <summary>
		/// Returns a new dictionary, so callers can change it without touching the stored styles.
		/// </summary>
		public Dictionary<STYLE, int> GetCopyOfStyles()
		{
			return new Dictionary<STYLE, int>(styles);
		}
	}
}
