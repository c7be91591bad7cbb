/*
 * Copies the vault's coin total into outCoins on entering the state and finishes at once; the
 * value is not refreshed afterwards.
 */
using HutongGames.PlayMaker;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Shared;

namespace ElvaRen.Tentacles2Shared
{
    [ActionCategory("ElvaRen")]
    public class GetPlayerCoins : FsmStateAction
    {
        public FsmInt outCoins;

        public override void OnEnter()
        {
            outCoins.Value = IdentityHandler.Vault.Coins;

            Finish();
        }
    }
}
