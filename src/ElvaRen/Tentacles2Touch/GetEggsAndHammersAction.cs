/*
 * Copies eggs and hammers from the item library into FSM object arrays, in the library's
 * enumeration order. It also picks one egg and one hammer by SingleIndex. The egg half and the
 * hammer half work the same way, and neither depends on the other's array length.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using System.Linq;

namespace ElvaRen.Tentacles2Touch
{
    public class GetEggsAndHammersAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmObject[] Eggs;
        [UIHint(UIHint.Variable)]
        public FsmObject[] Hammers;
        [UIHint(UIHint.Variable)]
        public FsmObject SingleHammer;
        [UIHint(UIHint.Variable)]
        public FsmObject SingleEgg;
        public FsmInt SingleIndex;

        public override void Reset()
        {
            Eggs = null;
            Hammers = null;
            SingleHammer = null;
            SingleEgg = null;
            SingleIndex = null;
        }

        public override void OnEnter()
        {
            // When the Eggs array has slots, slot i gets the library's i-th egg. With 3 slots and
            // SingleIndex 1, slots 0 to 2 get the first three eggs and SingleEgg also gets the
            // second one.
            if (Eggs.Length > 0)
            {
                System.Collections.Generic.IEnumerator<ItemType> itr = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.Eggs.GetEnumerator();
                for (int i = 0; i < Eggs.Length; i++)
                {
                    // The enumerator advances one step per slot, so the number of slots sets how
                    // many eggs are read from the library.
                    itr.MoveNext();
                    Eggs[i].Value = itr.Current;
                    // SingleIndex can only match inside this loop when it is below Eggs.Length;
                    // otherwise SingleEgg keeps its previous value.
                    if (i == SingleIndex.Value)
                    {
                        SingleEgg.Value = itr.Current;
                    }
                }
            }
            else
            {
                // With an empty Eggs array, SingleEgg is taken straight from the library at
                // position SingleIndex.
                SingleEgg.Value = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.Eggs.ElementAt(SingleIndex.Value);
            }

            // Hammers use the same scheme: filled slots follow the library's hammer order, and
            // SingleHammer is the one at SingleIndex.
            if (Hammers.Length > 0)
            {
                System.Collections.Generic.IEnumerator<ItemType> itr = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.Hammers.GetEnumerator();
                for (int i = 0; i < Hammers.Length; i++)
                {
                    itr.MoveNext();
                    Hammers[i].Value = itr.Current;
                    if (i == SingleIndex.Value)
                    {
                        SingleHammer.Value = itr.Current;
                    }
                }
            }
            else
            {
                SingleHammer.Value = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.Hammers.ElementAt(SingleIndex.Value);
            }

            Finish();
        }
    }
}
