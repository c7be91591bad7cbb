/*
 * Fires every cannon at once whenever more than fireRate seconds have passed since the last
 * volley, and destroys itself on OnEnemyDeath.
 */
using UnityEngine;

public class BurstShot : MonoBehaviour
{
    public Transform turret;
    public BaseCannon[] cannons;
    public float range = 100f;
    public float fireRate = 1.0f;
    public float timeOfLastShot = 0;

    void Start()
    {
    }

    void Update()
    {
        // fireRate is the interval in seconds between volleys.
        if (Time.time - timeOfLastShot > fireRate)
        {
            foreach (var c in cannons)
            {
                c.Fire();
            }
            timeOfLastShot = Time.time;
        }
    }

    void OnEnemyDeath()
    {
        Destroy(gameObject);
    }
}
