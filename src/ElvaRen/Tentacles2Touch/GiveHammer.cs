/*
 * Takes a friend ID and a hammer object as required inputs and finishes as soon as the state is
 * entered, without reading either.
 */
using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GiveHammer : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendID;

        [RequiredField]
        public FsmObject Hammer;

        public override void Reset()
        {
            FriendID = null;
            Hammer = null;
        }

        public override void OnEnter()
        {
            Finish();
        }
    }
}
