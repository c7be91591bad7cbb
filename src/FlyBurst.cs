/*
 * Runs a flying enemy that bobs in place while idle, turns toward Lemmy once a wall linecast is
 * clear, and fires fans of shots from cannonDummy. In the angry state, it goes to shoot when
 * secondsBetweenShots have passed since the last volley, or back to idle after more than a second
 * out of sight. The shoot state fires one volley and returns to angry stateDelayAfterShotSec
 * later. The update callbacks only set rotation and moveDirection, and BatchUpdate applies the
 * translation each frame. On death, exploding runs for deathAnimationDuration, and its exit spawns
 * particles and destroys the object.
 */
using UnityEngine;

public class FlyBurst : BasicEnemyBehaviour
{
    public Transform cannonDummy = null;

    public FSMState idle;
    public FSMState angry;
    public FSMState shoot;
    public FSMState exploding;
    public BaseEnemy baseEnemy;

    [Range(0.0f, 20.0f)]
    public float rotateSpeed = 1.0f;
    [Range(0.0f, 20.0f)]
    public float attackSpeed = 9.0f;
    [Range(1.0f, 30.0f)]
    public float secondsBetweenShots = 2.0f;
    [Range(5.0f, 120.0f)]
    public float degreesBetweenShots = 15.0f;
    [Range(1, 30)]
    public int shotCount = 7;
    [Range(0.0f, 3.0f)]
    public float delayShotSec = 1.0f;
    [Range(0.0f, 3.0f)]
    public float stateDelayAfterShotSec = 0.5f;
    public float deathAnimationDuration = 0.5f;

    private bool slowDownMovement = false;
    private BaseCannon cannon;
    private float lemmyOutOfSightTime = 0.0f;
    private int idleTargetDirection = 1;
    private float slowDownFactor, speedMultiplier;
    private float stateChangeTime = 0.0f;
    private float lastIdleTargetPositionTime = 0.0f;
    private float lastShotTime = 0.0f;
    private Vector3 basePosition;
    private Vector3 lastDirToLemmy;
    private Vector3 moveDirection;
    int damageHash;

    public override string[] GetStateNameList()
    {
        return new string[] { idle.name, angry.name, shoot.name, exploding.name };
    }

    protected override void Start()
    {
        base.Start();

        cannon = GetComponent<BaseCannon>();

        // An empty inspector name falls back to a default label, and the state returned by
        // AddStateToList replaces the serialized field.
        idle = AddStateToList(string.IsNullOrEmpty(idle.name) ? "idle" : idle.name,
            IdleLateUpdate, OnEnterIdle);
        angry = AddStateToList(string.IsNullOrEmpty(angry.name) ? "angry" : angry.name,
            AngryLateUpdate, OnAttackLemmyEnter);

        shoot = AddStateToList(string.IsNullOrEmpty(shoot.name) ? "shoot" : shoot.name, ShootLateUpdate);

        exploding = AddStateToList(string.IsNullOrEmpty(exploding.name) ? "exploding" : exploding.name,
                  null, null, OnExplodingExit);

        damageHash = Animator.StringToHash("damage.damage");

        ChangeState(idle);
    }

    void OnEyeContainerEyeLoss(EnemyEyeContainer container)
    {
        animator.Play(damageHash);
    }

    void OnEnterIdle()
    {
        slowDownMovement = true;
        // Captured on every idle entry, so the bob centres on wherever the enemy was when it went
        // idle.
        basePosition = thisTransform.position;
    }

    void IdleLateUpdate(float deltaTime)
    {
        float time = Time.time;

        if (IsLemmyInSight())
        {
            ChangeEnemyState(angry);
        }

        // Flips the bob direction once per second.
        if (time - lastIdleTargetPositionTime > 1.0f)
        {
            lastIdleTargetPositionTime = time;
            idleTargetDirection *= -1;
        }

        Vector3 up = thisTransform.up;

        // With idleTargetDirection at 1, the position moves from one unit below basePosition to
        // one unit above over one second. After the flip, it starts from that same upper point and
        // moves back down, so the motion stays continuous.
        thisTransform.position = Vector3.Lerp(
            basePosition + up * -idleTargetDirection,
            basePosition + up * idleTargetDirection,
            time - lastIdleTargetPositionTime);
    }

    void OnAttackLemmyEnter()
    {

    }

    bool IsLemmyInSight()
    {
        // check if Lemmy is visible or not
        int layerMask = TweakableData.allWalls;
        // A linecast that hits nothing on the wall layers means the line to Lemmy is clear.
        if (!Physics.Linecast(thisTransform.position, lemmyTransform.position, layerMask))
        {
            return true;
        }
        return false;
    }

