/*
 * Stores the default effect value of an item's first effect as text, or an empty string when there
 * is no usable effect.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using Tentacles2Shared;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetItemEffect : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(ItemTypeWithEffects))]
        public FsmObject item;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmString storeEffect;

        public override void OnEnter()
        {
            var item_type = item.Value as ItemTypeWithEffects;

            // An empty string is written in three cases: the object is not an ItemTypeWithEffects,
            // it has no effects, or its first entry is null. Effects after index 0 are not looked
            // at.
            if(item_type != null && item_type.ItemEffects.Length > 0 && item_type.ItemEffects[0] != null)
            {
                this.storeEffect.Value = item_type.ItemEffects[0].GetDefaultEffectValue();
            }
            else
            {
                this.storeEffect.Value = string.Empty;
            }

            Finish();
        }
    }
}
