/*
 * PlayMaker action that reapplies the active vanity items through LemmyVanityItemsHandler, then
 * finishes at once.
 */
using HutongGames.PlayMaker;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Framework.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class ResetToActiveVanityItemsAction : FsmStateAction
    {
        public override void OnEnter()
        {
            LemmyVanityItemsHandler.Instance.ApplyActiveItems();
            Finish();
        }
    }
}
