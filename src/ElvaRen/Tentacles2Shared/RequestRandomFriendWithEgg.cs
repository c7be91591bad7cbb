/*
 * Raises NoFriends each time the state is entered and then finishes. FoundFriend is not raised
 * here, and the name, ID and texture outputs are not written.
 */
using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Shared
{
    [ActionCategory("ElvaRen")]
    public class RequestRandomFriendWithEgg : FsmStateAction
    {
        public FsmString storeName;
        public FsmString storeID;
        public FsmTexture storeTexture;
        public FsmEvent FoundFriend;
        public FsmEvent NoFriends;
        
        public override void OnEnter()
        {
            Fsm.Event(NoFriends);

            Finish();
        }
    }
}
