/*
 * Sets its condition status to true whenever OnSectionEnter is invoked.
 */
using ElvaRen.FFWD;
using UnityEngine;

public class OnSectionEnterCondition : BaseCondition
{

    public OnSectionEnterCondition()
    {
    }

    void OnSectionEnter()
    {
        SetConditionStatus(true);
    }
}
