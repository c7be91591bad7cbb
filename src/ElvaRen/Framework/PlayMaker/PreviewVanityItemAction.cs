/*
 * PlayMaker action that, on entering its state, applies the chosen gear item as a preview if the
 * vault holds it, and stores what ApplyItem returns in storeCurrentItem; Reset clears both fields.
 */
using HutongGames.PlayMaker;
using ElvaRen.Messages.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker
{
    using ElvaRen.Tentacles2Touch;

    [ActionCategory("ElvaRen")]
    public class PreviewVanityItemAction : HutongGames.PlayMaker.FsmStateAction
    {
        [RequiredField]
        public HutongGames.PlayMaker.FsmObject Item;

        [UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public HutongGames.PlayMaker.FsmObject storeCurrentItem;

        public override void Reset()
        {
            Item = null;
            storeCurrentItem = null;
        }

        public override void OnEnter()
        {
            // Objects that are not ItemTypeGear cast to null here and are ignored, so the action
            // just finishes.
            ItemTypeGear gearItem = (Item.Value as ItemTypeGear);
            if (gearItem != null && IdentityHandler.Vault.Has(gearItem))
            {
                storeCurrentItem.Value = LemmyVanityItemsHandler.Instance.ApplyItem(gearItem);
            }
            Finish();
        }
    }
}
