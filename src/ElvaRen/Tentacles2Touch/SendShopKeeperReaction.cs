using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	/// <summary>
	/// PlayMaker action that sends a state change to the shop keeper.
	/// </summary>
	public class SendShopKeeperReaction : FsmStateAction
	{
		public FsmString message;
		
		public override void OnEnter()
		{
			// The string goes through as given; a null receiver target is passed to Send.
			MessageSystem.Send<ChangeShopKeeperState>(new ChangeShopKeeperState(message.Value), null);
			Finish();
		}
	}
}
