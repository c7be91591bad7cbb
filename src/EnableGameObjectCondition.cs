/*
 * Makes the condition true while its component is enabled and false once it is disabled.
 */
using UnityEngine;

public class EnableGameObjectCondition : BaseCondition
{
    protected override void OnEnable()
    {
        base.OnEnable();
        SetConditionStatus(true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SetConditionStatus(false);
    }
}
