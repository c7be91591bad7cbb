/*
 * Spawns pooled bullets and launches them. The overloads without a position fire from the nozzle,
 * falling back to this object's transform and keeping it as the nozzle; the others ignore the
 * nozzle.
 */
using UnityEngine;

public class BaseCannon : MonoBehaviour
{
    public Transform nozzle;
    public BaseBullet bullet;
    public float defaultSpeed = 10f;

    public BaseBullet Fire()
    {
        if (this.nozzle == null)
        {
            this.nozzle = transform;
        }
        return Fire(nozzle.position, nozzle.forward, defaultSpeed);
    }

    public BaseBullet Fire(float speed)
    {
        if (this.nozzle == null)
        {
            this.nozzle = transform;
        }
        return Fire(nozzle.position, nozzle.forward, speed);
    }

    public BaseBullet Fire(Vector3 startPosition, Vector3 direction)
    {
        return Fire(startPosition, direction, defaultSpeed);
    }

    public BaseBullet Fire(Vector3 startPosition, Vector3 direction, float speed)
    {
        // The direction is normalized, so only speed sets the magnitude: direction (0,0,2) at
        // speed 10 gives velocity (0,0,10).
        Vector3 velocity = direction.normalized * speed;
        // The bullet spawns facing the direction; the BaseBullet is fetched from the transform the
        // pool returns.
        var instance = PoolManager.generalPool.Spawn(this.bullet.transform, startPosition, Quaternion.LookRotation(direction)).GetComponent<BaseBullet>();
        instance.Fire(velocity);

        return instance;
    }
}
