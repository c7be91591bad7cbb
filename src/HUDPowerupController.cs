/*
 * Drives one HUD power-up button through four states: passive, activated, locked and highlight.
 * Start subscribes to the activation message that matches keyName, wires each state's enter,
 * update and exit callbacks, hides every state's objects and enters passive. A click while passive
 * with stock in the vault uses the power and activates the button. Activated scrubs the duration
 * animations until the power's duration ends. Locked then plays a cooldown and checks the stock
 * every two seconds, moving to highlight when stock returns and back to passive once the highlight
 * animation ends.
 */
using System;
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

public class HUDPowerupController : FSMMonoBehaviour
{
	public string keyName;
	public UILabel amountLabel;
	public Animation[] durationAnimations;
	public Animation cooldownAnimation;
	public Animation highlightAnimation;

	public FSMStateGOList passive;
	public FSMStateGOList activated;
	public FSMStateGOList highlight;
	public FSMStateGOList locked;
	
	private float duration;
	private float nextAmountUpdate;
	private int intAmount;

	private void Start ()
	{
		// Only the bezerk, shield and bomb keys subscribe to a message; any other key is activated
		// only by a click.
		if(ItemLibrary.Instance.bezerkResource.BrainCloudKey == keyName)
		{
			MessageSystem.Register<BezerkActivated>(LemmyPowerAutoClaw, gameObject);
		}
		else if(ItemLibrary.Instance.shieldResource.BrainCloudKey == keyName)
		{
			MessageSystem.Register<ShieldActivated>(LemmyPowerShield, gameObject);
		}
		else if(ItemLibrary.Instance.bombResource.BrainCloudKey == keyName)
		{
			MessageSystem.Register<BombActivated>(LemmyPowerBomb, gameObject);
		}

		passive.onEnterState = OnEnterPassive;
		passive.onUpdateState = PassiveUpdate;
		passive.onExitState = OnExitPassive;
		passive.ToggleListActive(false);
		activated.onEnterState = OnEnterActive;
		activated.onUpdateState = ActiveUpdate;
		activated.onExitState = OnExitActive;
		activated.ToggleListActive(false);
		highlight.onEnterState = OnEnterHighlight;
		highlight.onUpdateState = HighlightUpdate;
		highlight.onExitState = OnExitHighlight;
		highlight.ToggleListActive(false);
		locked.onEnterState = OnEnterLocked;
		locked.onUpdateState = LockedUpdate;
		locked.onExitState = OnExitLocked;
		locked.ToggleListActive(false);
		
		ChangeState(passive);
	}

	void LemmyPowerAutoClaw(BezerkActivated message)
	{
		// Activation messages are ignored outside passive, so an active or locked button does not
		// restart.
		if(currentState == passive)
		{
			ChangeState(activated);
		}
	}

	void LemmyPowerShield(ShieldActivated message)
	{
		if(currentState == passive)
		{
			ChangeState(activated);
		}
	}

	void LemmyPowerBomb(BombActivated message)
	{
		if(currentState == passive)
		{
			ChangeState(activated);
		}
	}

	// Passive

	void OnEnterPassive()
	{
		GetComponent<Collider>().enabled = true;
		passive.ToggleListActive(true);
		// Zero makes the first PassiveUpdate refresh the count as soon as stateTime passes zero.
		nextAmountUpdate = 0;
	}

	void PassiveUpdate(float deltaTime)
	{
		if(currentState.stateTime > nextAmountUpdate)
		{
			UpdateAmount();
			nextAmountUpdate = currentState.stateTime + 2;
			
			// With no stock left, the button locks.
			if(intAmount == 0)
			{
				ChangeState(locked);
			}
		}
	}

	void OnExitPassive()
	{
		passive.ToggleListActive(false);
	}

	// Activated
	
