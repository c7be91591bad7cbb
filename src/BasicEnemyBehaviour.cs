using UnityEngine;

/// <summary>
/// Base of the flying enemies (FlyBurst, Kamikaze): it keeps their own and Lemmy's transform, and
/// gives them the explosion against Lemmy and states that last a given time.
/// </summary>
public abstract class BasicEnemyBehaviour : FSMMecanim
{
	public ParticleSystem deathParticles;

	/// <summary>
	/// Closer to Lemmy than this, a suicidal enemy blows up against him.
	/// </summary>
	public float suicideDistance = 5f;

	protected Transform thisTransform;
	protected Transform lemmyTransform;

	public abstract string[] GetStateNameList();

	protected override void Awake()
	{
		base.Awake();
		thisTransform = transform;
	}

	protected override void Start()
	{
		base.Start();
		lemmyTransform = Lemmy.Instance.transform;
	}

	/// <summary>
	/// The behaviours' own state changes; asking for the state it is in changes nothing.
	/// </summary>
	protected virtual void ChangeEnemyState(FSMState newState)
	{
		if (currentState != newState)
		{
			ChangeState(newState);
		}
	}

	/// <summary>
	/// Enters the state for duration seconds; then the machine leaves it for no state, so its exit
	/// runs (the death states destroy the enemy there).
	/// </summary>
	protected void ChangeState(FSMState newState, float duration)
	{
		ChangeState(newState, duration, null);
	}

	/// <summary>
	/// Lemmy takes a hit along dir and the enemy dies with it, without counting as a kill.
	/// </summary>
	protected void DamageLemmyExplosion(Vector3 dir)
	{
		BaseDamager.DamageFromTo(gameObject, lemmyTransform.gameObject, new DamageData(gameObject, dir.normalized, 1f));
		SendMessage("OnEnemyDeath", SendMessageOptions.DontRequireReceiver);
	}
}
