using UnityEngine;

/// <summary>
/// Base of the ground turrets (SpitterOneEye, SpitterTwoEyes, Spreader4Eyes): they aim at Lemmy
/// within range and fire their cannon at the fire rate; the base fires the shot and remembers the
/// state each change came from.
/// </summary>
public abstract class BasicTankBehaviour : FSMMecanim
{
	public float aimSpeed = 2f;

	/// <summary>
	/// Seconds from one shot to the next.
	/// </summary>
	public float fireRate = 2f;
	public float range = 100f;

	/// <summary>
	/// How long the shoot state lasts after its shot.
	/// </summary>
	public float shotRecoveryTime = 0.5f;

	protected Transform thisTransform;
	protected Transform lemmyTransform;
	protected FSMState prevState;
	protected bool fireZeeCannon;
	protected float lemmyOutOfRangeTime;
	protected int numShotsFired;
	protected float stateChangeTime;
	protected float timeOfLastShot;
	private BaseCannon cannon;

	public abstract string[] GetStateNameList();

	protected override void Awake()
	{
		base.Awake();
		thisTransform = transform;
		cannon = GetComponent<BaseCannon>();
	}

	protected override void Start()
	{
		base.Start();
		lemmyTransform = Lemmy.Instance.transform;
	}

	/// <summary>
	/// Each state counts Lemmy's time out of range afresh; a tank that had lost him starts its
	/// attack over, so it may turn towards him again before shooting.
	/// </summary>
	protected void ChangeEnemyState(FSMState newState)
	{
		if (lemmyOutOfRangeTime > 1f)
		{
			numShotsFired = 0;
		}
		lemmyOutOfRangeTime = 0f;
		prevState = currentState;
		ChangeState(newState);
	}

	/// <summary>
	/// The update every state of a tank shares: while Lemmy is dead the cannon holds its fire.
	/// </summary>
	protected void GeneralUpdate(float deltaTime)
	{
		if (Lemmy.Instance.healthLogic.isDead)
		{
			fireZeeCannon = false;
		}
	}

	/// <summary>
	/// One shot per arming of the cannon; the shoot state may end shotRecoveryTime after it.
	/// </summary>
	protected void ShootIfPossible(Vector3 position, Vector3 direction)
	{
		if (!fireZeeCannon)
		{
			return;
		}
		cannon.Fire(position, direction);
		timeOfLastShot = Time.time;
		numShotsFired++;
		fireZeeCannon = false;
		stateChangeTime = currentState.stateTime + shotRecoveryTime;
	}
}
