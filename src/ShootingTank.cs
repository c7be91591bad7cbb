/*
 * Turns a turret toward Lemmy every frame and fires its cannon when a forward ray, starting 3
 * units ahead, first hits Lemmy within range and more than fireRate seconds have passed since the
 * last shot. The object is destroyed when the enemy dies.
 */
using UnityEngine;

public class ShootingTank : MonoBehaviour
{
    public Transform turret;
    public BaseCannon cannon;
    public float range = 100;
    public float fireRate = 1;
    public float timeOfLastShot = 0;

    void Start()
    {

    }

    void Update()
    {
        turret.LookAt(Lemmy.Instance.transform);

        RaycastHit hit;
        if (Physics.Raycast(turret.transform.position + turret.transform.TransformDirection(Vector3.forward * 3), turret.transform.TransformDirection(Vector3.forward), out hit))
        {
            if (hit.collider == Lemmy.Instance.collider && Time.time - timeOfLastShot > fireRate && hit.distance < range)
            {
                cannon.Fire();
                timeOfLastShot = Time.time;
            }
        }
    }

    void OnEnemyDeath()
    {
        Destroy(gameObject);
    }
}
