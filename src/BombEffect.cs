/// <summary>
/// Changes the PowerBombSettings of the bomb power.
/// </summary>
public class BombEffect : ItemEffect
{
	public float killRange;
	public float clearRange;
	public float cooldownDuration;
	public bool collectCoins;
	public bool collectHealth;

	public override void Apply(ItemEffectManager manager)
	{
		PowerBombSettings settings = manager.GetSettings<PowerBombSettings>();
		// Ranges and cooldown are added, so a negative cooldownDuration here shortens the bomb's
		// cooldown.
		settings.killRange += killRange;
		settings.clearRange += clearRange;
		settings.cooldownDuration += cooldownDuration;
		// The OR means an effect can only switch coin and health collection on, never off.
		settings.collectCoins |= collectCoins;
		settings.collectHealth |= collectHealth;
	}

	public override string GetDefaultEffectValue()
	{
		return FirstValue(killRange, clearRange, cooldownDuration);
	}
}
