/*
 * Turns shooting input for a named key on or off. Depending on the Enable flag, it broadcasts
 * either EnableShootingInput or DisableShootingInput carrying the Key string.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;

namespace ElvaRen.Tentacles2Touch {
	
	[ActionCategory("ElvaRen")]
	/// <summary>
	/// Action that enables or disables shooting input for a key.
	/// </summary>
	public class ToggleShootingInputAction : FsmStateAction
	{
		public FsmString Key;
		public FsmBool Enable;

		public override void Reset()
		{
			Key = null;
			Enable = null;
		}
		
		public override void OnEnter()
		{
			
			// Reset nulls both variables, so they must be assigned before this state runs.
			if( Enable.Value )
				MessageSystem.Send<EnableShootingInput>(new EnableShootingInput(Key.Value), null);
			else
				MessageSystem.Send<DisableShootingInput>(new DisableShootingInput(Key.Value), null);
			
			Finish();
			return;
		}
	}
}
