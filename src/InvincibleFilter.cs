/*
 * Sets damage to zero in both the soak and the multiply pass. It expires once UpdateFilter has
 * subtracted enough time to bring duration to zero or below.
 */
using UnityEngine;

public class InvincibleFilter : LemmyDamageFilter 
{
	float duration;

	public InvincibleFilter(float duration)
	{
		this.duration = duration;
	}

	public override void UpdateFilter (float deltaTime)
	{
		duration -= deltaTime;
	}

	public override bool IsDestroyed {
		get {
			return duration <= 0;
		}
	}

	public override void ApplySoak (ref DamageData damageData)
	{
		damageData.damage = 0;
	}

	public override void ApplyMultiply (ref DamageData damageData)
	{
		damageData.damage = 0;
	}

	public void Destroy()
	{
		duration = 0;
	}

}
