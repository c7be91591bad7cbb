/*
 * Drives a HUD button for one power through a state machine with ready, inactive, cooldown,
 * progress and activation-explosion states. Initialize builds the states once, whether Start or
 * UpdateHUDData calls it first, and then picks the first state from the vault count of the
 * resource item. BatchUpdate links the button to one of the LemmyPowers powers by resource key,
 * and runs the state machine only once that link exists. The power's activation and cooldown
 * events force the explosion and cooldown states. A second component shows which of the three
 * powers report ready.
 */
using System;
using System.Linq;
using UnityEngine;
using ElvaRen.Framework;

public class PowerHUDButton : FSMMonoBehaviour {
	
	FSMState ready;
	FSMState inactive;	
	FSMState cooldown;
	FSMState progress;	
	FSMState activationExplosion;

	public UILabel[] resourceCountLabels;
	public ItemType powerResourceItemType;
	public AnimatedPanel readyExplosionAnim;
	public GameObject baseStateGO;
	public GameObject lockedStateGO;
	public GameObject ActiveStateGO;
	
	public UISlider[] progressSliders;
	public ScrubbingAnimation cooldownAnimation;	
	public AnimatedPanel activationExplosionAnim;
	ILemmyPower power;
	
	public FabricAudioEventTrigger OnReadyAudioEvent;
	
	public bool IsReady
	{
		get { return currentState == ready; }
	}
	
	void Start() 
	{
		Initialize();
	}
	/// <summary>
	/// Makes Initialize a no-op after its first run, so repeated calls never add the states or
	/// event handlers twice.
	/// </summary>
	bool _isInitialized;
	void Initialize()
	{
		if(_isInitialized) return;
		_isInitialized = true;
		ready = AddStateToList("ready", ReadyUpdate, ReadyEnter);
		inactive = AddStateToList("inactive", null, InactiveEnter, InactiveExit);
		
		cooldown = AddStateToList("cooldown", CooldownUpdate, CooldownEnter, CooldownExit);
		progress = AddStateToList("progress", ProgressUpdate, ProgressEnter, ProgressExit);
		
		activationExplosion = AddStateToList("activationExplosion", ActivationExplosionUpdate, ActivationExplosionEnter, ActivationExplosionExit);
		// Progress has no other entry here; it is reached only through activationExplosion's
		// nextState, with a stateDuration of 0.25f.
		activationExplosion.nextState = progress;
		activationExplosion.stateDuration = 0.25f;

		// Runs before the animation handlers are hooked, choosing inactive when the vault count is
		// zero and ready otherwise.
		BackToNeutralCheck();
		
		readyExplosionAnim.OpenEndEvent += ReadyExplosionDone;
		activationExplosionAnim.OpenEndEvent += ActivationExplosionDone;
		activationExplosionAnim.Close();
		ActiveStateGO.SetActive(false);
		ConnectLemmyPower();
	}
	
	public void UpdateHUDData()
	{
		Initialize();
		
		string valueString = IdentityHandler.Vault.Count(powerResourceItemType.BrainCloudKey).ToString();
		
		for (int i = 0; i < resourceCountLabels.Length; i++) 
		{
			resourceCountLabels[i].text = valueString;	
		}
		
		// Only an inactive button is re-checked, so it leaves inactive once resources appear;
		// other states keep their own flow.
		if(currentState == inactive)
			BackToNeutralCheck();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		if(currentState == ready)
			readyExplosionAnim.Open();
	}
	
	public void ReInit()
	{
		power = null;
		ConnectLemmyPower();
		UpdateHUDData();
		BackToNeutralCheck();		
	}
	
	public void Hide()
	{
		ChangeState(inactive);
	}
	
	void ConnectLemmyPower () 
	{
		// Returns early once linked, so BatchUpdate can call this every update. ReInit clears
		// power to force a new lookup.
		if(LemmyPowers.Instance == null || power != null) return;
		
		if(powerResourceItemType.BrainCloudKey == ItemLibrary.Instance.bombResource.BrainCloudKey)
			power = LemmyPowers.Instance.bomb;
		else if(powerResourceItemType.BrainCloudKey == ItemLibrary.Instance.shieldResource.BrainCloudKey)
			power = LemmyPowers.Instance.shield;
		else if(powerResourceItemType.BrainCloudKey == ItemLibrary.Instance.bezerkResource.BrainCloudKey)
			power = LemmyPowers.Instance.autoClaw;
		
		// Removing each handler before adding it keeps exactly one subscription when the method
		// runs again after ReInit.
		power.onPowerActivated -= PowerActivated;
		power.onPowerActivated += PowerActivated;
		power.onPowerCooldown -= PowerCooldown;
		power.onPowerCooldown += PowerCooldown;
	}

	void ReadyEnter()
	{
		OnReadyAudioEvent.PostEvent();
		lockedStateGO.SetActive(false);
		baseStateGO.SetActive(true);
		SwipePosition(0);
	}
		
	void ReadyUpdate(float deltaTime)
	{
		// Besides the onPowerCooldown event, ready also polls InCooldown on each update.
		if(power.InCooldown)
			ChangeState(cooldown);		
	}
	
