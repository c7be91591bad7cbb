/*
 * PlayMaker action in the GameGUI category that calls OnClose on the pit stop flow singleton, then
 * finishes at once.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch.PlayMaker.Actions
{
	[ActionCategory("GameGUI")]
	public class PitstopClosedAction : FsmStateAction
	{
		public override void OnEnter()
		{
			PitStopFlow.Instance.OnClose();
			Finish();
		}
	}
}
