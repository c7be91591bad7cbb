/*
 * PlayMaker action that checks whether the level sections loader singleton is loading and sends
 * IsLoading or NotLoading to match.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;
using ElvaRen.LevelSections;

namespace ElvaRen.Framework.PlayMaker
{
	[ActionCategory("ElvaRen")]
	public class IsLevelSectionLoadingAction : FsmStateAction
	{
		public FsmEvent IsLoading;
		public FsmEvent NotLoading;

		public override void Reset()
		{
			this.IsLoading = null;
			this.NotLoading = null;
		}

		/// <summary>
		/// The check runs on the first update rather than on entry. Both branches finish, so each
		/// run sends one event.
		/// </summary>
		public override void OnUpdate()
		{
			if (MonoSingleton<LevelSectionsLoader>.Instance.isLoading)
			{
				Fsm.Event(this.IsLoading);
				Finish();
			}
			else
			{ 
				Fsm.Event (this.NotLoading);
				Finish ();
			}
		}

	}
}
