/*
 * Serializable bomb tuning: two ranges, a cooldown and two collection switches.
 */
using System;

[Serializable]
public class PowerBombSettings
{
	public float killRange;
	public float clearRange;
	public float cooldownDuration;
	public bool collectCoins;
	public bool collectHealth;
}
