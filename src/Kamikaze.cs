/*
 * Runs a suicide enemy that wanders around the point where it went idle, picking random targets
 * within idleMoveRadius and turning away from walls close ahead. When Lemmy is visible within
 * attackDistance, it goes angry and homes in. Inside kamikazeDistance + suicideDistance it
 * switches to suicide, and inside suicideDistance it calls DamageLemmyExplosion. Being out of
 * sight for over a second sends angry or suicide back to idle. The update callbacks only steer and
 * set moveDirection, speedMultiplier and slowDownMovement, while BatchUpdate applies the
 * translation. Late-update callbacks aim a head bone at Lemmy and mirror it on the tail bone.
 */
using UnityEngine;

public class Kamikaze : BasicEnemyBehaviour
{
    public Transform lookAtLemmyBone, tailBone;
    public Vector3 tailLowerRotationLimit, tailUpperRotationLimit;

    public FSMState idle;
    public FSMState angry;
    public FSMState suicide;
    public FSMState exploding;
    public BaseEnemy baseEnemy;

    [Range(0.0f, 300.0f)]
    public float attackDistance = 125.0f;
    [Range(0.0f, 300.0f)]
    public float kamikazeDistance = 20.0f;
    [Range(0.0f, 10.0f)]
    public float moveSpeed = 15.0f;
    [Range(0.0f, 10.0f)]
    public float turnSpeed = 3.0f;
    // suicide speed multiplier
    [Range(0.0f, 10.0f)]
    public float attackSpeedMultipier = 3.0f;
    [Range(0.0f, 100.0f)]
    public float idleMoveRadius = 25.0f;
    public float deathAnimationDuration = 0.5f;

    private bool slowDownMovement = false, approachingLemmy = false;
    private float lemmyOutOfSightTime = 0.0f;
    private float slowDownFactor, speedMultiplier;
    private float timeSinceLastTarget = 0.0f;
    private float timeSinceLastTurnAround = 0.0f;
    private Quaternion idleTargetRotation;
    private Quaternion prevTailRotation;
    private Vector3 basePosition;
    private Vector3 idleTargetPosition;
    private Vector3 lastDirToLemmy;
    private Vector3 moveDirection;

    public override string[] GetStateNameList()
    {
        return new string[] { idle.name, angry.name, suicide.name, exploding.name };
    }

    protected override void Start()
    {
        base.Start();

        // Gives the idle slerp a random heading to turn toward before the first target is picked.
        idleTargetRotation = Random.rotation;

        idle = AddStateToList(string.IsNullOrEmpty(idle.name) ? "idle" : idle.name, IdleUpdate);
        // The += adds to whatever callbacks the state already carries, so a state can run several
        // late-update handlers in turn.
        idle.onEnterState += OnEnterNormal;
        idle.onLateUpdateState += ControlTail;

        angry = AddStateToList(string.IsNullOrEmpty(angry.name) ? "angry" : angry.name, AngryUpdate);
        angry.onEnterState += OnAttackLemmyEnter;
        angry.onExitState += OnAttackLemmyExit;
        angry.onLateUpdateState += LookAtLemmy;
        angry.onLateUpdateState += ControlTail;

        // SuicideExit clears the animation layer weight that SuicideUpdate raises.
        suicide = AddStateToList(string.IsNullOrEmpty(suicide.name) ? "suicide" : suicide.name,
            SuicideUpdate, null, SuicideExit);
        suicide.onLateUpdateState += LookAtLemmy;
        suicide.onLateUpdateState += ControlTail;

        exploding = AddStateToList(string.IsNullOrEmpty(exploding.name) ? "exploding" : exploding.name,
                  OnExplodingUpdate);
        // Plain assignment here replaces any handler already attached, unlike the += used for the
        // other states.
        exploding.onEnterState = OnExplodingEnter;
        exploding.onExitState = OnExplodingExit;

        ChangeState(idle);
    }

    void LookAtLemmy(float deltaTime)
    {
        if (lookAtLemmyBone == null)
            return;

        Quaternion rot = Quaternion.LookRotation(lemmyTransform.position - lookAtLemmyBone.position, thisTransform.up);

        // A lerp factor of 1.0 returns rot itself, so the bone snaps to face Lemmy every frame.
        lookAtLemmyBone.rotation = Quaternion.Lerp(lookAtLemmyBone.rotation, rot, 1.0f);
    }

