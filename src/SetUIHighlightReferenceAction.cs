/*
 * Passes the chosen reference object to a highlight UI element through UpdateHighlightReference,
 * then finishes. The element value is cast directly, so it must hold a HighlightUIElement.
 */
using System;
using HutongGames.PlayMaker;

public class SetUIHighlightReferenceAction : FsmStateAction
{
	[ObjectType(typeof(HighlightUIElement))]
	public FsmObject HighlightElement;
	
	[ObjectType(typeof(UnityEngine.Object))]
	public FsmObject HighlightReference;

	public override void Reset()
	{	
		HighlightElement = null;
	}

	public override void OnEnter()
	{
		HighlightUIElement element = (HighlightUIElement)HighlightElement.Value;
		element.UpdateHighlightReference(HighlightReference.Value);
		Finish();
	}
}
