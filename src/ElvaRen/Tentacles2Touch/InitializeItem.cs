/*
 * PlayMaker action that sends a new InitializeMessage to the Target game object through Send, then
 * finishes in the same step.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class InitializeItem : FsmStateAction
	{
		[ObjectType(typeof(MonoBehaviour))]
		[RequiredField]
		public FsmGameObject Target;

		public override void OnEnter()
		{
			Target.Value.Send (new InitializeMessage ());
			Finish();	
		}
	}
}
