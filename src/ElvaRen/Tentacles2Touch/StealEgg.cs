/*
 * Takes a friend ID and an egg object as required inputs and finishes as soon as the state is
 * entered, without reading either.
 */
using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class StealEgg : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendID;

        [RequiredField]
        public FsmObject Egg;

        public override void Reset()
        {
            FriendID = null;
            Egg = null;
        }

        public override void OnEnter()
        {
            Finish();
        }
    }
}
