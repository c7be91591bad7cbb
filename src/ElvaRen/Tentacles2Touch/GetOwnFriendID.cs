/*
 * Stores the ID of the identity handler's own Person into an FSM string.
 */
using Assets.Code.Framework.Social;
using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetOwnFriendID : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmString storeFriendID;

        public override void Reset()
        {
            storeFriendID = null;
        }

        public override void OnEnter()
        {
            // When IdentityHandler has no Me, storeFriendID is left unchanged and the action still
            // finishes.
            if (ElvaRen.Framework.MonoSingleton<IdentityHandler>.Instance.Me != null)
            {
                storeFriendID.Value = ElvaRen.Framework.MonoSingleton<IdentityHandler>.Instance.Me.Id;
            }
            Finish();
        }
    }
}
