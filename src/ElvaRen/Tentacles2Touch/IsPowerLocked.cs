/*
 * Decides whether a power resource is still locked. When the save game marks it unlocked, the
 * action fires FalseEvent and stores false; otherwise it fires TrueEvent and stores true. Only the
 * library's bomb, bezerk and shield resources have unlock flags. Any other resource counts as
 * locked, as does one whose flag is unset or one checked with no save game loaded. For a locked
 * resource that is not null, its RequiresEyes cost is written to storeCost as text.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class IsPowerLocked : FsmStateAction
	{
		[ObjectType(typeof(ItemTypePowerResource))]
		[RequiredField]
		public FsmObject PowerResource;

		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;
		
		[UIHint(UIHint.Variable)]
		public FsmBool storeResult;

		[UIHint(UIHint.Variable)]
		public FsmString storeCost;

		public override void Reset()
		{	
			PowerResource = null;
			TrueEvent = null;
			FalseEvent = null;
			storeResult = null;
			storeCost = null;
		}

		public override void OnEnter()
		{
			// A null or non-power object skips every check and storeCost, yet still reports
			// locked.
			ItemTypePowerResource powerResource = PowerResource.Value as ItemTypePowerResource;
			if (powerResource != null)
			{
				if (powerResource == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bombResource )
				{
					if (MonoSingleton<SessionHandler>.Instance.SaveGame != null && MonoSingleton<SessionHandler>.Instance.SaveGame.BombsUnlocked == true)
					{
						Fsm.Event(FalseEvent);
						storeResult.Value = false;
						Finish();
						return;
					}
				}
				else if (powerResource == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bezerkResource)
				{
					if (MonoSingleton<SessionHandler>.Instance.SaveGame != null && MonoSingleton<SessionHandler>.Instance.SaveGame.BezerkUnlocked == true)
					{
						Fsm.Event(FalseEvent);
						storeResult.Value = false;
						Finish();
						return;
					}
				}
				else if (powerResource == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.shieldResource)
				{
					if (MonoSingleton<SessionHandler>.Instance.SaveGame != null && MonoSingleton<SessionHandler>.Instance.SaveGame.ShieldUnlocked == true)
					{
						Fsm.Event(FalseEvent);
						storeResult.Value = false;
						Finish();
						return;
					}
				}

				storeCost.Value = powerResource.RequiresEyes.ToString();
			}
			
			Fsm.Event(TrueEvent);
			storeResult.Value = true;
			Finish();
		}
	}
}
