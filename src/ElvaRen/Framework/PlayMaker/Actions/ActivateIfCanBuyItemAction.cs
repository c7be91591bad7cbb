using HutongGames.PlayMaker;
using UnityEngine;

namespace ElvaRen.Framework.PlayMaker.Actions
{
    /// <summary>
    /// This action activates an Object, if the Item's price is not more than the coins you have
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class ActivateIfCanBuyItemAction : FsmStateAction
    {
        /// <summary>
        /// Set active when affordable and deactivated when not, so it also hides again after coins
        /// drop.
        /// </summary>
        [RequiredField]
        public FsmGameObject objectToActivate;

        [UIHint(UIHint.Variable)]
        public FsmObject item;

        public override void Reset()
        {
            item = null;
        }
        
        public override void OnEnter()
        {
            // If anything is missing, or the item is not an ItemType, the object keeps its current
            // state.
            if(item != null && objectToActivate != null && objectToActivate.Value != null)
            {
                ItemType t = item.Value as ItemType;
                if(t != null)
                {
                    // Equal counts as affordable: price 100 with 100 coins shows the object.
                    bool yes = t.Price <= IdentityHandler.Vault.Coins;
                    objectToActivate.Value.SetActive(yes);
                }
            }
            Finish();
        }
    }
}
