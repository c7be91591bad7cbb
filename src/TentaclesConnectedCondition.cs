/*
 * Sets the condition while at least minimumConnectedTentacles tracked tips are connected, and
 * clears it when the count drops below that.
 */
using System;
using UnityEngine;

public class TentaclesConnectedCondition : BaseCondition 
{
	public int minimumConnectedTentacles = 1;
	public System.Collections.Generic.List<TentacleTip> connectedTips = new System.Collections.Generic.List<TentacleTip>();
		
	void OnTentacleConnect(TentacleTip tip) 
	{
		connectedTips.Add(tip);
		// With a minimum of 2, the first connect leaves the condition unchanged, the second sets
		// it, and one disconnect clears it.
		if (connectedTips.Count >= minimumConnectedTentacles)
		{
			SetConditionStatus(true);
		}
	}
	
	void OnTentacleDisconnect(TentacleTip tip) 
	{
		connectedTips.Remove(tip);
		if (connectedTips.Count < minimumConnectedTentacles) 
		{
			SetConditionStatus(false);
		}
	}
}
