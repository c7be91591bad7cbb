/*
 * Copies an item's name, description and short description into three FSM string variables.
 * Nothing is written when the item object is not an ItemType.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using Tentacles2Shared;

namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetItemText : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmObject item;

        [UIHint(UIHint.Variable)]
        public FsmString storeName;
        
        [UIHint(UIHint.Variable)]
        public FsmString storeDescription;
        
        [UIHint(UIHint.Variable)]
        public FsmString storeShortDescription;

        public override void Reset()
        {
            item = null;
            storeName = null;
            storeDescription = null;
            storeShortDescription = null;
        }

        public override void OnEnter()
        {
            ItemType item_type = this.item.Value as ItemType;

            if (item_type != null)
            {
                // Each output is written only when its current value is non-null. An output
                // holding null is left as it is, while one holding any string, even an empty one,
                // is overwritten.
                if (storeName.Value != null)
                {
                    storeName.Value = item_type.Name;
                }

                if (storeDescription.Value != null)
                {
                    storeDescription.Value = item_type.Description;
                }

                if (storeShortDescription.Value != null)
                {
                    storeShortDescription.Value = item_type.ShortDescription;
                }
            }

            Finish();
        }
    }
}
