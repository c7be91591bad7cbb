/*
 * Works like the GameObject selection but with FsmObject entries: the entry at index is copied
 * into storeObject, and the action finishes.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The select object from array.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class SelectObjectFromArray : FsmStateAction
    {
        public FsmObject[] objects;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmObject storeObject;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmInt index;

        public override void Reset()
        {
            this.objects = null;
            this.index = null;
        }

        public override void OnEnter()
        {
            // Index must lie in 0 to objects.Length − 1; other values throw
            // IndexOutOfRangeException before storeObject changes.
            this.storeObject.Value = this.objects[this.index.Value].Value;
            this.Finish();
        }
    }
}
