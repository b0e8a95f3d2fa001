/*
 * Space character that shows or hides its powerup props based on which powerups Settings reports
 * as unlocked, and forwards trigger hits to an inspector event. On Awake every prop is switched
 * off, then only the base mesh of each unlocked powerup is shown again. The toggle methods later
 * switch whole props on or off. The parameterless versions flip a prop based on one child's
 * current active state.
 */
using UnityEngine;
using DG.Tweening;
using PRIVIVEX.Utils;
using PRIVIVEX.Events;

namespace PRIVIVEX.Character
{
	public class SpaceKid : BaseCharacter
	{
		[HideInInspector] public StyleController styleController;

		//powerups
		public Rigidbody rb;
		public GameObject flashLightMesh, flashLightGlass, flashLightEmitter;
		public GameObject jetpackMesh, jetpackEmitter;
		public GameObject shieldKeypad, shield;
		public GameObject goProMesh;

		public UnityEventCollider OnColliderTrigger;
		void OnTriggerEnter(Collider other)
		{
			if(OnColliderTrigger != null) OnColliderTrigger.Invoke(other);
		}
		void Awake()
		{
			styleController = GetComponent<StyleController>();

			RefreshEarnedPowerups();

		}

		public void RefreshEarnedPowerups()
		{
			ToggleFlashlight(false);
			ToggleShield(false);
			ToggleJetpack(false);
			ToggleGoPro(false);

			// Runs after the toggles, so unlocked items show only their mesh while glass, emitters
			// and the shield stay hidden.
			flashLightMesh.SetActive(!Settings.Powerups.IsLocked(POWERUP.FLASHLIGHT));
			shieldKeypad.SetActive(!Settings.Powerups.IsLocked(POWERUP.SHIELD));
			jetpackMesh.SetActive(!Settings.Powerups.IsLocked(POWERUP.JETPACK));
			goProMesh.SetActive(!Settings.Powerups.IsLocked(POWERUP.GOPRO));
		}

		// Use this for initialization
		void Start ()
		{
			
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		/// <summary>
		/// Reads the emitter, not the mesh, because the mesh can be shown while the light is off.
		/// </summary>
		public void ToggleFlashlight() { ToggleFlashlight(!flashLightEmitter.activeSelf); }
		public void ToggleFlashlight(bool flag)
		{
			flashLightMesh.SetActive(flag);
			flashLightGlass.SetActive(flag);
			flashLightEmitter.SetActive(flag);
		}

		public void ToggleShield() { ToggleShield(!shield.activeSelf); }
		public void ToggleShield(bool flag)
		{
			shield.SetActive(flag);
			shieldKeypad.SetActive(flag);
		}

		public void ToggleJetpack() { ToggleJetpack(!jetpackEmitter.activeSelf); }
		public void ToggleJetpack(bool flag)
		{
			jetpackMesh.SetActive(flag);
			jetpackEmitter.SetActive(flag);
		}

		public void ToggleGoPro() { ToggleGoPro(!goProMesh.activeSelf); }
		public void ToggleGoPro(bool flag)
		{
			goProMesh.SetActive(flag);
		}
	}
}