    float MoveTowardsLemmy(bool isLemmyInSight, float deltaTime)
    {
        Vector3 cannonPos = cannonDummy.position;

        // Measured from the cannon muzzle, not the body, so the aim lines up with where shots
        // leave.
        Vector3 dirToLemmy = lemmyTransform.position - cannonPos;
        float dist = dirToLemmy.magnitude;
        dirToLemmy /= dist;
        float angle = Vector3.Angle(dirToLemmy, lastDirToLemmy);
        // The new direction is blended back toward last frame's direction, with more damping for
        // bigger jumps. For example, a 10 degree change at deltaTime 0.02 gives a factor of 0.6,
        // and the factor never goes above 0.8.
        float lerpFactor = Mathf.Clamp(angle * deltaTime * 3.0f, 0.0f, 0.8f);
        dirToLemmy = Vector3.Lerp(dirToLemmy, lastDirToLemmy, lerpFactor);
        dirToLemmy.Normalize();

        // Both callers in this class pass true, so movement is never slowed while angry or
        // shooting.
        slowDownMovement = !isLemmyInSight;

        // Travel follows the current facing rather than dirToLemmy, so the path curves as the body
        // turns.
        moveDirection = thisTransform.forward;
        speedMultiplier = 1.0f;

        Quaternion rot = Quaternion.LookRotation(dirToLemmy, MainCamera.Instance.InputCam.transform.up);
        // Each frame closes a deltaTime * rotateSpeed fraction of the remaining turn, for example
        // 0.02 at deltaTime 0.02 and rotateSpeed 1.
        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, rot, deltaTime * rotateSpeed);

        lastDirToLemmy = dirToLemmy;

        return dist;
    }

    void AngryLateUpdate(float deltaTime)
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

        MoveTowardsLemmy(true, deltaTime);

        // shoot if enough time has elapsed
        if (Time.time - lastShotTime > secondsBetweenShots)
        {
            ChangeEnemyState(shoot);
        }
        else if (lemmyOutOfSightTime > 1.0f)
        {
            ChangeEnemyState(idle);
        }
    }

    void OnAttackLemmyExit()
    {

    }

    void ShootLateUpdate(float deltaTime)
    {
        MoveTowardsLemmy(true, deltaTime);

        // A volley needs both delayShotSec spent in the shoot state and secondsBetweenShots since
        // the last volley.
        if (currentState.stateTime > delayShotSec && Time.time - lastShotTime > secondsBetweenShots)
        {
            // Integer division centres the fan on forward: shotCount 7 gives i from -3 to 3, which
            // at 15 degrees spreads the shots from -45 to 45 degrees about the up axis.
            for (int i = -(shotCount / 2); i <= shotCount / 2; i++)
            {
                Quaternion offsetRot = Quaternion.AngleAxis(i * degreesBetweenShots, thisTransform.up);

                Vector3 shotDir = offsetRot * thisTransform.forward;

                cannon.Fire(cannonDummy.position, shotDir);

                // Setting lastShotTime blocks another volley in later frames. stateChangeTime
                // schedules the return to angry stateDelayAfterShotSec after this volley.
                lastShotTime = Time.time;

                stateChangeTime = currentState.stateTime + stateDelayAfterShotSec;
            }
        }

        // A zero stateChangeTime means no volley has been fired since the last state change,
        // because ChangeEnemyState clears it.
        if (stateChangeTime > 0.0f && currentState.stateTime > stateChangeTime)
        {
            ChangeEnemyState(angry);
        }
    }

    void OnEnemyDeath()
    {
        ChangeState(exploding, deathAnimationDuration);
    }

    void OnExplodingExit()
    {
        PoolManager.generalPool.Spawn(deathParticles, thisTransform.position, thisTransform.rotation);
        Destroy(gameObject);
    }

    protected override void ChangeEnemyState(FSMState newState)
    {
        base.ChangeEnemyState(newState);
        // Cleared on every change so a return time left over from one shoot visit cannot end the
        // next one early.
        stateChangeTime = 0.0f;
    }

    public override void BatchUpdate()
    {
        base.BatchUpdate();

        // slowDownFactor eases toward 0 or 1, closing Time.deltaTime * 3 of the gap each frame. At
        // deltaTime 0.02 that is 6 percent per frame.
        if (slowDownMovement)
            slowDownFactor = Mathf.Lerp(slowDownFactor, 0.0f, Time.deltaTime * 3.0f);
        else
            slowDownFactor = Mathf.Lerp(slowDownFactor, 1.0f, Time.deltaTime * 3.0f);

        // At full factor with attackSpeed 9 and speedMultiplier 1, the enemy travels 9 units per
        // second along moveDirection.
        thisTransform.position += moveDirection * attackSpeed * speedMultiplier * slowDownFactor * Time.deltaTime;
    }
}
