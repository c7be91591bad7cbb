/*
 * Hides the renderers of the listed objects and their children on activation, and shows them again
 * on reset. The renderers are gathered once, in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisableRendererAction : BaseAction
{

    public GameObject[] gameObjects;
    private List<Renderer> renderers = new List<Renderer>();

    protected override void Start()
    {
        for (int i = 0; i < gameObjects.Length; i++)
        {
            // GetComponentsInChildren without includeInactive skips inactive children, so
            // renderers on objects that are inactive at Start are never toggled.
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
