using HutongGames.PlayMaker;
using ElvaRen.Tentacles2Touch;
using Tentacles2Shared.PlayMaker;

namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetItemType : FsmStateAction
    {
        [RequiredField]
        public PowerSelector power;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmObject storePower;
        
        public override void Reset()
        {
            power = null;
            storePower = null;
        }

        public override void OnEnter()
        {
            // GetPower's ItemTypeUpgradePair is always an ItemType; when it finds no power it returns
            // null, and null is stored.
            storePower.Value = power.GetPower();

            Finish();
        }
    }
}
