using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.ActionConditionMessages;

/// <summary>
/// The BaseCondition class is the base behavior used by all conditions. <p>
/// Conditions serve a simple purpose: they each set their internal status (conditionStatus) to
/// true or false, based on simple game conditions: a comparison between values in game (player hit points &lt; 10),
/// an action completion (animation complete), collision (player has collided with door), etc.  They only
/// set this status; they have no affect on the behavior of the game themselves.  Conditions are used by actions,
/// and (together with BaseAction) can be used to add custom behavior to the underlying game.</p>
/// </summary>
public abstract class BaseCondition : BatchedBehavior<BaseConditionBatcher, BaseCondition>
{
	/// <summary>
	/// Delegate function used to create OnChangedTrue references and accessors
	/// </summary>
	public delegate void OnConditionChangedTrue (BaseCondition condition);

	/// <summary>
	/// OnConditionChangedTrue delegate instance, called when the condition's conditionStatus property is set to true
	/// </summary>
	public OnConditionChangedTrue onConditionChangedTrue { get; set; }

	/// <summary>
	/// Delegate function used to create OnChangedFalse references and accessors
	/// </summary>
	public delegate void OnConditionChangedFalse (BaseCondition condition);

	/// <summary>
	/// OnConditionChangedFalse delegate instance, called when the condition's conditionStatus property is set to false
	/// </summary>
	public OnConditionChangedFalse onConditionChangedFalse { get; set; }

	/// <summary>
	/// After how long a true conditionStatus is reset to false.
	/// </summary>
	public float resetOnLateUpdateAfter = -1;

	/// <summary>
	/// The condition status.  Generally set to true or false if something meaningful happens, e.g. the condition has been
	/// met.  Actions use this status to know when to run.
	/// </summary>
	private bool _conditionStatus;
    public bool conditionStatus
	{
		get { return _conditionStatus; }
		private set
		{
            _conditionStatus = value;
		}
	}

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

	/// <summary>
	/// During Start, this method registeres that we want to know about broadcast messages sent.
	/// </summary>
	protected virtual void Start()
	{
		MessageSystem.Register<ResetAllConditions>(ResetAllConditions, this.gameObject);
	}

	/// <summary>
	/// Entry point from the BaseConditionBatcher (instead of Update).  Has default behavior that just calls UpdateCondition.
	/// You should override UpdateCondition, not this method.
	/// </summary>
	/// <param name="deltaTime">amount of time since last frame, ditto UnityEngine.Time.deltaTime.</param>
    public void BatchUpdate(float deltaTime)
    {
        // Unity overloads == so a destroyed component compares equal to null; the batcher can
        // still hold a destroyed entry for a frame, so skip it.
        if (this == null) { 
            return; 
        }

		// The timer only runs while the status is true; it stays at -1 while false, so the
		// late-update reset never fires on a false condition.
		if (conditionStatus)
		{
			timeSinceConditionSetTrue += deltaTime;
		}

        UpdateCondition(deltaTime);
    }

	/// <summary>
	/// All conditions must implement their own behavior with this method.  For example, check an action's cooldown timer:
	/// <code>
	/// protected override void UpdateCondition(float deltaTime)
	/// {
	///     SetConditionStatus(((BaseAction)target).cooldownTimeLeft == 0f);
	/// }
	/// </code>
	/// </summary>
	/// <param name="deltaTime">amount of time since last frame, ditto UnityEngine.Time.deltaTime.</param>
    protected virtual void UpdateCondition(float deltaTime)
	{
		// Do nothing, there's no way to update
	}

	//the following record time since conditionStatus flags changes.  How is this useful?  Consider a condition checking
	//input.  The condition may be true only for a frame (if the spacebar was pressed, for example).  There's no way to know
	//in a declarative script (such as PlayMaker) if the spacebar was pressed a sufficient number of frames in a row.
	private float timeSinceConditionSetTrue = -1;

	/// <summary>
	/// Reset the condition if it's timer has expired.  Important because the condition might be retested, e.g. if an action remains
	/// triggered, without resetting the condition.  Setting resetOnLateUpdateAfter to -1 turns off this behavior.
	/// </summary>
    public void BatchLateUpdate()
    {
        // Same guard as in BatchUpdate: after the object is destroyed, the overloaded null test
        // makes this check true.
        if (this == null) { return; }

        // -1 disables auto-reset. The test is strictly greater: with resetOnLateUpdateAfter = 0.5
        // and 0.016 s frames, the reset runs on the 32nd frame after turning true (0.512 > 0.5).
        if (resetOnLateUpdateAfter != -1 && timeSinceConditionSetTrue > resetOnLateUpdateAfter)
        {
            DoReset();
        }        
    }


