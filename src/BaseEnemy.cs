using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;
using UnityEngine;

/// <summary>
/// The body of an enemy, next to its behaviour: it keeps the list of live enemies, passes
/// invincibility on to its eye containers and dies once every container has lost its eyes.
/// </summary>
public class BaseEnemy : MonoBehaviour, IBombTarget
{
	/// <summary>
	/// In the order of EnemyDamageData.DamageType, which the last lost eye's damage is cast from.
	/// </summary>
	public enum EnemyDeathReason
	{
		nonSpecific,
		powerBomb,
		powerShield,
		eyeRip
	}

	public static List<BaseEnemy> ActiveEnemies = new List<BaseEnemy>();

	public static int ActiveCreatureCount
	{
		get { return ActiveEnemies.Count; }
	}

	public EnemyType connectedType;

	public EnemyDeathReason DeathReason { get; private set; }

	private EnemyEyeContainer[] eyeContainers;

	void Awake()
	{
		eyeContainers = GetComponentsInChildren<EnemyEyeContainer>();
	}

	void OnEnable()
	{
		ActiveEnemies.Add(this);
	}

	void OnDisable()
	{
		ActiveEnemies.Remove(this);
	}

	public void SetInvincible(bool isInvincible)
	{
		for (int i = 0; i < eyeContainers.Length; i++)
		{
			eyeContainers[i].SetInvincible(isInvincible);
		}
	}

	/// <summary>
	/// The shield's spikes: every eye not yet exploding explodes.
	/// </summary>
	public void ExplodeAllEyes()
	{
		ExplodeEyes(EnemyDamageData.DamageType.PowerShield);
	}

	/// <summary>
	/// The bomb: every eye not yet exploding explodes; returns how many did.
	/// </summary>
	public int Explode()
	{
		return ExplodeEyes(EnemyDamageData.DamageType.PowerBomb);
	}

	private int ExplodeEyes(EnemyDamageData.DamageType damageType)
	{
		int exploded = 0;
		for (int i = 0; i < eyeContainers.Length; i++)
		{
			// One point of damage per eye, so each eye of the container explodes once.
			EnemyDamageData damageData = new EnemyDamageData(damageType, eyeContainers[i].eyes.Count);
			while (damageData.damageAmount > 0 && eyeContainers[i].ExplodeOneEye(ref damageData))
			{
				exploded++;
			}
		}
		return exploded;
	}

	/// <summary>
	/// Sent up by an EnemyEyeContainer that lost its last eye. The enemy dies with the last of its
	/// containers; its behaviour hears OnEnemyDeath and plays the death.
	/// </summary>
	void OnEyeContainerDeath(EnemyEyeContainer container)
	{
		for (int i = 0; i < eyeContainers.Length; i++)
		{
			if (!eyeContainers[i].isDead)
			{
				return;
			}
		}
		DeathReason = (EnemyDeathReason)container.LastDamageData.damageType;
		ActiveEnemies.Remove(this);
		MessageSystem.Send(new EnemyDeath(this));
		SendMessage("OnEnemyDeath", this, SendMessageOptions.DontRequireReceiver);
	}
}
