/*
 * Looks up a friend by ID through Person.GetPerson and stores the friend's name into an FSM
 * string. The face texture output is cleared to null on every entry.
 */
using Assets.Code.Framework.Social;
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetFriendInfo : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendID;

        [UIHint(UIHint.Variable)]
        public FsmTexture storeFriendFaceTexture;

        [UIHint(UIHint.Variable)]
        public FsmString storeFriendName;

        public override void Reset()
        {
            FriendID = null;
            storeFriendFaceTexture = null;
            storeFriendName = null;
        }

        public override void OnEnter()
        {
            storeFriendFaceTexture.Value = null;

            Person friend = Person.GetPerson(FriendID.Value);

            var key = MonoSingleton<IdentityHandler>.Instance.GetSocialId(SocialAccount.Facebook);

            // When no person is found, an error is logged and storeFriendName keeps whatever it
            // held before.
            if (friend != null)
            {
                storeFriendName.Value = friend.Name;
            }
            else
            {
                LogError("Friend was null");
            }

            Finish();
        }
    }
}
