/*
 * Looks up a person through Person.GetPerson using the FriendName value and stores that person's
 * ID.
 */
using HutongGames.PlayMaker;
using Assets.Code.Framework.Social;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetReverseFriendInfo : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendName;

        [UIHint(UIHint.Variable)]
        public FsmTexture storeFriendFaceTexture;

        [UIHint(UIHint.Variable)]
        public FsmString storeFriendID;

        public override void Reset()
        {
            FriendName = null;
            storeFriendFaceTexture = null;
            storeFriendID = null;
        }

        public override void OnEnter()
        {
            Person friend = Person.GetPerson(FriendName.Value);

            // Only a found person clears the face texture and writes the ID. Otherwise an error is
            // logged and both outputs keep their previous values.
            if (friend != null)
            {
                storeFriendFaceTexture.Value = null;
                storeFriendID.Value = friend.Id;
            }
            else
            {
                LogError("Friend was null");
            }

            Finish();
        }
    }
}
