using UnityEngine;
using DG.Tweening;
using PRIVIVEX.Utils;

namespace PRIVIVEX.Character
{
	public class FriendKid : BaseCharacter
	{
		[HideInInspector] public StyleController styleController;

		void Awake()
		{
			// Looked up on the same GameObject; it stays null if none is attached.
			styleController = GetComponent<StyleController>();
		}

		// Use this for initialization
		void Start ()
		{
			
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}
	}
}
