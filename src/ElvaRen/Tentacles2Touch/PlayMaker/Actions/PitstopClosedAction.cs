using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using Tentacles2.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;
using Tentacles2.PlayMaker.Actions;

namespace ElvaRen.Tentacles2Touch.PlayMaker.Actions
{
	/// <summary>
	/// Tells the pit stop flow that the pit stop screen has closed.
	/// </summary>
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
