/*
 * Tracks which of the five power-ups are unlocked, in a dictionary that is created lazily with all
 * of them locked and returns to that state after DeleteAll. Unlocking also marks the power-up as
 * active in Globals.runnerActivatedPowerups. The unlock map round-trips through a fixed JSON
 * object of booleans.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIVIVEX.Settings_Helper
{
	public class Powerups
	{
		private Dictionary<POWERUP, bool> _itemLocksOpened;

		private Dictionary<POWERUP, bool> itemLocksOpened
		{
			get
			{
				if (_itemLocksOpened == null)
				{
					_itemLocksOpened = new Dictionary<POWERUP, bool>();
					_itemLocksOpened[POWERUP.FLASHLIGHT] = false;
					_itemLocksOpened[POWERUP.JETPACK] = false;
					_itemLocksOpened[POWERUP.SHOES] = false;
					_itemLocksOpened[POWERUP.SHIELD] = false;
					_itemLocksOpened[POWERUP.GOPRO] = false;
				}
				return _itemLocksOpened;
			}
		}

		public Powerups()
		{

		}

		/// <summary>
		/// Only this path sets the Globals flag, because SetUnlockedFromJson changes the unlock map
		/// alone.
		/// </summary>
		public void UnlockPowerup(POWERUP powerupType)
		{
			itemLocksOpened[powerupType] = true;
			Globals.runnerActivatedPowerups[powerupType] = true;
		}
		
		public bool IsLocked(POWERUP powerupType)
		{
			return (!itemLocksOpened[powerupType]);
		}

		public void DeleteAll()
		{
			_itemLocksOpened = null;
		}

		/// <summary>
		/// Overwrites all five flags, and its key names must match those written by
		/// GetUnlockedAsJson.
		/// </summary>
		public void SetUnlockedFromJson(SimpleJSON.JSONClass data)
		{
			itemLocksOpened[POWERUP.FLASHLIGHT] = data["flashlight"].AsBool;
			itemLocksOpened[POWERUP.JETPACK] = data["jetpack"].AsBool;
			itemLocksOpened[POWERUP.SHOES] = data["shoes"].AsBool;
			itemLocksOpened[POWERUP.SHIELD] = data["shield"].AsBool;
			itemLocksOpened[POWERUP.GOPRO] = data["gopro"].AsBool;
		}

		public string GetUnlockedAsJson()
		{
			return "{" +
				"\"flashlight\":" + (itemLocksOpened[POWERUP.FLASHLIGHT] ? "true" : "false") + "," +
				"\"jetpack\":" + (itemLocksOpened[POWERUP.JETPACK] ? "true" : "false") + "," +
				"\"shoes\":" + (itemLocksOpened[POWERUP.SHOES] ? "true" : "false") + "," +
				"\"shield\":" + (itemLocksOpened[POWERUP.SHIELD] ? "true" : "false") + "," +
				"\"gopro\":" + (itemLocksOpened[POWERUP.GOPRO] ? "true" : "false") +
				"}";
		}
	}
}
