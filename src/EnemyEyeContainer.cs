/*
 * Tracks the living eyes of one enemy and turns eye losses into messages sent upward. Each eye
 * reports itself through LooseEye, which removes it, keeps its damage data, and sends
 * OnEyeContainerDeath once the list is empty. The container also forwards the owning FSM's state
 * names to every eye and broadcasts invincibility changes to its children, playing the on or off
 * clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyEyeContainer : MonoBehaviour
{
	public List<EnemyEye> eyes = new List<EnemyEye>();
	private List<EnemyDamageData> damageData = new List<EnemyDamageData>();

	public bool addChildEyes;
	public Animation invincibleAnimation;
	public AnimationClip invincibleONAnimClip;
	public AnimationClip invincibleOFFAnimClip;

	public bool startInvincible;
	private bool isInvincible;
	
	public bool isDead
	{
		get
		{
			// An enemy whose eye list starts empty counts as dead at once.
			return (eyes.Count == 0);
		}
	}

	public EnemyDamageData LastDamageData
	{
		get
		{
			// With no eye lost yet, this returns a zero-amount NonSpecific record.
			if (damageData.Count == 0) return new EnemyDamageData(EnemyDamageData.DamageType.NonSpecific, 0);
			return damageData[damageData.Count - 1];
		}
	}

	void Awake()
	{
		if (addChildEyes)
		{
			// Only active eyes on this object and its children are found; eyes assigned by hand
			// are kept without duplicates.
			EnemyEye[] childEyes = GetComponentsInChildren<EnemyEye>();
			for (int i = 0; i < childEyes.Length; i++)
			{
				if (!eyes.Contains(childEyes[i]))
					eyes.Add(childEyes[i]);
			}
		}

		// An FSMMonoBehaviour on this object or a parent is required; without one this line
		// throws.
		GetComponentInParent<FSMMonoBehaviour>().onChangeState += this.OnOwnerStateChange;
	}

	private void OnOwnerStateChange(FSMState newState)
	{
		for (int i = 0; i < eyes.Count; i++)
		{
			eyes[i].SendMessage("OnOwnerStateChange", newState.name);
		}
	}

	void Start()
	{
		// Because isInvincible starts false, a false startInvincible returns early and plays
		// nothing; a true one snaps the on clip to its last frame.
		SetInvincible(startInvincible, true);
	}

	public void SetInvincible(bool isInvincible)
	{
		SetInvincible(isInvincible, false);
	}

	public void SetInvincible(bool isInvincible, bool forceFinishAnimation)
	{
		if (this.isInvincible == isInvincible) return;
		this.isInvincible = isInvincible;

		gameObject.BroadcastMessage("OnSetInvincible", isInvincible, SendMessageOptions.DontRequireReceiver);

		if (invincibleAnimation != null)
		{
			if (isInvincible)
			{
				if (invincibleONAnimClip != null)
				{
					invincibleAnimation.CrossFade(invincibleONAnimClip.name, 0.1f);
					if (forceFinishAnimation) invincibleAnimation[invincibleONAnimClip.name].normalizedTime = 1f;
				}
			}
			else
			{
				if (invincibleOFFAnimClip != null)
				{
					invincibleAnimation.CrossFade(invincibleOFFAnimClip.name, 0.1f);
					if (forceFinishAnimation) invincibleAnimation[invincibleOFFAnimClip.name].normalizedTime = 1f;
				}
			}

		}
	}

	public bool ExplodeOneEye(ref EnemyDamageData damageData)
	{
		for (int i = 0; i < eyes.Count; i++)
		{
			if (!eyes[i].isExploding)
			{
				// Each exploded eye takes one from damageAmount through the ref, so the caller
				// sees how much damage remains.
				damageData.damageAmount--;
				eyes[i].ExplodeEye(ref damageData);
				return true;
			}
		}
		return false;
	}

	public void LooseEye(EnemyEye eye)
	{
		bool removedEye = false;

		// A null eye removes nothing and sends no loss message, but it still triggers the death
		// check.
		if (eye != null)
		{
			removedEye = true;
			eyes.Remove(eye);
			damageData.Add(eye.damageData);
		}

		// Death is reported before the eye-loss message. Both SendMessageUpwards calls use the
		// default option, which requires a receiver.
		if (eyes.Count == 0)
		{
			Die();
		}

		if (removedEye)
		{
			SendMessageUpwards("OnEyeContainerEyeLoss", this);
		}
	}
	
	protected virtual void Die()
	{
		SendMessageUpwards("OnEyeContainerDeath", this);
	}

	public void SetExtraPriority(float extraPriority)
	{
		for (int i = 0; i < eyes.Count; i++)
		{
			InputTarget input = eyes[i].GetComponent<InputTarget>();

			if (input != null)
			{
				input.extraPriority = extraPriority;
			}
		}
	}
}
