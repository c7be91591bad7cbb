/*
 * Restarts the level at the current sprint tier as soon as the state is entered, then finishes at
 * once.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Framework.PlayMaker.Actions
{	
	[ActionCategory("ElvaRen")]
	public class RestartSprintAction : FsmStateAction 
	{
		public override void OnEnter()
		{
			Core.RestartLevel(SprintTier.CurrentTier);

			Finish();
		}
	}
}
