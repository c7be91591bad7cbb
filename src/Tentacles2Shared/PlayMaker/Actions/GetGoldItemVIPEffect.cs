/*
 * Shows the VIP multiplier of a gold item's first effect as a whole-number percentage string, or
 * an empty string for anything else.
 */
using Framework;
using HutongGames.PlayMaker;
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using Tentacles2Shared;

namespace Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetGoldItemVIPEffect : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(ItemType))]
        public FsmObject ItemType;

        [UIHint(UIHint.Variable)]
        public FsmString storeVIPEffect;

        public override void OnEnter()
        {
            ItemTypeGold goldItemType = this.ItemType.Value as ItemTypeGold;

            // A non-gold item, or a gold item with no effects, writes an empty string.
            if (goldItemType != null && goldItemType.ItemEffects.Length > 0)
            {
                // The first effect is read as a ScoreEffect, and its multiplier is scaled by 100
                // and formatted with "##0". For example, 0.25 gives "25", 1.5 gives "150", and
                // 0.004 gives "0", because the format keeps at least one digit and no decimals.
                storeVIPEffect.Value = ((goldItemType.ItemEffects[0] as ScoreEffect).VIPMultiplier * 100f).ToString("##0");
            }
            else
            {
                storeVIPEffect.Value = string.Empty;
            }
            Finish();
        }
    }
}
