/*
 * PlayMaker action that reports whether AchievementsHandler has loaded achievements. It sends
 * TrueEvent or FalseEvent and writes the same answer into AchievementsLoaded.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class IsAchievementsLoaded : FsmStateAction
	{
		public FsmBool AchievementsLoaded;
		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;

		public override void OnEnter()
		{
			if (AchievementsHandler.IsAchievementsLoaded)
			{
				Fsm.Event(TrueEvent);
				this.AchievementsLoaded.Value = true;
			}
			else
			{
				Fsm.Event(FalseEvent);
				this.AchievementsLoaded.Value = false;
			}

			Finish();
		}
	}
}
