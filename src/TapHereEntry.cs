using System;
using UnityEngine;

/// <summary>
/// One tap hint of a tutorial step: shown until its condition is met, then the next one shows.
/// </summary>
[Serializable]
public class TapHereEntry
{
	public GameObject TapHereIndicator;
	public BaseCondition TapDoneCondition;
}
