/*
 * Pooled projectile that BaseBulletBatcher moves each frame through BatchUpdate, rather than an
 * Update of its own. Fire sets the velocity, resets the lifetime count, posts the spawn audio and
 * adds the bullet to the shared ActiveBullets list. BatchUpdate then ages the bullet, moves it,
 * linecasts for walls and checks Lemmy's distance against Radius. Every way a bullet ends goes
 * through Despawn, which takes it off the list and returns it to the pool: timeout, wall hit,
 * Lemmy hit, or an outside Explode call through IBombTarget.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using System.Collections.Generic;

public class BaseBullet : BatchedBehavior<BaseBulletBatcher, BaseBullet>, IBombTarget
{
    /// <summary>
    /// Shared by all bullets; 100 is only the starting capacity.
    /// </summary>
    static readonly List<BaseBullet> activeBullets = new List<BaseBullet>(100);
    /// <summary>
    /// Bomb interface entry: explodes the bullet and reports 0.
    /// </summary>
    int IBombTarget.Explode() { Explode(); return 0; }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public static List<BaseBullet> ActiveBullets { get { return activeBullets; } }

    public LayerMask wallsToHit;
    public ParticleSystem explosion;
    /// <summary>
    /// -1 means no time limit; any other value is the number of seconds before Despawn.
    /// </summary>
    public float lifetime = -1;

    [System.NonSerialized]
    public float lifetimeCounter;
    [System.NonSerialized]
    public Vector3 velocity = Vector3.zero;
    [System.NonSerialized]
    public bool isFlying;

    /// <summary>
    /// Cached in Awake; this hides the inherited transform member of the same name.
    /// </summary>
    Transform transform;
    Rigidbody rigidbody;

    public FabricAudioEventTrigger instantiateAudioEvent;
    public FabricAudioEventTrigger timeoutAudioEvent;
    public FabricAudioEventTrigger destroyAudioEvent;

    public float Radius = 5.0f;

    void Awake()
    {
        this.transform = base.transform;
        this.rigidbody = GetComponent<Rigidbody>();
    }

    public void Fire(Vector3 startPosition, Vector3 velocity)
    {
        transform.position = startPosition;
        Fire(velocity);
    }

    public void Fire(Vector3 velocity)
    {
        this.velocity = velocity;
        lifetimeCounter = 0;

        // A dynamic rigidbody is stopped and has gravity turned off so that BatchUpdate can drive
        // it. A kinematic or missing rigidbody is moved by setting the position directly.
        if (rigidbody)
        {
            if (!rigidbody.isKinematic)
            {
                this.rigidbody.useGravity = false;
                this.rigidbody.velocity = Vector3.zero;
            }
        }

        isFlying = true;

        instantiateAudioEvent.PostEvent(this.gameObject);
        ActiveBullets.Add(this);
    }

    public void BatchUpdate(float deltaTime, ref Vector3 lemmyPosition)
    {
        lifetimeCounter += deltaTime;
        // Lifetime is checked before the flying test, so it counts up whether or not the bullet is
        // flying; with lifetime 3 it despawns on the first frame the counter passes 3.
        if (lifetime != -1 && lifetimeCounter > lifetime)
        {
            Despawn();
            return;
        }

        if (isFlying)
        {
            Vector3 start = transform.position;
            // Without a rigidbody, or with a kinematic one, the position steps by velocity times
            // deltaTime; for example, velocity (0,0,10) at deltaTime 0.02 moves the bullet 0.2
            // units.
            if (!this.rigidbody || this.rigidbody.isKinematic)
            {
                transform.position = start + velocity * deltaTime;
            }
            else if (!this.rigidbody.useGravity)
            {
                this.rigidbody.velocity = velocity;
            }
            transform.rotation = Quaternion.LookRotation(velocity);

            // Raycast against walls
            RaycastHit info;
            // A zero mask skips the wall test; otherwise the line runs from the start of this
            // frame's step to the current position.
            if (wallsToHit != 0 && (Physics.Linecast(start, transform.position, out info, wallsToHit)))
            {
                Explode(info.point, transform.rotation);
                return;
            }

            // Direct hit to Lemmy
            Vector3 distance = transform.position - lemmyPosition;
            // Squared distances are compared, so an offset of (3,4,0) gives sqrMagnitude 25.
            if (distance.sqrMagnitude < this.Radius.Squared())
            {
                // The normal points from Lemmy toward the bullet, and push is raised to 1000
                // before sending.
                DamageData dd = new DamageData(this.gameObject, distance.normalized, 1.0f);
                dd.push = 1000.0f;
                BaseDamager.DamageFromTo(this.gameObject, Lemmy.Instance.gameObject, dd);
                Explode();
            }
        }
    }

    /// <summary>
    /// Explode also ends here, so the timeout audio posts on explosions too, after the destroy
    /// audio.
    /// </summary>
    public void Despawn()
    {
        ActiveBullets.RemoveSwapLast(this);
        isFlying = false;
        timeoutAudioEvent.PostEvent(this.gameObject);
        PoolManager.generalPool.Despawn(this.transform);
    }

    public void Explode()
    {
        Explode(transform.position, transform.rotation);
    }

    void Explode(Vector3 position, Quaternion rotation)
    {
        // With no explosion effect set, the destroy audio is skipped as well and the bullet simply
        // despawns.
        if (explosion != null)
        {
            destroyAudioEvent.PostEvent(this.gameObject);
            PoolManager.generalPool.Spawn(explosion, position, rotation);
        }
        Despawn();
    }
}
