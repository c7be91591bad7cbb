/*
 * An AnimatedPanel that registers with the UIController singleton in Awake and reports each start
 * of opening or closing to it. With a PlayMaker FSM and DontCloseAfterInitialization off, it
 * starts in Initializing1, so the base Update closes it two frames later.
 */
using UnityEngine;
using ElvaRen.Framework;

public class UICachedPanel : AnimatedPanel
{
	public UIPanel ParentUnder;
    public bool DontCloseAfterInitialization;

	protected override void Awake()
	{
		base.Awake();
		
		MonoRSCSingleton<UIController, UIController.Creator>.Instance.RegisterPanel(this);
		
		// The base Close clears close-start handlers after firing them, so this OnClose
		// subscription covers the first close only. Open-start handlers persist.
		CloseStartEvent += OnClose;
		OpenStartEvent += OnOpen;

        if (targetFsm != null && !DontCloseAfterInitialization) {
            State = PanelState.Initializing1;
        }
	}
	
	void OnClose()
	{
		MonoRSCSingleton<UIController, UIController.Creator>.Instance.PanelClosed(this);		
	}

	void OnOpen()
	{
		MonoRSCSingleton<UIController, UIController.Creator>.Instance.PanelOpened(this);
	}
	
	public void UpdateWidgets()
	{
		this.BroadcastMessage("OnPanelUpdate", SendMessageOptions.DontRequireReceiver);
		
		SendToFsm("OnPanelUpdated");
	}
	
	/// <summary>
	/// Checks the given transform first, then walks up its parents, returning the first
	/// UICachedPanel or null at the root.
	/// </summary>
	public static UICachedPanel FindParentCachedPanel(Transform child)
	{
		UICachedPanel panel = child.GetComponent<UICachedPanel>();
		if(panel != null)
		{
			return panel;
		}
		Transform parent = child.parent;						   
		if(parent != null)
			return FindParentCachedPanel(parent);
		return null;
	}
}
