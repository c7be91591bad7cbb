/*
 * Damager that can hit on entering and then keeps hitting whatever stays in its trigger every
 * damageInterval seconds.
 */
using UnityEngine;

public class DamageArea : LemmyDamager
{
    public float damageInterval;
    private float timeInAreaSinceDamage;
    public bool damageOnEnter = true;

    public float damageTimerFraction
    {
        // Progress toward the next tick, from 0 to about 1; a damageInterval of 0 gives infinity
        // or NaN.
        get { return timeInAreaSinceDamage/damageInterval; }
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (damageOnEnter)
        {
            DamageData dd = new DamageData();
            AverageContact(collision.contacts, ref dd);
            // Sends the opposite direction of the averaged contact normals.
            dd.Normal = -dd.Normal;
            dd.ignoreNormalPush = ignoreNormalPush;
            dd.extraPush = transform.TransformDirection(extraPushLocal);
            dd.push = this.push;
            Damage(collision.gameObject, dd);
        }
    }

    protected override void OnTriggerEnter(Collider collider)
    {
        if (damageOnEnter)
        {
            DamageData dd = new DamageData(gameObject, (collider.transform.position - transform.position).normalized, transform.TransformDirection(extraPushLocal), ignoreNormalPush);
            Damage(collider.gameObject, dd);
        }
    }

    protected virtual void OnTriggerStay(Collider collider)
    {
        // There is one timer for every collider staying inside, and it is not reset when they
        // leave.
        timeInAreaSinceDamage += Time.deltaTime;

        if (timeInAreaSinceDamage > damageInterval)
        {
            // Subtracting keeps the overshoot: interval 1 and timer 1.02 leave 0.02.
            timeInAreaSinceDamage -= damageInterval;

            DamageData dd = new DamageData(gameObject, (collider.transform.position - transform.position).normalized, transform.TransformDirection(extraPushLocal), ignoreNormalPush);
            Damage(collider.gameObject, dd);
        }
    }
}
