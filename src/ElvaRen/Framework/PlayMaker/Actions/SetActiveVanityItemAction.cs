/*
 * PlayMaker action that, on entering its state, makes the gear held in its object variable the
 * active vanity item, ignores any other value, and finishes at once.
 */
using HutongGames.PlayMaker;
using ElvaRen.Tentacles2Touch;
using UnityEngine;


namespace ElvaRen.Framework.PlayMaker.Actions
{
  [ActionCategory("ElvaRen")]
  public class SetActiveVanityItemAction : FsmStateAction
  {
    [UIHint(UIHint.Variable)]
    public FsmObject item;

    public override void Reset()
    {
      item = null;
    }

    public override void OnEnter()
    {
      ItemTypeGear vanityItem = item.Value as ItemTypeGear;
      if (vanityItem != null)
      {
        LemmyVanityItemsHandler.Instance.SetActiveItem(vanityItem);
      }

      Finish();
    }
  }
}
