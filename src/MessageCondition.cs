/*
 * Becomes true when MessageEvent receives a string equal to message; nothing here sets it false.
 */
using UnityEngine;
using ElvaRen.Framework;

public class MessageCondition : BaseCondition
{
    public string message = "ConditionTrue";

    private void MessageEvent(string message)
    {
        if (this.message == message)
        {
            SetConditionStatus(true);
        }
    }
}
