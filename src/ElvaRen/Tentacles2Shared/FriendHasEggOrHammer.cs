using System;
using System.Collections.Generic;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ElvaRen.Tentacles2Shared
{
    /// <summary>
    /// This action tells you if a friend has the selected egg or hammer, using a random answer that is remembered per item
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class FriendHasEggOrHammer : FsmStateAction
    {
        [RequiredField]
        public FsmString FriendID;
        [RequiredField]
        public FsmObject Item;

        public FsmEvent TrueEvent;
        public FsmEvent FalseEvent;
        public FsmBool storeResult;

        /// <summary>
        /// Static, so each answer lasts for the whole app session and is shared by all friends and
        /// instances.
        /// </summary>
        private static Dictionary<string, bool> fake = new Dictionary<string, bool>();

        public override void Reset()
        {
            FriendID = null;
            Item = null;
            TrueEvent = null;
            FalseEvent = null;
            storeResult = null;
        }

        public override void OnEnter()
        {
            var type = Item.Value as ItemType;

            if (type == null)
            {
                Debug.LogError("FriendHasEggOrHammer: Item was null or wrong type : " + Fsm.GameObject.name + ":" + Fsm.Name + ":" + Fsm.ActiveState.Name);
                Finish();
                return;
            }
            
            bool ret;
            // Keyed only by the item's BrainCloudKey, not FriendID, so every friend gets the same
            // answer for an item.
            if (!fake.TryGetValue(type.BrainCloudKey, out ret))
            {
                // Random.Range(0, 2) gives 0 or 1, so true and false are equally likely.
                ret = UnityEngine.Random.Range(0, 2) == 0;
                fake.Add(type.BrainCloudKey, ret);
            }
            
			// Set before the event is sent, so the state it leads to reads this answer; storeResult
			// is not optional here and must be assigned or this line throws.
			storeResult.Value = ret;
            if (ret)
                Fsm.Event(TrueEvent);
            else
                Fsm.Event(FalseEvent);

            Finish();
        }
    }
}
