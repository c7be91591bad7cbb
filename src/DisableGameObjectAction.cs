/*
 * Deactivates each listed GameObject on activation and activates them all on reset, so reset
 * leaves them active whatever their state was before.
 */
using UnityEngine;

public class DisableGameObjectAction: BaseAction
{

    public GameObject[] gameObjects;

    protected override void DoOnActivate()
    {
        base.DoOnActivate();

        for (int i = 0; i < gameObjects.Length; i++) {
            gameObjects[i].SetActive(false);
        }
    }

    protected override void DoOnReset()
    {
        base.DoOnReset();

        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i].SetActive(true);
        }
    }
}
