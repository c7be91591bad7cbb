/*
 * Base health values; ItemEffectManager copies them, then HealthEffects add onto them.
 */
using System;

[Serializable]
public class HealthSettings
{
	public int MaxLife;
	public float HealingFromEyesBonus = 1f;
}
