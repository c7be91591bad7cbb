/*
 * Lets a PlayMaker state broadcast UI messages chosen by eight designer-set flags. On entering,
 * each flag that is true sends its own parameterless message with no target object, so several can
 * go out in one pass. If all eight are false, an error naming the state machine is logged instead.
 * The action finishes in the same frame either way.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace ElvaRen.Framework.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class SendUIMessageAction : FsmStateAction
	{
		/// <summary>
		/// Each flag maps one-to-one to the imported UI message type of the same name. Adding a
		/// message means adding a flag here, a send block in OnEnter and a term in the all-false
		/// check.
		/// </summary>
		public FsmBool OpenBuyGold;
		public FsmBool EggCracked;
		public FsmBool FriendsEggCracked;
		public FsmBool UpdateFriendsEggs;
		public FsmBool GlobalTransitionDone;
		public FsmBool OnPitStopMenuFullyOpened;
		public FsmBool OnShopShuffleDone;
		public FsmBool OnEnterPitstopMainMenu;

		public override void Reset()
		{
			OpenBuyGold = null;
			EggCracked = null;
			FriendsEggCracked = null;
			UpdateFriendsEggs = null;
			GlobalTransitionDone = null;
			OnPitStopMenuFullyOpened = null;
			OnShopShuffleDone = null;
			OnEnterPitstopMainMenu = null;
		}

		public override void OnEnter()
		{
			if(OpenBuyGold.Value == true)
			{
				MessageSystem.Send(new OpenBuyGold(), null);
			}
			if(EggCracked.Value == true)
			{
				MessageSystem.Send(new EggCracked(), null);
			}
			if(FriendsEggCracked.Value == true)
			{
				MessageSystem.Send(new FriendsEggCracked(), null);
			}
			if(UpdateFriendsEggs.Value == true)
			{
				MessageSystem.Send(new UpdateFriendsEggs(), null);
			}
			if(GlobalTransitionDone.Value == true)
			{
				MessageSystem.Send(new GlobalTransitionDone(), null);
			}
			if(OnPitStopMenuFullyOpened.Value == true)
			{
				MessageSystem.Send(new OnPitStopMenuFullyOpened(), null);
			}
			if(OnShopShuffleDone.Value == true)
			{
				MessageSystem.Send(new OnShopShuffleDone(), null);
			}
			if(OnEnterPitstopMainMenu.Value == true)
			{
				MessageSystem.Send(new OnEnterPitstopMainMenu(), null);
			}

			// Checks the same eight flags again; for example, with only EggCracked true, one
			// message goes out, this condition fails and no error is logged.
			if(OpenBuyGold.Value == false &&
			   EggCracked.Value == false &&
			   FriendsEggCracked.Value == false &&
			   UpdateFriendsEggs.Value == false &&
			   GlobalTransitionDone.Value == false &&
			   OnPitStopMenuFullyOpened.Value == false &&
			   OnShopShuffleDone.Value == false &&
			   OnEnterPitstopMainMenu.Value == false)
			{
				UnityEngine.Debug.LogError("SendUIMessageAction: No Message send, maybe it was not set after message system refactor? " + Fsm.Name);
			}

			Finish();
		}
	}
}