    void ControlTail(float deltaTime)
    {
        // Both bones are required because the tail copies the head bone's negated local angles; a
        // head at (10, 20, 0) gives a tail of (-10, -20, 0).
        if (tailBone == null || lookAtLemmyBone == null)
            return;

        // correct the rotation of the tail
        tailBone.rotation = prevTailRotation;

        // Needs lookAtLemmyBone, which is checked for null above.
        tailBone.localEulerAngles = lookAtLemmyBone.localEulerAngles * -1;

        // Stored so the next call starts from this frame's tail rotation.
        prevTailRotation = tailBone.rotation;
    }

    void OnEnterNormal()
    {
        basePosition = thisTransform.position;
    }

    void IdleUpdate(float deltaTime)
    {
        // first, check if Lemmy is visible or not
        Vector3 lemmyPosition = lemmyTransform.position;
        Vector3 myPosition = thisTransform.position;
        timeSinceLastTurnAround += deltaTime;

        timeSinceLastTarget += deltaTime;
        // A new wander target is picked every 1 / (moveSpeed * 0.1) seconds, for example about
        // 0.67 seconds at moveSpeed 15. At moveSpeed 0 the interval is infinite, so no new target
        // is picked.
        if (timeSinceLastTarget > 1.0f / (moveSpeed*0.1f))
        {
            // The target is a random point within an idleMoveRadius sphere around basePosition, so
            // wandering stays tied to where idle began.
            idleTargetPosition = basePosition + UnityEngine.Random.insideUnitSphere*idleMoveRadius;
            idleTargetRotation = Quaternion.LookRotation(idleTargetPosition - myPosition, thisTransform.up);
            timeSinceLastTarget = 0.0f;
        }

        bool shouldSlowDown = false;

        int layerMask = TweakableData.allWalls;
        // A wall between the enemy and Lemmy means Lemmy is hidden, so only wall avoidance runs. A
        // clear line allows the attack check instead.
        if (Physics.Linecast(myPosition, lemmyPosition, layerMask))
        {
            RaycastHit hitInfo;

            // At most once per second, a 10 unit forward ray checks for walls. A hit closer than 3
            // units sends the target 10 units behind and slows the enemy down.
            if (timeSinceLastTurnAround > 1.0f && Physics.Raycast(myPosition, thisTransform.forward, out hitInfo, 10.0f, layerMask))
            {
                if (hitInfo.distance < 3.0f)
                {
                    shouldSlowDown = true;
                    idleTargetPosition = myPosition - thisTransform.forward*10.0f;
                    idleTargetRotation = Quaternion.LookRotation(idleTargetPosition - myPosition, thisTransform.up);
                    timeSinceLastTarget = 0.0f;
                    timeSinceLastTurnAround = 0.0f;
                }
            }
        }
        else
        {
            Vector3 toLemmy = lemmyPosition - myPosition;
            float sqrDist = toLemmy.sqrMagnitude;

            // Squared comparison: with attackDistance 125 the threshold is 15625.
            if (sqrDist <= FloatExtensions.Squared(attackDistance))
            {
                ChangeEnemyState(angry);
            }
        }

        slowDownMovement = shouldSlowDown;
        moveDirection = thisTransform.forward;
        speedMultiplier = 1.0f;

        // Turns toward the idle target by a deltaTime fraction each frame, so the heading eases in
        // rather than snapping.
        thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, idleTargetRotation, deltaTime);
    }

    void OnAttackLemmyEnter()
    {
    }

    bool IsLemmyInSight()
    {
        // check if Lemmy is visible or not
        int layerMask = TweakableData.allWalls;
        if (!Physics.Linecast(thisTransform.position, lemmyTransform.position, layerMask))
        {
            return true;
        }
        return false;
    }

    float MoveTowardsLemmy(bool isLemmyInSight, float deltaTime)
    {
        Vector3 dirToLemmy = lemmyTransform.position - thisTransform.position;
        float dist = dirToLemmy.magnitude;
        dirToLemmy /= dist;
        float angle = Vector3.Angle(dirToLemmy, lastDirToLemmy);
        // The new direction is blended back toward last frame's direction by a factor that grows
        // with the change in angle and is capped at 0.8. This damps sudden swings when Lemmy moves
        // quickly.
        float lerpFactor = Mathf.Clamp(angle * deltaTime * 3.0f, 0.0f, 0.8f);
        dirToLemmy = Vector3.Lerp(dirToLemmy, lastDirToLemmy, lerpFactor);
        dirToLemmy.Normalize();

        slowDownMovement = !isLemmyInSight;

        moveDirection = thisTransform.forward;
        // Angry and suicide both move at attackSpeedMultipier times the base speed, for example 15
        // * 3 = 45 units per second at full factor.
        speedMultiplier = attackSpeedMultipier;

        Quaternion rot = Quaternion.LookRotation(dirToLemmy, MainCamera.Instance.InputCam.transform.up);
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, rot, deltaTime * turnSpeed);

        lastDirToLemmy = dirToLemmy;

        return dist;
    }

    void AngryUpdate(float deltaTime)
    {
        bool isLemmyInSight = IsLemmyInSight();
        if (isLemmyInSight)
        {
            lemmyOutOfSightTime = 0.0f;
        }
        else
        {
            lemmyOutOfSightTime += deltaTime;
        }

        // Returns before moving, so a frame that asks for idle does no homing. If the 0.2 second
        // guard rejects the change, the enemy simply stays put that frame.
        if (lemmyOutOfSightTime > 1.0f)
        {
            ChangeEnemyState(idle);
            return;
        }

        float dist = MoveTowardsLemmy(isLemmyInSight, deltaTime);

        // Suicide starts kamikazeDistance beyond the explosion radius, so the enemy crosses that
        // band while the suicide animation layer fades in.
        if (dist < kamikazeDistance + suicideDistance)
        {
           if (!approachingLemmy)
            {
                approachingLemmy = true;
            }

            ChangeEnemyState(suicide);
        }
    }

    void OnAttackLemmyExit()
    {
    }

    void SuicideUpdate(float deltaTime)
    {
        bool isLemmyInSight = IsLemmyInSight();
        if (isLemmyInSight)
        {
            lemmyOutOfSightTime = 0.0f;
        }
        else
        {
            lemmyOutOfSightTime += deltaTime;
        }

        if (lemmyOutOfSightTime > 1.0f)
        {
            ChangeEnemyState(idle);
            return;
        }

        float dist = MoveTowardsLemmy(isLemmyInSight, deltaTime);

        if (dist < suicideDistance)
        {
            Vector3 forceDir = lemmyTransform.position - thisTransform.position;
            // The force direction is the raw offset to Lemmy, not normalized, so its length is the
            // current distance.
            DamageLemmyExplosion(forceDir);
        }

        // Layer 1 weight rises from 0 at kamikazeDistance or beyond to 1 at Lemmy's position; with
        // 20 and a distance of 5 it is 0.75.
        float newVal = 1 - dist / (kamikazeDistance);
        newVal = Mathf.Clamp01(newVal);
        animator.SetLayerWeight(1, newVal);
    }

    void SuicideExit()
    {
        // Resets the layer so the suicide blend does not persist after returning to idle.
        animator.SetLayerWeight(1, 0.0f);
    }

    void OnEnemyDeath()
    {
        ChangeState(exploding, deathAnimationDuration);
    }

    void OnExplodingEnter()
    {
    }

    void OnExplodingUpdate(float deltaTime)
    {
    }

    void OnExplodingExit()
    {
        PoolManager.generalPool.Spawn(deathParticles, thisTransform.position, thisTransform.rotation);
        Destroy(gameObject);
    }

    protected override void ChangeEnemyState(FSMState newState)
    {
        // Any change requested within the first 0.2 seconds of the current state is ignored. This
        // applies to every caller in this class and keeps rapid flips between states from taking
        // effect.
        if(currentState.stateTime < 0.2f)
            return;

        base.ChangeEnemyState(newState);
    }

    public override void BatchUpdate()
    {
        base.BatchUpdate();

        if (slowDownMovement)
            slowDownFactor = Mathf.Lerp(slowDownFactor, 0.0f, Time.deltaTime * 3.0f);
        else
            slowDownFactor = Mathf.Lerp(slowDownFactor, 1.0f, Time.deltaTime * 3.0f);

        // In idle, with moveSpeed 15 and multiplier 1, the enemy travels 15 units per second at
        // full slowDownFactor.
        thisTransform.position += moveDirection * (moveSpeed * speedMultiplier * slowDownFactor * Time.deltaTime);
    }
}