	void ReadyExplosionDone()
	{
		readyExplosionAnim.Close();
		readyExplosionAnim.gameObject.SetActive(false);
	}
	
	void ActivationExplosionDone()
	{
		activationExplosionAnim.Close();
		activationExplosionAnim.gameObject.SetActive(false);
	}	
		
	void PowerActivated()
	{
		ChangeState(activationExplosion);
	}
	void PowerCooldown()
	{
		ChangeState(cooldown);
	}
	
	
	public override void BatchUpdate () 
	{		
		ConnectLemmyPower();
		// No state callback runs until a power is linked, which lets every callback use power
		// without a null check.
		if(power == null) return;
		base.BatchUpdate();			
	}
		
	
	void ActivationExplosionEnter()
	{
		activationExplosionAnim.Open();
	}

	
	void ActivationExplosionUpdate(float deltaTime)
	{
		
	}
	
	void ActivationExplosionExit()
	{
		
	}
	
	void ProgressEnter()
	{
		float time = power.GetDurationFraction();
		// An inactive power, or a NaN or infinite fraction, sends the button straight to cooldown
		// without showing the active visuals.
		if(!power.IsActive || float.IsNaN(time) || float.IsPositiveInfinity(time)) 
		{
			ChangeState(cooldown);
			return;
		}
		ActiveStateGO.SetActive(true);
		SwipePosition(0);
	}
	void ProgressUpdate(float deltaTime)
	{
		float fraction = power.GetDurationFraction();
		if(!power.IsActive || float.IsNaN(fraction) || float.IsPositiveInfinity(fraction) || fraction >= 1)
		{
			ChangeState(cooldown);
			return;
		}
		
		for (int i = 0; i < progressSliders.Length; i++) 
		{
			// Sliders show the remaining duration: a fraction of 0.25 gives a value of 0.75.
			progressSliders[i].value = 1f - fraction;
		}
	}
	void ProgressExit()
	{
		float time = power.GetDurationFraction();
		// Under the same NaN or infinite condition in which ProgressEnter never turned
		// ActiveStateGO on, it is left untouched here.
		if(float.IsNaN(time) || float.IsPositiveInfinity(time)) return;
		ActiveStateGO.SetActive(false);
	}	
		
	void CooldownEnter()
	{
		SwipePosition(0);
		cooldownAnimation.gameObject.SetActive(true);
		baseStateGO.SetActive(false);
		activationExplosionAnim.gameObject.SetActive(false);
		ActiveStateGO.SetActive(false);
		
		// With zero resources left, cooldown hands off to inactive at once.
		if(IdentityHandler.Vault.Count(powerResourceItemType.BrainCloudKey) == 0) 
			ChangeState(inactive);
	}
	void CooldownUpdate(float deltaTime)
	{
		float fraction = power.GetCooldownFraction();
		// Once cooldown ends, BackToNeutralCheck picks inactive or ready from the vault count.
		if(!power.InCooldown) BackToNeutralCheck();
		else cooldownAnimation.SetFraction(fraction);
	}
	void CooldownExit()
	{
		cooldownAnimation.gameObject.SetActive(false);
	}	
	
	void InactiveEnter()
	{
		lockedStateGO.SetActive(false);
		baseStateGO.SetActive(false);
		readyExplosionAnim.CloseImmidiate();
		SwipePosition(0);
	}
	void InactiveExit()
	{
		activationExplosionAnim.gameObject.SetActive(false);
		lockedStateGO.SetActive(false);
		baseStateGO.SetActive(true);
	}	
	
	void BackToNeutralCheck()
	{
		if(IdentityHandler.Vault.Count(powerResourceItemType.BrainCloudKey) == 0) 
			ChangeState(inactive);
		else if(currentState != ready)
		{
			// Closing first restarts the ready explosion from its closed pose before it opens.
			readyExplosionAnim.CloseImmidiate();
			readyExplosionAnim.Open();
			ChangeState(ready);
		}		
	}
	public void SwipePosition(float position)
	{
		// A position of 1 lifts the base 250 units; every call here passes 0, which resets it to
		// the origin.
		baseStateGO.transform.localPosition = Vector3.up * 250f * position;
	}
}

public class PowerHUDSwipeIndicator : MonoBehaviour {

	public GameObject bombIndicator;
	public GameObject shieldIndicator;
	public GameObject bezerkIndicator;
	public GameObject root;
	
	/// <summary>
	/// Each indicator mirrors its power's IsReady; nothing changes while LemmyPowers has no
	/// instance.
	/// </summary>
	public void UpdateActiveIndicators () 
	{
		if(LemmyPowers.Instance == null) return;
		
		if(LemmyPowers.Instance.bomb.IsReady)
		{
			bombIndicator.SetActive(true);
		}
		else
		{
			bombIndicator.SetActive(false);
		}
		if(LemmyPowers.Instance.shield.IsReady)
		{
			shieldIndicator.SetActive(true);
		}
		else
		{
			shieldIndicator.SetActive(false);
		}
		if(LemmyPowers.Instance.autoClaw.IsReady)
		{
			bezerkIndicator.SetActive(true);
		}
		else
		{
			bezerkIndicator.SetActive(false);
		}
	}
	
	public void SetActive(bool active)
	{
		root.SetActive(active);
	}
}
