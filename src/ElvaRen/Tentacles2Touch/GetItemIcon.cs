/*
 * Stores the icon of an ItemType into an FSM object and finishes.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using Tentacles2Shared;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetItemIcon : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        [ObjectType(typeof(ItemType))]
        public FsmObject item;
        
        [ObjectType(typeof(AtlasIcon))]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmObject storeIcon;

        public override void OnEnter()
        {
            ItemType item = this.item.Value as ItemType;

            // A missing or non-ItemType object clears storeIcon to null rather than leaving the
            // previous icon in place.
            if(item != null)
            {
                this.storeIcon.Value = item.icon;
            }
            else 
            {
                this.storeIcon.Value = null;
            }

            Finish();
        }
    }
}
