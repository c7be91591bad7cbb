/*
 * Drives a trigger that fires once its attached conditions are met, optionally after a delay, and
 * can refire periodically or be reset. A shared batcher calls BatchUpdate every frame. That call
 * advances any pending delay, handles reactivation, evaluates the conditions, then runs the
 * subclass's UpdateAction hook. Activation runs the DoOnActivate override, then the onActivate
 * callback. It also records the action in a static list shared by all instances, so the static
 * reset methods can later reset those actions together.
 */
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;

/// <summary>
/// Base trigger.
/// </summary>
public class BaseAction : BatchedBehavior<ElvaRen.Tentacles2Touch.BaseActionBatcher, BaseAction>
{
	/// <summary>
	/// Shared across all instances; Reset removes an entry, so the static reset loops walk it
	/// backward.
	/// </summary>
	private static readonly List<BaseAction> activatedActions = new List<BaseAction>();
	
	public enum ActivatorBool
	{
		AND,
		OR
	}
	
	public List< BaseCondition > conditions = new List< BaseCondition >();
	public ActivatorBool logic;
	/// <summary>
	/// Values of zero or below disable refiring; with 5, the action refires each time more than 5
	/// seconds have passed since its last activation.
	/// </summary>
	public float reactivationTime = -1;
	public bool addAllConditions = true;
	public float activationDelay;
	public bool resetOnRespawn = true;
	
	bool _isActivated = false;
	protected bool isActivated { get { return _isActivated; } private set { _isActivated = value; } }
	
	float delayTimer = 0.0f;
	bool doingDelayedActivation = false;
	float timeSinceLastActivation;
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public System.Action onActivate
	{
		get;
		set;
	}
	
	protected virtual void Start()
	{
		// Components on the same object are appended to the inspector list, so a condition listed
		// there too appears twice, which leaves AND and OR results unchanged.
		if (addAllConditions)
		{
			conditions.AddRange(GetComponents<BaseCondition>());
		}
	}
	
	public void Activate()
	{
		if (isActivated) return;
		timeSinceLastActivation = 0;
		isActivated = true;
		doingDelayedActivation = false;
		
		DoOnActivate();
		
		if (onActivate != null) onActivate();
		
		// Very primitive mechanism for keeping track of activated actions;
		// should only used for the simple ones
		activatedActions.Add(this);
	}
	
	protected virtual void DoOnActivate() { }
	
	public void BatchUpdate(float deltaTime)
	{
		if (this == null) return;
		
		if (doingDelayedActivation)
		{
			delayTimer -= Time.deltaTime;
			if (delayTimer <= 0.0f) Activate();
		}
		
		if  (isActivated)
		{
			timeSinceLastActivation += Time.deltaTime;
			
			if ((reactivationTime > 0) && (timeSinceLastActivation > reactivationTime))
			{
				// Clearing the flag first lets Activate pass its guard, which restarts the timer
				// and fires the hooks again.
				isActivated = false;
				Activate();
			}
		}
		
		// If not activated, check conditions (activation might have happened now)
		CheckConditions();
		
		UpdateAction(deltaTime);
	}
	
	protected virtual void UpdateAction(float deltaTime)
	{
	}
	
	private void CheckConditions()
	{
		if (doingDelayedActivation) return;
		
		// If already activated, stop checking
		if (isActivated) return;
		
		if (logic == ActivatorBool.AND)
		{
			// An empty list never activates under AND; null entries are skipped, so a list holding
			// null and one met condition activates.
			bool act = conditions.Count > 0;
			for (int i = 0; i < conditions.Count; i++)
			{
				if (conditions[i] != null && !conditions[i].conditionStatus)
				{
					act = false;
					break;
				}
			}
			
			if (act)
			{
				// A positive delay defers Activate to BatchUpdate, and CheckConditions stops
				// evaluating until it fires.
				if (activationDelay > 0.0f)
				{
					doingDelayedActivation = true;
					delayTimer = activationDelay;
				}
				else
				{
					Activate();
				}
			}
		}
		else
		{
			bool act = false;
			for (int i = 0; i < conditions.Count; i++)
			{
				if (conditions[i] != null && conditions[i].conditionStatus)
				{
					act = true;
					break;
				}
			}
			
			if (act)
			{
				if (activationDelay > 0.0f)
				{
					doingDelayedActivation = true;
					delayTimer = activationDelay;
				}
				else
				{
					Activate();
				}
			}
		}
	}
	
	public static void ResetAllActions()
	{
		for (var i = activatedActions.Count - 1; i >= 0; i--)
		{
			if (activatedActions[i]) activatedActions[i].Reset();
		}
	}
	
	public static void ResetOnRespawnAllActions()
	{
		for (var i = activatedActions.Count - 1; i >= 0; i--)
		{
			if (activatedActions[i].resetOnRespawn && activatedActions[i])
				activatedActions[i].Reset();
		}
	}
	
	private void OnSectionReset()
	{
		Reset();
	}
	
	public void Reset()
	{
		if (isActivated)
		{
			DoOnReset();
			isActivated = false;
			delayTimer = 0.0f;
			doingDelayedActivation = false;
			timeSinceLastActivation = 0.0f;
			activatedActions.Remove(this);
		}
	}
	
	protected virtual void DoOnReset() { }
	
	protected virtual void OnDrawGizmos()
	{
		float delayProgression = 0.0f;
		
		if (doingDelayedActivation)
		{
			// With a 2-second delay and 0.5 left this gives 0.25, so the sphere below has radius
			// 2.25, widening to 3 as the delay runs out.
			delayProgression = delayTimer / activationDelay;
		}
		
		if (_isActivated) Gizmos.DrawIcon(transform.position, "icon_trigger_activated");
		else Gizmos.DrawIcon(transform.position, "icon_trigger");
		
		if (conditions != null)
		{
			for (int i = 0; i < conditions.Count; i++)
			{
				if (conditions[i] != null)
				{
					if (conditions[i].conditionStatus) Gizmos.color = Color.green;
					else Gizmos.color = Color.white;
					
					if (conditions[i] is MonoBehaviour)
					{
						Gizmos.DrawLine(transform.position, conditions[i].transform.position);
					}
				}
			}
		}
		
		if (doingDelayedActivation)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, 3.0f * (1.0f - delayProgression));
		}
	}
}
