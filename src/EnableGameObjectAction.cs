/*
 * Activates each listed GameObject on activation. If disableAtStart is set, Start first
 * deactivates them all, so they stay hidden until the action fires.
 */
using UnityEngine;

public class EnableGameObjectAction : BaseAction
{

    public GameObject[] gameObjects;
    public bool disableAtStart;

    protected override void Start()
    {
        base.Start();
        
        if (disableAtStart == false) { return; }
        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i].SetActive(false);
        }
    }

    protected override void DoOnActivate()
    {
        base.DoOnActivate();

        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i].SetActive(true);
        }
    }
}
