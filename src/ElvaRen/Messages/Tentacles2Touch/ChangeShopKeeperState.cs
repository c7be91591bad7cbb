/*
 * Message carrying the name of the state ShopKeeper switches to while it is active.
 */
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Messages.Tentacles2Touch
{
    public struct ChangeShopKeeperState : Message
    {
        public readonly string stateName;

        public ChangeShopKeeperState(string stateName)
        {
            this.stateName = stateName;
        }
    }
}
