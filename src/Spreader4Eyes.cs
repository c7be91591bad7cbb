/*
 * An enemy turret tracks Lemmy with separate eye and head bones, fires at it, and swings its body
 * when the head runs out of turning room. Start registers five states (idle, angry, prepareShoot,
 * shoot and jumpTurn), all updated by GeneralUpdate, each with its own late-update handler that
 * decides the next state. Idle looks for a clear line to Lemmy and, once it finds one, goes to
 * angry. Angry moves on to a 45-degree jumpTurn, back to idle, or through prepareShoot to shoot,
 * which returns to angry. Every frame, the aiming methods save the eye and head rotations into
 * shared fields, and the next frame starts from those values.
 */
using UnityEngine;

public class Spreader4Eyes : BasicTankBehaviour
{
    //attributes
    public float headMaxLookAtAngle = 30;
    /// <summary>
    /// Eye yaw limit in degrees relative to the head; past it LookAtLemmy clamps the eyes and turns
    /// the head toward its own limit instead.
    /// </summary>
    public float eyeMaxLookAtAngle = 30;
    /// <summary>
    /// Length in seconds of the body turn, and the divisor that turns state time into the
    /// interpolation fraction.
    /// </summary>
    public float jumpTurnTimeSec = 0.2f;
    public float prepareShootTimeSec = 0.7f;

    //Manual Assignment
    public Transform cannonDummy;
    public Transform head;
    public Transform eyes;

    
    //main Fsm States
    public FSMState idle;
    public FSMState angry;
    public FSMState prepareShoot;
    public FSMState shoot;
    public FSMState jumpTurn;
    

    //the previous eye/head rotation
    private Quaternion prevEyesRotation, prevHeadRotation;
    /// <summary>
    /// Start and end body rotations for jumpTurn, filled by ShouldStartTurnJump before the state
    /// change.
    /// </summary>
    private Quaternion jumpBegin, jumpEnd;

    /// <summary>
    /// Becomes true once BatchUpdate has found ground and snapped the body onto it; nothing here
    /// resets it.
    /// </summary>
    private bool hasBeenAdjusted = false;
    private int shootHash;
    private int takeDamageHash;

    //get names of the states
    public override string[] GetStateNameList()
    {
        // Same order as the registration in Start.
        return new[] { idle.name, angry.name, prepareShoot.name, shoot.name, jumpTurn.name };
    }

    protected override void Start()
    {
        base.Start();
        // Each state keeps its inspector name if set, otherwise a default; the returned state
        // replaces the field, and the late-update handler is attached to that returned object.
        idle = AddStateToList(string.IsNullOrEmpty(idle.name) ? "idle" : idle.name, GeneralUpdate);
        idle.onLateUpdateState += IdleLateUpdate;
        angry = AddStateToList(string.IsNullOrEmpty(angry.name) ? "angry" : angry.name, GeneralUpdate);
        angry.onLateUpdateState += AngryLateUpdate;
        prepareShoot = AddStateToList(string.IsNullOrEmpty(prepareShoot.name) ? "prepareShoot" : prepareShoot.name, GeneralUpdate);
        prepareShoot.onLateUpdateState += PrepareShootLateUpdate;
        shoot = AddStateToList(string.IsNullOrEmpty(shoot.name) ? "shoot" : shoot.name, GeneralUpdate);
        shoot.onLateUpdateState += ShootLateUpdate;
        jumpTurn = AddStateToList(string.IsNullOrEmpty(jumpTurn.name) ? "jumpTurn" : jumpTurn.name, GeneralUpdate);
        jumpTurn.onLateUpdateState += JumpTurnLateUpdate;

        // Hashes are computed once here; ShootLateUpdate clears the shoot bool and LooseEye plays
        // the damage state by its full path.
        shootHash = Animator.StringToHash("shoot");
        takeDamageHash = Animator.StringToHash("takeDamage.damage");

        ChangeState(idle);

        if (animator != null)
            animator.SetBool(string.IsNullOrEmpty(idle.name) ? "idle" : idle.name, true);
    }

    /// <summary>
    /// Eases the eyes and head, then arms the cannon and turns angry only if the first thing the
    /// head-to-Lemmy line hits is Lemmy's collider within range; walls in the mask block it.
    /// </summary>
    private void IdleLateUpdate(float deltaTime)
    {
        RaycastHit hit;
        // Blends from the stored pose toward the current rotations so the aim relaxes gradually
        // instead of snapping.
        StopLookAtLemmy();

        if (Physics.Linecast(head.position, lemmyTransform.position, out hit, TweakableData.wallsAndLemmy) && hit.collider == Lemmy.Instance.collider && hit.distance < range)
        {
            fireZeeCannon = true;
            ChangeEnemyState(angry);
            return;
        }
    }

