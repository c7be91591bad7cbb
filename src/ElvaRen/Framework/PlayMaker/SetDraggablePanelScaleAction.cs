namespace ElvaRen.Framework.PlayMaker
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The set draggable panel scale action.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class SetDraggablePanelScaleAction : FsmStateAction
    {
    }
}
