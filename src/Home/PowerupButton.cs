/*
 * Shows the locked or unlocked sprite for one powerup on this object's Image, based on settings.
 * configure can be called again to refresh the sprite, and it relies on Awake having cached the
 * Image.
 */
using UnityEngine;
using PRIVIVEX.Settings_Helper;

using UnityEngine.UI;

namespace PRIVIVEX.Home {
		public class PowerupButton : MonoBehaviour {
				public Sprite lockedSprite;
				public Sprite unlockedSprite;
				public enum STATE { LOCKED, UNLOCKED };
				STATE _state;

				public POWERUP powerup;

				Image image;
				void Awake () {
						image = GetComponent<Image>();
				}
				// Use this for initialization
				void Start () {
						configure();
				}

				public void configure() {
						image.sprite = Settings.Powerups.IsLocked(powerup)?lockedSprite:unlockedSprite;

				}
		}

}