	/// <summary>
	/// Set the condition's status (true or false).  Sets off onConditionChangedTrue and onConditionChangedFalse delegate events.
	/// </summary>
	/// <param name="_status">_status new condition status</param>
    protected void SetConditionStatus(bool _status)
    {
        // The override hook runs before the delegates and before the stored status changes, so
        // inside it conditionStatus still holds the old value.
        if (_status != conditionStatus)
        {
			DoOnChangeConditionStatus(_status);
        }

        // The delegates fire only on a real change; setting the same status again does not call
        // them.
        if (!conditionStatus && _status)
        {
			if (onConditionChangedTrue != null)
			{
				onConditionChangedTrue(this);
			}

			// Restarts the elapsed-time count used by BatchLateUpdate on each false-to-true
			// change.
			timeSinceConditionSetTrue = 0;
		}

        if(conditionStatus && !_status)
        {
			if (onConditionChangedFalse != null)
			{
				onConditionChangedFalse(this);
			}
	
			timeSinceConditionSetTrue = -1f;
		}

        // Stored last, so delegate handlers that read conditionStatus still see the old value.
        conditionStatus = _status;
    }
	
	/// <summary>
	/// You can override this method to additional behavior when the condition status changes; this has a similar effect to listening to onConditionChangedTrue.
	/// </summary>
	/// <param name="newStatus">parameter is true if the newStatus is true; false means the status is false</param>
	protected virtual void DoOnChangeConditionStatus(bool newStatus)
	{
	}

	/// <summary>
	/// Message received in response to a framework ResetAllConditions message.
	/// </summary>
	/// <param name="message">message sent with every ResetAllConditions message.</param>
	private void ResetAllConditions(ResetAllConditions message)
	{
		Reset();
	}

	/// <summary>
	/// Use this to force reset the condition, without waiting for the end of the frame.
	/// </summary>
	public void Reset()
	{
		DoReset();
	}

	private void OnSectionReset ()
	{
		DoReset();
	}
	/// <summary>
	/// Standard (non-message based) reset behavior.  Both OnSectionReset and ResetAllConditions message receive function can call this.
	/// </summary>
	protected void DoReset()
	{
		// DoReset fires the hook but not onConditionChangedFalse, and it leaves
		// timeSinceConditionSetTrue unchanged. The next SetConditionStatus(true) resets that timer
		// to 0.
		if (conditionStatus)
		{
			DoOnChangeConditionStatus(false);
			conditionStatus = false;
		}
	}

	/// <summary>
	/// Default behavior for showing if a condition is satisfied in Unity scene editor.  Checkmark = status true.  Since the behavior is shared
	/// across all BaseConditions, updating the icon only requires that the icon is replaced in the Unity editor gizmo folder.
	/// </summary>
	protected virtual void OnDrawGizmos()
	{
		if (conditionStatus)
		{
			Gizmos.DrawIcon(transform.position, "icon_checkmark_checked"); 
		}
		else
		{
			Gizmos.DrawIcon(transform.position, "icon_checkmark_unchecked");
		}
	}

	/// <summary>
	/// Validates a set of conditions, returning true if the set evaluates true for a given Any or All logic value.
	/// </summary>
	/// <returns><c>true</c>, if conditions were checked, <c>false</c> otherwise.</returns>
	/// <param name="conditions">Conditions.</param>
	/// <param name="logic">Logic: if logic is ANY, the method can return true as soon as a conditionStatus is found to be true; if logic is ALL, the method returns true only if all conditions return true.</param>
	public static bool CheckConditions(List<BaseCondition> conditions, BaseAction.ActivatorBool logic)
	{
		if (logic == BaseAction.ActivatorBool.AND)
		{
			bool conditionsMet = true;
			
			// An empty list never satisfies All. Otherwise the loop would fall through with
			// conditionsMet still true.
			if (conditions.Count == 0)
			{
				conditionsMet = false;
			}
			for (int i = 0; i < conditions.Count; i++)
			{
				// Null entries are skipped, so under All a list that holds only nulls counts as
				// met.
				if (conditions[i] != null && !conditions[i].conditionStatus)
				{
					conditionsMet = false;
					break;
				}
			}
			if (conditionsMet)
			{
				return true;
			}
		}
		else //ANY
		{
			bool conditionsMet = false;
			
			for (int i = 0; i < conditions.Count; i++)
			{
				if (conditions[i] != null &&  conditions[i].conditionStatus)
				{
					conditionsMet = true;
					break;
				}
			}
			if (conditionsMet)
			{
				return true;
			}
		}
		return false;
	}
}
