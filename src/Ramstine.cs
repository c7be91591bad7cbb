/*
 * Runs a ramming enemy on Mecanim states and a Rigidbody. It stays idle until Lemmy comes within
 * lemmyActivationDistance, then moves toward it and aims once inside ramDistance, being invincible
 * and playing the aim sound while aiming. After aimDuration it enters ramPrepare, which records
 * the attack start time, becomes vulnerable and plays the charge sound. In ramPrepare and ram,
 * thrust follows attackCurve over the time since that start divided by ramDuration. Ram ends after
 * ramDuration and hands back to aim. Turning lerps toward Lemmy, and moving adds velocity along
 * forward each frame.
 */
using UnityEngine;

public class Ramstine : FSMMecanim
{
    protected FSMMecanimState idleState;
    protected FSMMecanimState moveState;
	protected FSMMecanimState aimState;
	protected FSMMecanimState ramState;
    protected FSMMecanimState ramPrepareState;
	
	public FabricAudioEventTrigger OnAim;
	public FabricAudioEventTrigger OnAttackCharge;
	
	public float lemmyActivationDistance = 50.0f;
	
	public AnimationCurve attackCurve;
	private BaseEnemy baseEnemy;
	private float timeOfAttack;
	
	public float moveSpeed;
	public float turnSpeed;

    public float aimMoveSpeed;
    public float aimTurnSpeed;
    public float ramSpeed;
    public float ramTurnSpeed;
    public float aimDuration; 
    public float ramDistance;
    public float ramDuration;

    public float eyeStretchDistanceMod = 0.15f;

    protected override void Start()
    {
        idleState = AddStateToList("idle", IdleUpdate);
        moveState = AddStateToList("move", MoveUpdate);
        aimState = AddStateToList("aim", AimUpdate, AimEnter);
        ramPrepareState = AddStateToList("ramPrepare", RamPrepareUpdate, RamPrepareEnter);
        ramState = AddStateToList("ram", RamUpdate);
		
		// Durations are read once in Start, so later inspector changes do not affect the timed
		// transitions.
		aimState.stateDuration = aimDuration;
		aimState.nextState = ramPrepareState;
		ramState.stateDuration = ramDuration;
		ramState.nextState = aimState;

        baseEnemy = GetComponent<BaseEnemy>();
		
        ChangeState(idleState);
	}

    public void OnEyeContainerEyeLoss(EnemyEyeContainer container)
    {
        // Losing an eye forces the aim state, which makes the enemy invincible again through
        // AimEnter.
        ChangeState(aimState);
    }

    void IdleUpdate(float deltaTime)
    {
        // Squared comparison; at the default 50 the threshold is 2500.
        if (Lemmy.SqrDistanceTo(transform) < FloatExtensions.Squared(lemmyActivationDistance))
        {
            ChangeState(moveState);
        }
    }

    void MoveUpdate(float deltaTime)
    {
        LookAtLemmy(turnSpeed * deltaTime);
        MoveForward(moveSpeed * deltaTime);
        if (AtRammingDistance())
        {
            ChangeState(aimState);
        }
    }

    void AimEnter()
    {
        OnAim.PostEvent(gameObject);
        baseEnemy.SetInvincible(true);
    }

    void AimUpdate(float deltaTime)
    {
        LookAtLemmy(aimTurnSpeed * deltaTime);
        MoveForward(aimMoveSpeed * deltaTime);
        // Leaving ram range while aiming drops back to move instead of continuing toward the ram.
        if (!AtRammingDistance())
        {
            ChangeState(moveState);
        }
    }

    void RamPrepareEnter()
    {
        OnAttackCharge.PostEvent(gameObject);
        timeOfAttack = Time.time;
        baseEnemy.SetInvincible(false);
    }

    void RamPrepareUpdate(float deltaTime)
    {
        // Normalized time: 0.3 seconds after the attack start with ramDuration 1.5 evaluates the
        // curve at 0.2. While the curve is zero, no thrust is added, and the first positive value
        // moves on to ram.
        float factor = attackCurve.Evaluate((Time.time - timeOfAttack) / ramDuration);
        LookAtLemmy(ramTurnSpeed * deltaTime);
        MoveForward(ramSpeed * factor * deltaTime);
        if (factor > 0)
        {
            ChangeState(ramState);
        }
    }

    void RamUpdate(float deltaTime)
    {
        // Uses the same timeOfAttack as ramPrepare, so ram continues along the curve where
        // preparation left off.
        float factor = attackCurve.Evaluate((Time.time - timeOfAttack) / ramDuration);
        LookAtLemmy(ramTurnSpeed * deltaTime);
        MoveForward(ramSpeed * factor * deltaTime);
    }

    private bool AtRammingDistance()
    {
        float sqrDistance = (transform.position - Lemmy.Transform.position).sqrMagnitude;

        if (sqrDistance < FloatExtensions.Squared(ramDistance))
        {
            return true;
        }

        return false;
    }

    private void LookAtLemmy(float speed)
    {
        // Uses world up, so the rotation includes pitch toward Lemmy's height.
        Quaternion rotation = Quaternion.LookRotation(Lemmy.Transform.position - transform.position, Vector3.up);

		// speed already includes deltaTime.
		transform.rotation = Quaternion.Lerp(transform.rotation, rotation, speed);
    }
    
     private void MoveForward(float speed)
    {
        // VelocityChange ignores mass. Because speed already includes deltaTime, each frame adds
        // speed units per second of velocity, and that velocity builds up across frames.
        GetComponent<Rigidbody>().AddForce(transform.forward * speed, ForceMode.VelocityChange);
    }
}
