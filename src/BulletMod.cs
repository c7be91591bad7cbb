/*
 * Behaviours that steer a BaseBullet by rewriting its velocity, which the bullet then applies in
 * its batched update. BulletMod exposes the bullet's fields as properties, so the bullet reference
 * set in Start must exist before a subclass uses them.
 */
using UnityEngine;

[RequireComponent(typeof (BaseBullet))]
public class BulletMod : MonoBehaviour
{
    private BaseBullet bullet;

    protected float lifetime { get { return bullet.lifetime; } set { bullet.lifetime = value; } }

    protected float lifetimeCounter { get { return bullet.lifetimeCounter; } set { bullet.lifetimeCounter = value; } }

    protected Vector3 velocity { get { return bullet.velocity; } set { bullet.velocity = value; } }

    protected bool isFlying { get { return bullet.isFlying; } set { bullet.isFlying = value; } }

    protected virtual void Start()
    {
        bullet = GetComponent<BaseBullet>();
    }
}


/// <summary>
/// Adds a sideways push that turns through a full circle every period seconds of the bullet's
/// lifetime.
/// </summary>
public class BulletMod_CorkScrew : BulletMod
{
    public float period = 1.5f;
    public float force = 4.0f;

    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {
        // Fraction of the current cycle: lifetime 2.25 with period 1.5 gives 0.75, so the angle is
        // 1.5π.
        float lifeTimePercentage = (lifetimeCounter % period) / period;
        float angle = lifeTimePercentage * (Mathf.PI * 2);

        // Turned into the bullet's frame by its current rotation.
        Vector3 f = transform.rotation * MathUtils.RadiansToXY(angle);
        Debug.DrawRay(transform.position, f * 20);
        // The push scales with deltaTime, so velocity changes by force units per second.
        velocity += f * Time.deltaTime * force;
    }
}

/// <summary>
/// Homing mod that turns the velocity toward Lemmy and changes its speed, both scaled by curves
/// sampled at the bullet's lifetime.
/// </summary>
public class BulletSearchingLemmy : BulletMod
{
    public Transform target;

    /// <summary>
    /// rotation is in degrees per seconds.
    ///  Strength of turn is constant
    /// </summary>
    public float rotation = 0f;

    /// <summary>
    /// Additional speed per second.
    /// </summary>
    public float speedUp = 0f;

    public AnimationCurve rotationByLifeTime;
    public AnimationCurve speedUpByLifeTime;

    protected override void Start()
    {
        base.Start();
        target = Lemmy.Instance.transform;
    }

    void Update()
    {
        // Picks Lemmy up again if the target is lost, and does not steer while there is none.
        if (!target && Lemmy.Instance)
        {
            target = Lemmy.Instance.transform;
        }

        if (!target)
        {
            return;
        }

        Vector3 toTarget = target.position - transform.position;

        // Largest turn allowed this frame, scaled by the rotation curve at the current lifetime.
        float rotationSpeed = rotation * Time.deltaTime * this.rotationByLifeTime.Evaluate(this.lifetimeCounter);
        // The large magnitude limit leaves the length free; only the direction of this result is
        // used.
        Vector3 turnedVelocity = Vector3.RotateTowards(velocity, toTarget, rotationSpeed, 10000);
        // New speed is the old speed plus speedUp times the curve value times deltaTime, clamped
        // at zero: speed 10, speedUp 2, curve 1 and deltaTime 0.5 give 11.
        velocity = Mathf.Clamp(velocity.magnitude + (speedUp * Time.deltaTime * this.speedUpByLifeTime.Evaluate(this.lifetimeCounter)), 0f, float.MaxValue) * turnedVelocity.normalized;
    }
}