	void OnEnterActive()
	{
		activated.ToggleListActive(true);
		UpdateAmount();
		GetComponent<Collider>().enabled = false;
		for (int i = 0 ; i < durationAnimations.Length ; i++)
		{
			durationAnimations[i].Play();
			// Speed 0 freezes each clip, so ActiveUpdate can drive it by setting normalizedTime.
			durationAnimations[i][durationAnimations[i].clip.name].speed = 0;
		}

		if(ItemLibrary.Instance.bezerkResource.BrainCloudKey == keyName)
		{
			duration = Lemmy.Instance.GetComponentInChildren<LemmyPowerAutoClaw>().Duration;
		}
		else if(ItemLibrary.Instance.shieldResource.BrainCloudKey == keyName)
		{
			duration = Lemmy.Instance.GetComponentInChildren<LemmyPowerShield>().Duration;
		}
		else
		{
			// With zero duration, the stateTime >= duration check passes on the next update once
			// stateTime is non-negative, so the button goes straight to locked.
			duration = 0;
		}		
	}

	void ActiveUpdate(float deltaTime)
	{
		// Example: with duration 10 and stateTime 4, the animations sit 40% through.
		float sampleTime = Mathf.Clamp01(currentState.stateTime / duration);
		for (int i = 0 ; i < durationAnimations.Length ; i++)
		{
			durationAnimations[i][durationAnimations[i].clip.name].normalizedTime = sampleTime;
		}
		if(currentState.stateTime >= duration)
		{
			ChangeState(locked);
		}
	}

	void OnExitActive()
	{
		// The cooldown clip starts frozen and sampled at its first pose, and LockedUpdate then
		// scrubs it over the locked duration.
		cooldownAnimation.Play();
		cooldownAnimation[cooldownAnimation.clip.name].speed = 0;
		cooldownAnimation.Sample();
		activated.ToggleListActive(false);
		for (int i = 0 ; i < durationAnimations.Length ; i++)
		{
			durationAnimations[i].Stop();
		}
	}
	
	// Highlight
	
	void OnEnterHighlight()
	{
		GetComponent<Collider>().enabled = false;
		highlight.ToggleListActive(true);
		highlightAnimation.Play();
	}
	
	void HighlightUpdate(float deltaTime)
	{
		if(!highlightAnimation.isPlaying)
		{
			ChangeState(passive);
		}
	}
	
	void OnExitHighlight()
	{
		highlight.ToggleListActive(false);
	}
	// Locked

	void OnEnterLocked()
	{
		GetComponent<Collider>().enabled = false;
		locked.ToggleListActive(true);
		// Locked reuses duration as a two-second cooldown; for example, stateTime 1 samples the
		// cooldown halfway.
		duration = 2;
		nextAmountUpdate = 0;
		UpdateAmount();
	}

	void LockedUpdate(float deltaTime)
	{
		if(cooldownAnimation.isPlaying)
		{
			float sampleTime = Mathf.Clamp01(currentState.stateTime / duration);
			cooldownAnimation[cooldownAnimation.clip.name].normalizedTime = sampleTime;
		}
		
		// The stock is checked only after the cooldown ends, then at most every two seconds; any
		// stock moves the button to highlight.
		if(currentState.stateTime > duration && currentState.stateTime > nextAmountUpdate)
		{
			UpdateAmount();
			nextAmountUpdate = currentState.stateTime + 2;
			
			if(intAmount > 0)
			{
				ChangeState(highlight);
			}
		}
	}

	void OnExitLocked()
	{
		locked.ToggleListActive(false);
	}

	// Logic

	void OnClick()
	{
		if(currentState == passive)
		{
			// The power is used only when the vault holds the key; the button then activates
			// directly, not through a message.
			if(IdentityHandler.Vault.Has(keyName))
			{
				LemmyPowers.UsePower(keyName);
				ChangeState(activated);
			}
		}
	}

	void UpdateAmount()
	{
		try
		{
			intAmount = IdentityHandler.Vault.Count(keyName);
		}
		catch(Exception)
		{
			// A failed count read is treated as zero stock, which shows 0 and locks a passive
			// button.
			intAmount = 0;
		}
		
		amountLabel.text = intAmount.ToString();
	}
}
