/*
 * Hides the renderers of the listed objects and their children on activation and shows them again
 * on reset. The renderers are gathered once, in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnableRendererAction : BaseAction
{

    public GameObject[] gameObjects;
    private List<Renderer> renderers = new List<Renderer>();

    protected override void Start()
    {
        for (int i = 0; i < gameObjects.Length; i++)
        {
            // Without includeInactive, renderers on children that are inactive at Start are left
            // out and never toggled.
            renderers.AddRange(gameObjects[i].GetComponentsInChildren<Renderer>());
        }
    }

    protected override void DoOnActivate()
    {
        base.DoOnActivate();

        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].enabled = false;
        }
    }

    protected override void DoOnReset()
    {
        base.DoOnReset();

        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].enabled = true;
        }
    }
}
