/*
 * Forwards NGUI clicks to PlayMaker as a named event, sent to one FSM or, when IsGlobal is set,
 * broadcast to all FSMs.
 */
using UnityEngine;

public class NGUIPlayMakerListener : MonoBehaviour {

	public bool IsGlobal;

	public static UICamera.MouseOrTouch currentTouch;
	
	public PlayMakerFSM targetFSM;
	public bool debug = true;
	
	public string onClickEvent		= "NGUI / ON CLICK";
	public string onHoverEvent		= "NGUI / ON HOVER";
	public string onPressEvent		= "NGUI / ON PRESS";
	public string OnSelectEvent		= "NGUI / ON SELECT";
	public string OnDragEvent		= "NGUI / ON DRAG";
	public string OnDropEvent		= "NGUI / ON DROP";
	public string OnSubmitEvent		= "NGUI / ON SUBMIT";
	public string OnSliderChangeEvent		= "NGUI / ON SLIDER CHANGE";
	public string OnSelectionChangeEvent		= "NGUI / ON SELECTION CHANGE";
	public string OnTooltipEvent		= "NGUI / ON TOOLTIP";

	/// <summary>
	/// Falls back to a PlayMakerFSM on the same GameObject, and disables a non-global listener that
	/// still has no target so its clicks are ignored.
	/// </summary>
	public void Initialize () {
		if(this.targetFSM == null && !this.IsGlobal){
			this.targetFSM = this.GetComponent<PlayMakerFSM>();
		}
		if(this.targetFSM == null && !this.IsGlobal){
			this.enabled = false;
		}
	}

	void OnClick() { 
		if(!this.enabled)
			return;
		// Keeps the touch behind this click in a static field so code reacting to the event can
		// read it.
		NGUIPlayMakerListener.currentTouch = UICamera.currentTouch;
		this.SendEvent(this.onClickEvent);
	}
	
	void SendEvent(string eventName){
		if(this.IsGlobal){
			PlayMakerFSM.BroadcastEvent(eventName);
		}else{
			this.targetFSM.SendEvent(eventName);
		}
	}
}
