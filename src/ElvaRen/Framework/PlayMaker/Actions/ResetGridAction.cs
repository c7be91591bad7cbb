/*
 * Asks an NGUI UIGrid to reposition its children when the state is entered and finishes in the
 * same frame. It skips silently when no object or no grid component is assigned.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The reset grid action.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class ResetGridAction : FsmStateAction
    {
        [CheckForComponent(typeof(UIGrid))]
        public FsmGameObject Grid;

        public override void Reset()
        {
            this.Grid = null;
        }

        public override void OnEnter()
        {
            if (this.Grid.Value != null)
            {
                var grid = this.Grid.Value.GetComponent<UIGrid>();

                if (grid != null)
                {
                    grid.Reposition();
                }
            }

            this.Finish();
        }
    }
}
