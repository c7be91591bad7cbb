/*
 * Each activation deactivates every listed object and then activates one chosen at random. With
 * disableAtStart, which is on by default, all of them are hidden in Start.
 */
using UnityEngine;

public class EnableRandomGameObjectAction : BaseAction
{

    public GameObject[] gameObjects;
    public bool disableAtStart = true;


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
            gameObjects[i].SetActive(false);
        }

        // Random.Range with int arguments excludes the maximum, so with three objects the index is
        // 0, 1 or 2.
        int index = Random.Range(0, gameObjects.Length);

        gameObjects[index].SetActive(true);

    }
}