    private void AngryLateUpdate(float deltaTime)
    {
        LookAtLemmy();

        // The body-turn check runs only while no shot has been fired; ShouldStartTurnJump also
        // fills jumpBegin and jumpEnd, so it must run before the state change.
        if (numShotsFired == 0 && ShouldStartTurnJump())
        {
            ChangeEnemyState(jumpTurn);
            return;
        }
        // Over one second of accumulated out-of-range time returns to idle; the accumulator clears
        // only when Lemmy is seen within range.
        if (lemmyOutOfRangeTime > 1)
        {
            ChangeEnemyState(idle);
            return;
        }

        RaycastHit hit;

        Vector3 desiredLookPosition = lemmyTransform.position;
        // With the head's local yaw near its limit (28.5..180 or 180..331.5 degrees for a limit of
        // 30), the ray goes 1000 units along the head's forward instead of at Lemmy, so Lemmy
        // counts as seen only if straight ahead.
        if ((head.localEulerAngles.y >= headMaxLookAtAngle * 0.95 && head.localEulerAngles.y <= 180) ||
            (head.localEulerAngles.y <= 360 - (headMaxLookAtAngle * 0.95f) && head.localEulerAngles.y > 180))
        {
            desiredLookPosition = thisTransform.position + head.forward * 1000;
        }
        // Lemmy within range arms the cannon and clears the timer; Lemmy beyond range disarms and
        // accumulates; a wall or no hit accumulates without touching fireZeeCannon; every miss
        // returns before the shoot check.
        if (Physics.Linecast(head.position, desiredLookPosition, out hit, TweakableData.wallsAndLemmy))
        {
            if (hit.collider == Lemmy.Instance.collider)
            {
                if (hit.distance >= range)
                {
                    fireZeeCannon = false;
                    lemmyOutOfRangeTime += deltaTime;
                    return;
                }
                else
                {
                    lemmyOutOfRangeTime = 0;
                    fireZeeCannon = true;
                }
            }
            else
            {
                lemmyOutOfRangeTime += deltaTime;
                return;
            }
        }
        else
        {
            lemmyOutOfRangeTime += deltaTime;
            return;
        }

        // Needs the fire-rate cooldown since the last shot, an armed cannon and more than one
        // second spent in angry.
        if (((Time.time - timeOfLastShot) > fireRate) && fireZeeCannon && currentState.stateTime > 1)
        {
            ChangeEnemyState(prepareShoot);
        }
    }

    private void PrepareShootLateUpdate(float deltaTime)
    {
        LookAtLemmy();

        // Keeps aiming for prepareShootTimeSec (0.7 s by default) before firing.
        if (currentState.stateTime > prepareShootTimeSec)
        {
            ChangeEnemyState(shoot);
        }
    }

    private void ShootLateUpdate(float deltaTime)
    {
        // Cleared on every frame of this state.
        animator.SetBool(shootHash, false);
        LookAtLemmy();
        Vector3 dir = lemmyTransform.position - head.position;

        // If Lemmy is more than 60 degrees off the head's forward, the shot follows the eyes'
        // forward instead.
        if (Vector3.Angle(dir, head.forward) > 60)
        {
            dir = eyes.forward;
        }

        ShootIfPossible(cannonDummy.position, dir);

        // Returns to angry only once fireZeeCannon is false and stateChangeTime has passed; this
        // method never changes fireZeeCannon itself.
        if ((fireZeeCannon == false) && currentState.stateTime > stateChangeTime)
        {
            ChangeEnemyState(angry);
        }
    }

    private void JumpTurnLateUpdate(float deltaTime)
    {
        LookAtLemmy();

        // t runs from 0 to 1 over jumpTurnTimeSec, e.g. 0.1 s into 0.2 s gives 22.5 of the 45
        // degrees; Lerp clamps t, so late frames hold jumpEnd.
        float t = currentState.stateTime / jumpTurnTimeSec;
        thisTransform.rotation = Quaternion.Lerp(jumpBegin, jumpEnd, t);

        if (currentState.stateTime > jumpTurnTimeSec)
        {
            // Goes back to the state that started the turn, or to idle if that was jumpTurn
            // itself.
            if (prevState != jumpTurn)
                ChangeEnemyState(prevState);
            else
                ChangeEnemyState(idle);
        }
    }

