/// <summary>
/// Changes the BezerkSettings of the auto-claw power.
/// </summary>
public class BezerkEffect : ItemEffect
{
	public float range;
	public float ripsPerSecond;
	public float duration;
	public float cooldownDuration;
	public bool ghostClaw;
	public float healBonus;

	public override void Apply(ItemEffectManager manager)
	{
		// Each value is added to what the settings already hold rather than replacing it:
		// healBonus starts at 1 in BezerkSettings, so an effect with healBonus 0.5 on default
		// settings makes it 1.5.
		BezerkSettings settings = manager.GetSettings<BezerkSettings>();
		settings.range += range;
		settings.ripsPerSecond += ripsPerSecond;
		settings.duration += duration;
		settings.cooldownDuration += cooldownDuration;
		// The OR keeps ghostClaw on once any applied effect has set it; a false here never turns
		// it off.
		settings.ghostClaw |= ghostClaw;
		settings.healBonus += healBonus;
	}

	public override string GetDefaultEffectValue()
	{
		return FirstValue(range, ripsPerSecond, duration, cooldownDuration, healBonus);
	}
}
