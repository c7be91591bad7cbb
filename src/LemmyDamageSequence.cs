/*
 * Plays Lemmy's hit reaction as a small state machine. A LemmyDamage message stores its damage
 * data and enters onlyPush when damage is exactly zero, or generalDamage otherwise;
 * StartKillSequence enters generalDeath. Each of these states runs for its set duration and then
 * moves to a 0.3 s cooldown state. The enter handlers push the rigidbody, spawn pooled particles,
 * shake the camera and post audio, all reading the damageData field set just before the state
 * change.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class LemmyDamageSequence : FSMMonoBehaviour 
{
	private FSMState generalDamage;
	private FSMState onlyPush;
	private FSMState generalDeath;
	private FSMState damageCooldown;

	public ParticleSystem shieldParticlesPrefab;
	public ParticleSystem damageParticlesPrefab;
	public ParticleSystem deathParticlesPrefab;

	private DamageData damageData;

	/// <summary>
	/// True in any state, the cooldown included, and false only once the machine has no current
	/// state.
	/// </summary>
	public bool isTakingDamage
	{
		get 
		{ 
			return currentState != null; 
		}
	}

	public FabricAudioEventTrigger audioEvent_generalDamage;
	public FabricAudioEventTrigger audioEvent_Death;

	void Start()
	{
		MessageSystem.Register<LemmyDamage>(OnLemmyDamage, this);

		// The cooldown has no handlers; it only delays for 0.3 s.
		damageCooldown = AddStateToList("cooldown", null);
		damageCooldown.stateDuration = 0.3f;
		generalDamage = AddStateToList("generalDamage", GeneralDamageUpdate, GeneralDamageEnter, GeneralDamageExit);
		generalDamage.stateDuration = 1;
		generalDamage.nextState = damageCooldown;
		onlyPush = AddStateToList("onlyPush", null, OnlyPushEnter);
		onlyPush.stateDuration = 1;
		onlyPush.nextState = damageCooldown;
		generalDeath = AddStateToList("generalDeath", GeneralDeathUpdate, GeneralDeathEnter, GeneralDeathExit);
		generalDeath.stateDuration = 0.2f;
		generalDeath.nextState = damageCooldown;
	}

	public void StartKillSequence(DamageData damageData)
	{
		this.damageData = damageData;
		ChangeState(generalDeath);
	}

	void OnLemmyDamage(LemmyDamage message)
	{
		damageData = message.Damage;

		// Only exactly zero takes the push-only path; negative damage still enters generalDamage.
		if (damageData.damage == 0)
		{
			ChangeState(onlyPush);
		}
		else
		{
			ChangeState(generalDamage);
		}
	}

	/// <summary>
	/// Does nothing; damage is received through LemmyDamage messages.
	/// </summary>
	/// <param name="damageData">Damage data.</param>
	public void StartDamageSequence(DamageData damageData)
	{
	}
	
	#region FSM States
	
	void GeneralDamageEnter()
	{
		if (damageParticlesPrefab)
		{
			PoolManager.generalPool.Spawn(damageParticlesPrefab, transform.position, transform.rotation);
		}
		MainCamera.Instance.ShakeCamera();
		// The force is Normal times push, and Normal is not normalized here, so its length scales
		// the force: a normal of length 2 with push 1000 gives 2000.
		if (!damageData.ignoreNormalPush)
		{
			GetComponent<Rigidbody>().AddForce(damageData.Normal * damageData.push);
		}
		// The extra push is applied even when ignoreNormalPush is set.
		GetComponent<Rigidbody>().AddForce(damageData.extraPush);

		audioEvent_generalDamage.PostEvent(gameObject);
	}
	
	void GeneralDamageUpdate(float deltaTime)
	{
	}
	
	void GeneralDamageExit()
	{
	}

	void OnlyPushEnter()
	{
		if (!damageData.ignoreNormalPush)
		{
			// A zero-damage hit applies half of both pushes: push 1000 on a unit normal gives 500.
			GetComponent<Rigidbody>().AddForce(damageData.Normal * damageData.push * 0.5f);
		}
		GetComponent<Rigidbody>().AddForce(damageData.extraPush * 0.5f);
	}
	
	void GeneralDeathEnter()
	{
		// The death sequence stops Lemmy's motion before the particles and audio.
		if(!GetComponent<Rigidbody>().isKinematic)
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		if (deathParticlesPrefab)
		{
			PoolManager.generalPool.Spawn(deathParticlesPrefab, transform.position, transform.rotation);
		}

		audioEvent_Death.PostEvent (gameObject);
	}
	
	void GeneralDeathUpdate(float deltaTime)
	{

	}
	
	void GeneralDeathExit()
	{

	}
	#endregion
}
