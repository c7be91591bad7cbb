/*
 * Rebuilds the child copies through Recreate whenever OnSectionReset is invoked.
 */
using UnityEngine;

public class RecreateOnSectionReset : CopyAndRecreateChildren
{
    private void OnSectionReset()
    {
        Recreate();
    }
}
