/// <summary>
/// Changes the PowerShieldSettings of the shield power.
/// </summary>
public class ShieldEffect : ItemEffect
{
	public float duration;
	public float hits;
	public float cooldownDuration;
	public bool DamageOnContact;
	public float extraCoinGrabRange;

	public override void Apply(ItemEffectManager manager)
	{
		PowerShieldSettings settings = manager.GetSettings<PowerShieldSettings>();
		settings.duration += duration;
		// hits is summed as a float; since only whole hits count, two effects of 0.5 each together
		// add one hit.
		settings.hits += hits;
		settings.cooldownDuration += cooldownDuration;
		// OR-ed, so one effect enabling contact damage keeps it on whatever later effects hold.
		settings.DamageOnContact |= DamageOnContact;
		settings.extraCoinGrabRange += extraCoinGrabRange;
	}

	public override string GetDefaultEffectValue()
	{
		// DamageOnContact is not passed to FirstValue; only the four numeric fields are.
		return FirstValue(duration, hits, cooldownDuration, extraCoinGrabRange);
	}
}
