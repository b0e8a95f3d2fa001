/*
 * Turns this frame's key presses and swipes into one flag per InputType, with keys and swipes
 * OR-ed together. The owner must call Update once per frame. Every flag is cleared at the start of
 * Update, so a flag reads true only during the frame of its press.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PRIVIVEX.Utils;
using FennoTor.SwipeController;

namespace PRIVIVEX
{ 
	namespace InputProcessor
	{
		public class InputController 
		{
			[HideInInspector]
			public Dictionary<InputType, bool> actions;
			/// <summary>
			/// A copy of the dictionary's keys, so the reset loop in Update walks a list while it
			/// writes into the dictionary.
			/// </summary>
			private List<InputType> inputTypes;

			public InputController(){
				actions = EnumUtils.ToBoolDictionary<InputType>(false);
				inputTypes = new List<InputType>();
				foreach(KeyValuePair<InputType, bool> entry in actions){
					inputTypes.Add(entry.Key);
				}
			}

			public void Update() {
				foreach(InputType inputType in inputTypes){
					actions[inputType] = false;
				}
				
				if(Input.anyKeyDown){
					// Either Plus or Equals sets PLUS.
					if(Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.Equals)){
						actions[InputType.PLUS] = true;
					}
					if(Input.GetKeyDown(KeyCode.Minus)){
						actions[InputType.MINUS] = true;
					}
					if(Input.GetKeyDown(KeyCode.UpArrow)){
						actions[InputType.UP] = true;
					}
					if(Input.GetKeyDown(KeyCode.DownArrow)){
						actions[InputType.DOWN] = true;
					}
					if(Input.GetKeyDown(KeyCode.LeftArrow)){
						actions[InputType.LEFT] = true;
					}
					if(Input.GetKeyDown(KeyCode.RightArrow)){
						actions[InputType.RIGHT] = true;
					}
					if(Input.GetKeyDown(KeyCode.W)){
						actions[InputType.W] = true;
					}
				}
				if(SwipeController.getInstance.isUp()){
					actions[InputType.UP] = true;
				}
				if(SwipeController.getInstance.isDown()){
					actions[InputType.DOWN] = true;
				}
				if(SwipeController.getInstance.isLeft()){
					actions[InputType.LEFT] = true;
				}
				if(SwipeController.getInstance.isRight()){
					actions[InputType.RIGHT] = true;
				}
			}
		}
	}
}
