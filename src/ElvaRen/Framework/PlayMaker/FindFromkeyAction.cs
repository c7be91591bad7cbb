/*
 * A PlayMaker action that looks up a key in a serialized table of object pairs. On a match it
 * stores the paired value and sends FoundMatch; otherwise it clears the result and sends NoMatch.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class FindFromkeyAction : FsmStateAction
    {

        /// <summary>
        /// A single table entry. The FsmObject wrappers let both key and value be set in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        public class KeyValuePair
        {
            public FsmObject Value;
            public FsmObject Key;
        }

        public KeyValuePair[] LookupTable;

        [RequiredField]
        public FsmObject KeyToFind;

        public FsmEvent FoundMatch;
        public FsmEvent NoMatch;

        [UIHint(UIHint.FsmGameObject)]
        [RequiredField]
        public FsmObject storeResult;

        public override void Reset()
        {
            LookupTable = null;
            storeResult = null;
            KeyToFind = null;
            FoundMatch = null;
            NoMatch = null;
        }

        public override void OnEnter()
        {
            // A linear scan in table order where the first equal key wins. Any later entries with
            // the same key are never reached.
            for(int i = 0; i < LookupTable.Length; i++)
            {
                var kvp = LookupTable[i];
                if (kvp.Key.Value == KeyToFind.Value)
                {
                    storeResult.Value = kvp.Value.Value;
                    // The event is sent before Finish, and the return skips the no-match branch
                    // below.
                    Fsm.Event(FoundMatch);
                    Finish();
                    return;
                }
            }
            // The result is cleared on a miss, so it never keeps a value from an earlier run.
            storeResult.Value = null;
            Fsm.Event(NoMatch);
            Finish();
        }
    }
}
