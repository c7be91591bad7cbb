/*
 * Stores the player's own Facebook and Xbox Live names into two FSM strings, taking each from
 * IdentityHandler.GetSocialId for that account. The face texture output is cleared to null on
 * every entry.
 */
using Assets.Code.Framework.Social;
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetOwnFriendInfo : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmTexture storeFriendFaceTexture;

        [UIHint(UIHint.Variable)]
        public FsmString storeFriendNameFacebook;

        [UIHint(UIHint.Variable)]
        public FsmString storeFriendNameXBoxLive;

        public override void Reset()
        {
            storeFriendFaceTexture = null;
            storeFriendNameFacebook = null;
            storeFriendNameXBoxLive = null;
        }

        public override void OnEnter()
        {
            storeFriendFaceTexture.Value = null;

            Person me = MonoSingleton<IdentityHandler>.Instance.GetSocialId(SocialAccount.Facebook);

            // Each name is written only when its account yields a person. An account without one
            // leaves its output unchanged, and the two lookups don't depend on each other.
            if (me != null)
            {
                storeFriendNameFacebook.Value = me.Name;
            }

            me = MonoSingleton<IdentityHandler>.Instance.GetSocialId(SocialAccount.XBoxLive);

            if (me != null)
            {
                storeFriendNameXBoxLive.Value = me.Name;
            }

            Finish();
        }
    }
}
