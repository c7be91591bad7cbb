/*
 * Tracks connected tentacle tips. Every connect sets the condition true, and it goes false once
 * the last tracked tip disconnects.
 */
using UnityEngine;

public class OnTentacleConnectCondition : BaseCondition 
{
	public System.Collections.Generic.List<TentacleTip> connectedTips = new System.Collections.Generic.List<TentacleTip>();
		
	void OnTentacleConnect(TentacleTip tip) 
	{
		connectedTips.Add(tip);
		SetConditionStatus(true);
	}
	
	void OnTentacleDisconnect(TentacleTip tip) 
	{
		// Removes only one entry, so a tip added twice needs two disconnects.
		connectedTips.Remove(tip);
		if (connectedTips.Count == 0) 
		{
			SetConditionStatus(false);
		}
	}
}
