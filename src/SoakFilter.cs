/// <summary>
/// Damage filter that swallows whole hits, up to a number of them, for a limited time: the
/// shield's filter. It is done when the hits are used up or the time runs out.
/// </summary>
public class SoakFilter : LemmyDamageFilter
{
	int hitsLeft;
	float duration;
	float time;

	public SoakFilter(int hits, float duration)
	{
		this.hitsLeft = hits;
		this.duration = duration;
	}

	public int HitsLeft
	{
		get { return hitsLeft; }
	}

	/// <summary>
	/// How much of the duration has passed, 0 to 1.
	/// </summary>
	public float DurationFraction
	{
		get { return time / duration; }
	}

	public override bool IsDestroyed
	{
		get { return hitsLeft <= 0 || time >= duration; }
	}

	public override void UpdateFilter(float deltaTime)
	{
		time += deltaTime;
	}

	public override void ApplySoak(ref DamageData damageData)
	{
		if (hitsLeft > 0 && damageData.damage > 0)
		{
			damageData.damage = 0;
			hitsLeft--;
		}
	}

	public override void ApplyMultiply(ref DamageData damageData)
	{
	}
}