    /// <summary>
    /// Restores the head from last frame, then slerps the eyes from their stored rotation toward
    /// Lemmy at aimSpeed times deltaTime; if the eyes pass their yaw limit they are clamped and the
    /// head turns toward its limit on that side.
    /// </summary>
    private void LookAtLemmy()
    {
        head.rotation = prevHeadRotation;

        //Calculate where lemmy is in relation to the '4eyes' rotation
        Quaternion lookDir = Quaternion.LookRotation(lemmyTransform.position - thisTransform.position, thisTransform.up);
        eyes.rotation = Quaternion.Slerp(prevEyesRotation, lookDir, aimSpeed * Time.deltaTime);
       
        Vector3 eulerAngles = eyes.localEulerAngles;

        // localEulerAngles yaw lies in 0..360, so right turns run up to 180 and left turns wrap
        // down from 360; with limit 30, yaw 40 clamps to 30, 340 stays, 310 clamps to 330.
        if (eulerAngles.y >= eyeMaxLookAtAngle && eulerAngles.y <= 180)
        {
            //set the new euler angles and if you've set it too far then set the head to account for this
            Quaternion prevHeadLocalRotation = head.localRotation;
            eulerAngles = new Vector3(eulerAngles.x, eyeMaxLookAtAngle, eulerAngles.z);
            eyes.localEulerAngles = eulerAngles;

            //rotate the head bone more torwards the euler rotation
            head.localRotation = Quaternion.Slerp(prevHeadLocalRotation, Quaternion.Euler(new Vector3(prevHeadLocalRotation.eulerAngles.x, headMaxLookAtAngle, prevHeadLocalRotation.eulerAngles.z)), aimSpeed * Time.deltaTime);
        }
        if (eulerAngles.y <= 360 - eyeMaxLookAtAngle && eulerAngles.y > 180)
        {
            //set the new euler angles and if you've set it too far then set the head to account for this
            Quaternion prevHeadLocalRotation = head.localRotation;
            eyes.localEulerAngles = new Vector3(eulerAngles.x, 360 - eyeMaxLookAtAngle, eulerAngles.z);

            //rotate the head bone more torwards the euler rotation
            head.localRotation = Quaternion.Slerp(prevHeadLocalRotation, Quaternion.Euler(new Vector3(prevHeadLocalRotation.eulerAngles.x, 360 - headMaxLookAtAngle, prevHeadLocalRotation.eulerAngles.z)), aimSpeed * Time.deltaTime);
        }

        // Saved for the next frame; the head turns only while the eyes are clamped, and nothing
        // here turns it back to centre.
        prevHeadRotation = head.rotation;
        prevEyesRotation = eyes.rotation;
    }

    /// <summary>
    /// Slerps from the stored pose toward the rotations the transforms hold at call time, then
    /// stores the result.
    /// </summary>
    private void StopLookAtLemmy()
    {
        eyes.rotation = Quaternion.Slerp(prevEyesRotation, eyes.rotation, Time.deltaTime * aimSpeed);
        head.rotation = Quaternion.Slerp(prevHeadRotation, head.rotation, Time.deltaTime * aimSpeed);
        prevHeadRotation = head.rotation;
        prevEyesRotation = eyes.rotation;
    }

    /// <summary>
    /// Uses the same 95% head-yaw test as AngryLateUpdate; the right side turns the body +45
    /// degrees about its up axis, the left side -45; false leaves jumpBegin and jumpEnd untouched.
    /// </summary>
    private bool ShouldStartTurnJump()
    {
        if (head.localEulerAngles.y >= headMaxLookAtAngle * 0.95 && head.localEulerAngles.y <= 180)
        {
            jumpBegin = thisTransform.rotation;
            jumpEnd = thisTransform.rotation * Quaternion.Euler(new Vector3(0, 45, 0));
            return true;
        }

        if (head.localEulerAngles.y <= 360 - (headMaxLookAtAngle * 0.95f) && head.localEulerAngles.y > 180)
        {
            jumpBegin = thisTransform.rotation;
            jumpEnd = thisTransform.rotation * Quaternion.Euler(new Vector3(0, -45, 0));
            return true;
        }

        return false;
    }

    void LooseEye()
    {
        animator.Play(takeDamageHash);
    }

    /// <summary>
    /// Casts 100 units down the body's up axis from 2 units above it against walls and moves the
    /// body to the hit point; repeats each batch until something is hit, then runs the base update.
    /// </summary>
    public override void BatchUpdate()
    {
        if (!hasBeenAdjusted)
        {
            RaycastHit hitInfo = new RaycastHit();
            if (Physics.Raycast(thisTransform.position + (thisTransform.up * 2), -thisTransform.up, out hitInfo, 100, TweakableData.allWalls))
            {
                hasBeenAdjusted = true;
                thisTransform.position = hitInfo.point;
            }
        }
        base.BatchUpdate();
    }
}
