/// <summary>
/// Changes the ClawSettings of Lemmy's claw.
/// </summary>
public class ClawEffect : ItemEffect
{
	public float extraRange;
	public float ripDurationModifier;

	public override void Apply(ItemEffectManager manager)
	{
		ClawSettings settings = manager.GetSettings<ClawSettings>();
		settings.extraRange += extraRange;
		// ripDurationModifier starts at 1 in ClawSettings, so an effect value of -0.25 on default
		// settings makes the multiplier 0.75.
		settings.ripDurationModifier += ripDurationModifier;
	}

	public override string GetDefaultEffectValue()
	{
		return FirstValue(extraRange, ripDurationModifier);
	}
}
