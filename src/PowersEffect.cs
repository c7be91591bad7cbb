/// <summary>
/// Changes the PowersSettings shared by all three powers.
/// </summary>
public class PowersEffect : ItemEffect
{
	public float cooldownReduction;
	public float ammoConservationChance;

	public override void Apply(ItemEffectManager manager)
	{
		// Both additions below change the settings object the manager returns in place, so effects
		// applied to that same object add up.
		PowersSettings settings = manager.GetSettings<PowersSettings>();
		settings.cooldownReduction += cooldownReduction;
		settings.ammoConservationChance += ammoConservationChance;
	}

	public override string GetDefaultEffectValue()
	{
		return FirstValue(cooldownReduction, ammoConservationChance);
	}
}
