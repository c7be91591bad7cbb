/// <summary>
/// Changes the HealthSettings: Lemmy's life and the healing from eyes.
/// </summary>
public class HealthEffect : ItemEffect
{
	public int MaxLife;
	public float HealingFromEyesBonus;

	public override void Apply(ItemEffectManager manager)
	{
		HealthSettings settings = manager.GetSettings<HealthSettings>();
		settings.MaxLife += MaxLife;
		settings.HealingFromEyesBonus += HealingFromEyesBonus;
	}

	public override string GetDefaultEffectValue()
	{
		return FirstValue(MaxLife, HealingFromEyesBonus);
	}
}
