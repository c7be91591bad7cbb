/*
 * A boss runs a cycle of attacks on a state machine that Awake registers. From idle it jumps when
 * Lemmy comes near; the landing animation starts a pushback shock wave, which leads either to a
 * rotating bullet spiral or to a chargeup followed by a beam, chosen by lastAttackType. Losing an
 * eye during the spiral or the beam sends the boss into hurt, which ends in another jump, and an
 * eye lost in the spiral also raises the boss stage. The stage indexes the shooting settings, beam
 * settings and beam mount lists. The timed states share one countdown, timeToChangeState, which
 * each Enter sets and IsTimeToChangeState decrements.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;

public class TankBoss : FSMMecanim
{
    /// <summary>
    /// Read only when pushback ends: Beam leads to the bullet spiral, Bullets to chargeup and beam.
    /// </summary>
    public enum LastAttackType
    {
        Beam,
        Bullets,
    }

    /// <summary>
    /// Cast to int to index shootingStages, beamStages and beamMounts, so each needs an entry for
    /// every stage the boss reaches.
    /// </summary>
    public enum BossStage
    {
        Stage1,
        Stage2,
        Stage3
    }

    /// <summary>
    /// Weight of animator layer 1, applied in OnEnable.
    /// </summary>
    [Range(0, 1)]
    public float eyeBendDownAmount = 0.5f;

    //The boss starts using this stage, when he is hurt he changes to stage 2 and so forth.
    private BossStage currentBossStage = BossStage.Stage1;
    private LastAttackType lastAttackType = LastAttackType.Bullets;

    public Collider TankBossCollider;
    public PointForceField forceField;
    public ParticleSystem chargeupEffect;

    //Fsm states.
    private FSMMecanimState shootBullets;
    private FSMMecanimState chargeup;
    private FSMMecanimState shootBeam;
    private FSMMecanimState shootHoming;
    private FSMMecanimState pushBack;
    private FSMMecanimState jump;
    private FSMMecanimState idle;
    private FSMMecanimState hurt;
    private FSMMecanimState death;

    //Parameters to control the shooting stages
    public List<ShootingStageSO> shootingStages;
    public GameObject bulletGunsRoot;

    //Bullet shooting, actual bullets is combined to the BulletGuns
    readonly List<BaseCannon> cannons = new List<BaseCannon>();
    /// <summary>
    /// Bullets fired in the current spiral, kept so an eye loss can turn those still flying into
    /// pickups; cleared when the spiral ends.
    /// </summary>
    readonly List<BaseBullet> firedShots = new List<BaseBullet>(200);

    //Homing missiles
    public BaseCannon homingGun;
    /// <summary>
    /// Pooled effects, one per mount slot, created in Awake and moved onto the mounts of the
    /// current stage.
    /// </summary>
    readonly List<ParticleSystem> chargeupInstances = new List<ParticleSystem>();

    //Shooting beams
    public List<BeamStageSO> beamStages;
    public Beam beam;
    readonly List<Beam> beamInstances = new List<Beam>();

    public int scoreLifeTime = 5;

    //what mounting points should ir use.
    public List<GameObject> BeamMountsStage1 = new List<GameObject>();
    public List<GameObject> BeamMountsStage2 = new List<GameObject>();
    public List<GameObject> BeamMountsStage3 = new List<GameObject>();
    /// <summary>
    /// Mount lists per stage, filled in Awake from the three inspector lists.
    /// </summary>
    private readonly List<GameObject>[] beamMounts = new List<GameObject>[3];


    //Pushback Special Attack.
    public ShockWave PushBackObject;
    public GameObject landAfterJumpEffectObject;

    ParticleSystem landAfterJumpEffectInstance;

    public int pushBackDistance = 300;
    public int pushBackSpeed = 100;
    public int pushBackForce = 25;
    public int pushBackStartDistance = 40;
    ShockWave pushBackInstance;

    public CamControllerField CameraField;

    public float CameraFieldFadeoutSpeed = 100;

    public FabricAudioEventTrigger beamProximityRTP;

    private BaseEnemy baseEnemy;
	/// <summary>
	/// Seconds in a row that Lemmy has been closer than shootBulletsMinLemmyDistance during the
	/// spiral.
	/// </summary>
	private float shootBulletsLemmyCloseTime = 0;
    private ShootingStageSO activeShootingStage;
    private BeamStageSO activeBeamStage;

    //State execution variables
    float timeToChangeState = -1;
    /// <summary>
    /// Shot countdown set and decremented by the spiral and read by the homing state.
    /// </summary>
    float timeToShoot = -1;
    private float currentPushbackDistance;

    /// <summary>
    /// Pools are sized to the longest mount list across stages, so chargeup and beam can index them
    /// by mount position in any stage.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        shootBullets = AddStateToList("spiral", ShootBulletsLateUpdate, ShootBulletsEnter, ShootBulletsExit);
       
        chargeup = AddStateToList("chargeup", ChargeupUpdate, ChargeupEnter);

        shootBeam = AddStateToList("beam", ShootBeamLateUpdate, ShootBeamEnter, ShootBeamExit);

        shootHoming = AddStateToList("homing", ShootHomingUpdate);
        shootHoming.onEnterState = ShootHomingEnter;

        pushBack = AddStateToList("pushback", PushBackUpdate, PushBackEnter, PushbackExit);
        
        jump = AddStateToList("jump", JumpUpdate, JumpEnter);
       
        idle = AddStateToList("idle", IdleUpdate, IdleEnter);
        hurt = AddStateToList("hurt");
        // Hurt has no update; it ends through OnStateEnded, which goes to jump.
        hurt.OnStateEnded += HurtOnStateEnded;

        death = AddStateToList("death", DeathUpdate, DeathEnter);
        
        //State Parameters
        cannons.AddRange(bulletGunsRoot.GetComponentsInChildren<BaseCannon>());

        baseEnemy = GetComponent<BaseEnemy>();

        beamMounts[0] = BeamMountsStage1;
        beamMounts[1] = BeamMountsStage2;
        beamMounts[2] = BeamMountsStage3;

        // Parented to the boss's parent, so the boss's own turning does not rotate the shock wave.
        pushBackInstance = Instantiate(PushBackObject);
        pushBackInstance.transform.parent = transform.parent;
        pushBackInstance.transform.localRotation = Quaternion.identity;
        pushBackInstance.transform.rotation = transform.parent.rotation;

        landAfterJumpEffectInstance = Instantiate(landAfterJumpEffectObject).GetComponentInChildren<ParticleSystem>();
        // The effect's parent object is reparented, and JumpEnter moves that parent rather than
        // the particle system.
        landAfterJumpEffectInstance.transform.parent.parent = transform.parent;

        int max = 0;

        foreach (var list in beamMounts)
        {
            max = Mathf.Max(max, list.Count);
        }

        for (int i = 0; i < max; i++)
        {
            var particle = Instantiate(chargeupEffect);
            chargeupInstances.Add(particle);
            particle.transform.parent = transform.parent;

            var b = Instantiate(beam);
            beamInstances.Add(b);
            b.transform.parent = transform.parent;
        }
        
        // Kept off until pushback enables it.
        forceField.enabled = false;
        
        // Starts in idle at Stage1 with Bullets as the last attack.
        StartBoss();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
       
        if (animator != null)
        {
            animator.SetLayerWeight(1,eyeBendDownAmount);
        }
    }

    /// <summary>
    /// Only the spiral and beam react with a state change; in every state the boss turns invincible
    /// and the lost eye's skinned mesh is hidden, until idle is entered or pushback ends.
    /// </summary>
    void OnEyeContainerEyeLoss(EnemyEyeContainer container)
    {
        if (currentState == shootBullets)
        {
            ShootBulletsOnEyeLoss();
        }
        else if (currentState == shootBeam)
        {
            ShootBeamOnEyeLoss();
        }

        baseEnemy.SetInvincible(true);

        var renderer = container.GetComponentInChildren<SkinnedMeshRenderer>();
        renderer.enabled = false;

        var eyeParticle = container.GetComponentInChildren<ParticleSystem>();
        if (eyeParticle)
        {
            eyeParticle.Play();
        }
    }

    void OnEnemyDeath()
    {
        ChangeState(death);
    }

    void IdleEnter()
    {
        baseEnemy.SetInvincible(false);
    }

    /// <summary>
    /// Turns toward Lemmy at up to 450 degrees per second and jumps once Lemmy is within 150 units,
    /// compared as squared distances (22500).
    /// </summary>
    void IdleUpdate(float deltaTime)
    {
        FaceLemmy(deltaTime, 450);

        float sqrDistance = (Lemmy.Transform.position - transform.position).sqrMagnitude;
        if (sqrDistance < FloatExtensions.Squared(150))
        {
            ChangeState(jump);
        }
    }

    void HurtOnStateEnded()
    {
        ChangeState(jump);
    }

   #region ShootBullets

    /// <summary>
    /// The first volley waits one fire interval, e.g. 0.25 s for a rateOfFire of 4.
    /// </summary>
    void ShootBulletsEnter()
    {
        activeShootingStage = shootingStages[(int)currentBossStage];

        timeToChangeState = activeShootingStage.duration;
        timeToShoot = 1 / activeShootingStage.rateOfFire;
        shootBulletsLemmyCloseTime = 0;
    }

    void ShootBulletsLateUpdate(float deltaTime)
    {
        // t is the used fraction of the stage duration, e.g. 2.5 s left of 10 gives 0.75; it
        // drives both the gun rotation curve and the on/off shooting pattern.
        var t = 1 - timeToChangeState / activeShootingStage.duration;

        bulletGunsRoot.transform.localRotation = Quaternion.AngleAxis(activeShootingStage.rotationCurve.Evaluate(t) * activeShootingStage.rotationScale, Vector3.up);

        Vector3 dirToLemmy = Lemmy.Transform.position - transform.position;
        dirToLemmy.y = 0;

        var distance = dirToLemmy.magnitude;
        dirToLemmy /= distance;

        timeToShoot -= deltaTime;

        // A due volley fires only if Lemmy is beyond the minimum distance and the pattern is above
        // 0.1; the timer reloads only in the far case, so while Lemmy is close it stays negative
        // and fires on the first frame Lemmy is far again.
        if (timeToShoot < 0)
        {
            if (shootBulletsMinLemmyDistance < distance)
            {
                if (activeShootingStage.shootingPattern.Evaluate(t) > 0.1f)
                {
                    // Each cannon under bulletGunsRoot fires once per volley.
                    foreach (var cannon in cannons)
                    {
                        var b = cannon.Fire(activeShootingStage.bulletSpeed);
                        b.lifetime = activeShootingStage.bulletLifetime;
                        firedShots.Add(b);
                    }
                }
                
                timeToShoot = 1 / activeShootingStage.rateOfFire;
            }
        }

        // Lemmy must stay close for more than shootBulletsPushbackIfCloseAfter seconds in a row (3
        // by default) to force a jump; stepping away resets the count.
        if (distance < shootBulletsMinLemmyDistance)
        {
            shootBulletsLemmyCloseTime += deltaTime;

            if (shootBulletsLemmyCloseTime > shootBulletsPushbackIfCloseAfter)
            {
                ChangeState(jump);
            }
        }
        else
        {
            shootBulletsLemmyCloseTime = 0;
        }

        // Time alone never ends the spiral: the timer reloads each duration, so t wraps to 0 and
        // the curves repeat.
        if (IsTimeToChangeState(deltaTime))
        {
            timeToChangeState = activeShootingStage.duration;
        }

        // Lemmy more than shootBulletsMaxLemmyAngle degrees off the boss's forward on the
        // horizontal plane also ends the spiral with a jump.
        float angle = Vector3.Angle(dirToLemmy, transform.forward);

        if (angle > shootBulletsMaxLemmyAngle)
        {
            ChangeState(jump);
        }
    }

    [Range(0, 180)]
    public float shootBulletsMaxLemmyAngle = 90;
    public float shootBulletsMinLemmyDistance = 60;
    public float shootBulletsPushbackIfCloseAfter = 3;

    /// <summary>
    /// Recording Bullets makes the pushback after the coming jump pick chargeup and beam; in-flight
    /// bullets become pickups before hurt is entered.
    /// </summary>
    void ShootBulletsOnEyeLoss()
    {
        lastAttackType = LastAttackType.Bullets;
        // Stops at the last stage: an eye lost in Stage3 keeps the boss in Stage3.
        if (currentBossStage < BossStage.Stage3)
            currentBossStage++;
        ConvertBulletsToPickups();
        ChangeState(hurt);
    }

    /// <summary>
    /// Resets the guns' rotation and forgets the fired bullets without despawning them.
    /// </summary>
    void ShootBulletsExit()
    {
        bulletGunsRoot.transform.localRotation = Quaternion.identity;
        firedShots.Clear();
    }
    #endregion

    #region Chargeup
    /// <summary>
    /// Beam follows after a fixed 2 seconds, with one pooled effect playing on each mount of the
    /// current stage.
    /// </summary>
    void ChargeupEnter()
    {
        timeToChangeState = 2;
        var mounts = beamMounts[(int)currentBossStage];
        for (int i = 0; i < mounts.Count; i++)
        {
            var particle = chargeupInstances[i];
            particle.transform.parent = mounts[i].transform;
            particle.transform.localPosition = Vector3.zero;
            // LookRotation of forward is the identity, so each effect points along its mount's
            // forward.
            particle.transform.localRotation = Quaternion.LookRotation(Vector3.forward);
            particle.transform.localScale = Vector3.one;
            particle.Play();
        }
    }

    void ChargeupUpdate(float deltaTime)
    {
        if (IsTimeToChangeState(deltaTime))
        {
            ChangeState(shootBeam);
        }
    }
    #endregion

    #region Shoot beam

    void ShootBeamEnter()
    {
        activeBeamStage = beamStages[(int)currentBossStage];
        timeToChangeState = activeBeamStage.duration;

        var mounts = beamMounts[(int)currentBossStage];

        for (int i = 0; i < mounts.Count; i++)
        {
            var b = beamInstances[i];
            b.transform.parent = mounts[i].transform;
            b.transform.localPosition = Vector3.zero;
            b.transform.localRotation = Quaternion.LookRotation(Vector3.forward);
            
            b.transform.localScale = Vector3.one;
            b.Fire();
        }
    }

    void ShootBeamLateUpdate(float deltaTime)
    {
        var t = 1 - timeToChangeState / activeBeamStage.duration;

        // The clamped curve value times rotationSpeedScale is the turn speed in degrees per
        // second, e.g. 0.5 times 60 turns 30 degrees per second.
        FaceLemmy(deltaTime, Mathf.Clamp01(activeBeamStage.rotationCurve.Evaluate(t)) * activeBeamStage.rotationSpeedScale);

        if (IsTimeToChangeState(deltaTime))
        {
            lastAttackType = LastAttackType.Beam;
            ChangeState(jump);
        }

        // Passes t to the audio trigger only when one is assigned.
        if (beamProximityRTP != null)
        {
            beamProximityRTP.PostRTP(t, gameObject);
        }
    }

    /// <summary>
    /// Unlike the spiral, a beam eye loss keeps the stage; recording Beam makes the next pushback
    /// lead to the spiral.
    /// </summary>
    void ShootBeamOnEyeLoss()
    {
        lastAttackType = LastAttackType.Beam;  
        ChangeState(hurt);
    }

    /// <summary>
    /// Stops every pooled beam, including any not mounted this stage.
    /// </summary>
    void ShootBeamExit()
    {
        foreach (var b in beamInstances)
        {
            b.Stop();
        }
    }
    #endregion 

    #region Shoot homing objects

    public float shootHomingDelay = 5;
    public float shootHomingStageDuration = 5;

    void ShootHomingEnter()
    {
        timeToChangeState = shootHomingStageDuration;
    }

    void ShootHomingUpdate(float deltaTime)
    {
        FaceLemmy(deltaTime, 200);

        // Reads the shared timeToShoot, which ShootHomingEnter does not reset, so the first
        // missile waits on whatever value the timer holds.
        if (timeToShoot < 0)
        {
            homingGun.Fire(homingGun.transform.position, homingGun.transform.forward);
            timeToShoot = shootHomingDelay;
        }

        if (IsTimeToChangeState(deltaTime))
        {
        }
    }
    #endregion

    #region Pushback move

    [Range(0, 90)]
    public int pushBackAngle = 25;

    /// <summary>
    /// Lasts pushBackDistance divided by pushBackSpeed, 300/100 = 3 s with the defaults; the force
    /// field starts at radius 1.
    /// </summary>
    void PushBackEnter()
    {
        pushBackInstance.transform.position = transform.position;
        timeToChangeState = pushBackDistance / (float)pushBackSpeed;
        pushBackInstance.Fire(pushBackSpeed, pushBackDistance, pushBackStartDistance);
        currentPushbackDistance = pushBackStartDistance;
        forceField.radius = 1;
        forceField.enabled = true;
    }

    void PushBackUpdate(float deltaTime)
    {
        // The radius starts at pushBackStartDistance and grows by pushBackSpeed per second, e.g.
        // 40 + 100 * 1.5 = 190 after 1.5 s, reaching 340 by the end of 3 s.
        currentPushbackDistance += deltaTime*pushBackSpeed;
        forceField.radius = currentPushbackDistance;

        Vector3 toLemmy = Lemmy.Instance.transform.position - transform.position;
        float sqrDistanceToLemmy = toLemmy.sqrMagnitude;
        // While Lemmy is inside the radius, ReleaseAllTentacles is sent on every frame.
        if (sqrDistanceToLemmy < FloatExtensions.Squared(currentPushbackDistance))
        {
            MessageSystem.Send(default(ReleaseAllTentacles));
        }

        FaceLemmy(deltaTime, 180);

        if (IsTimeToChangeState(deltaTime))
        {
            if (lastAttackType == LastAttackType.Beam)
                ChangeState(shootBullets);
            else
                ChangeState(chargeup);
        }
    }

    /// <summary>
    /// Also ends the invincibility started by an eye loss.
    /// </summary>
    void PushbackExit()
    {
        forceField.radius = 1;
        forceField.enabled = false;
        baseEnemy.SetInvincible(false);
    }

    #endregion

    #region Jump
    int pushbackHash;
    /// <summary>
    /// Plays the landing effect at the boss's position; pushbackHash is the full-path hash of the
    /// base layer's land state.
    /// </summary>
    void JumpEnter()
    {
        pushbackHash = Animator.StringToHash("Base Layer.land");
        landAfterJumpEffectInstance.transform.parent.position = transform.position;
        landAfterJumpEffectInstance.transform.parent.localRotation = Quaternion.identity;
        landAfterJumpEffectInstance.Play();
    }

    void JumpUpdate(float deltaTime)
    {
        FaceLemmy(deltaTime, 450);
        // The jump lasts until the animator reaches land, not a timer.
        if (animator.GetCurrentAnimatorStateInfo(0).nameHash == pushbackHash)
        {
            ChangeState(pushBack);
        }
    }

    #endregion

    #region Death
    void DeathEnter()
    {
        TankBossCollider.enabled = false;
    }

    void DeathUpdate(float deltaTime)
    {
        // Fades the camera field weight at CameraFieldFadeoutSpeed per second and clamps it at 0.
        if (CameraField.weight > 0)
        {
            CameraField.weight -= deltaTime * CameraFieldFadeoutSpeed;
            if (CameraField.weight < 0)
            {
                CameraField.weight = 0;
            }
        }
    }
    #endregion

    //Utility functions

    bool IsTimeToChangeState(float deltaTime)
    {
        // The countdown advances only on frames where the active state calls this.
        timeToChangeState -= deltaTime;
        return timeToChangeState < 0;
    }

    public Vector3 toLemmey;
    /// <summary>
    /// Works in the parent's space, flattened so the boss only yaws about the parent's up;
    /// rotationSpeed is the most degrees turned per second.
    /// </summary>
    void FaceLemmy(float deltaTime, float rotationSpeed)
    {
        toLemmey = Lemmy.Transform.position - transform.position;
        toLemmey = transform.parent.InverseTransformDirection(toLemmey);
        toLemmey.y = 0;

        Quaternion newRot = Quaternion.LookRotation(toLemmey, Vector3.up);

        Quaternion rot = Quaternion.RotateTowards(transform.localRotation, newRot, deltaTime * rotationSpeed);

        transform.localRotation = rot;
    }

    /// <summary>
    /// Only shots still flying become score pickups at their position, each lasting scoreLifeTime.
    /// </summary>
    void ConvertBulletsToPickups()
    {
        foreach (var shot in firedShots)
        {
            if (shot.isFlying)
            {
                ElvaRen.Tentacles2Touch.PickupSpawningHandler.SpawnPopInSectionScorePickup(shot.transform.position, transform.parent.rotation, scoreLifeTime);
                shot.Despawn();
            }
        }
    }
    //End of Utility functions

    void StartBoss()
    {
        // Resetting to Bullets means the first pushback leads to chargeup and beam.
        lastAttackType = LastAttackType.Bullets;
        currentBossStage = BossStage.Stage1;
        ChangeState(idle);
    }
}
