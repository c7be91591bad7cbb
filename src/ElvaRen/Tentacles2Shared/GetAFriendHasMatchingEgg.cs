/*
 * PlayMaker state action whose OnEnter casts the egg variable to ItemTypeEgg, sends FalseEvent and
 * finishes, so entering the state always takes the false branch. The friend store fields and the
 * one-friend and multiple-friend events are not written or sent here.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Shared
{
    /// <summary>
    /// This action tells you if a friend has a selected egg; it currently always sends the FalseEvent
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class GetAFriendHasMatchingEgg : FsmStateAction
    {
        [RequiredField]
        public FsmObject egg;

        public FsmTexture storeOneFriendFaceTexture;
        public FsmString storeOneFriendName;
        public FsmString storeOneFriendID;

        public FsmEvent OneFriendEvent;
        public FsmEvent MultipleFreindsEvent;
        public FsmEvent FalseEvent;

        public override void Reset()
        {
            egg = null;
            storeOneFriendFaceTexture = null;
            storeOneFriendName = null;
            storeOneFriendID = null;
            OneFriendEvent = null;
            MultipleFreindsEvent = null;
            FalseEvent = null;
        }

        public override void OnEnter()
        {
            var type = egg.Value as ItemTypeEgg;
            
            // Sent before Finish whatever the cast produced.
            Fsm.Event(FalseEvent);
            Finish();
        }
    }
}
