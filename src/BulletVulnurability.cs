/*
 * Makes a bullet explode when it receives a TakeDamage message carrying enemy damage data.
 */
using UnityEngine;

[RequireComponent(typeof (BaseBullet))]
public class BulletVulnurability : MonoBehaviour
{
    private BaseBullet baseBullet;

    private void Start()
    {
        baseBullet = this.GetComponent<BaseBullet>();
    }

    private void TakeDamage(EnemyDamageData damageData)
    {
        this.baseBullet.Explode();
    }
}
