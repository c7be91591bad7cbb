/*
 * Pooled object that spawns another object at its own pose after spawnDelay seconds and, by
 * default, then returns itself to the pool.
 */
using UnityEngine;

public class DelayedSpawn : MonoBehaviour
{
    public Transform objectToSpawn;
    public float spawnDelay = 1.0f;
    private float spawnTimer;

    public bool despawnWhenDone = true;
    void OnSpawned()
    {
        // Pool spawn hook; it resets the timer each time the object is reused.
        spawnTimer = 0.0f;
    }
    void Update()
    {
        spawnTimer += Time.deltaTime;
        if (spawnTimer >= spawnDelay)
        {
            PoolManager.generalPool.Spawn(this.objectToSpawn, transform.position, transform.rotation);
            spawnTimer = 0.0f;
            // With despawnWhenDone off, the object spawns again after each delay.
            if (despawnWhenDone)
            {
                PoolManager.generalPool.Despawn(transform);
            }
        }
    }
}
