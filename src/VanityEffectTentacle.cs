/*
 * A Tentacle-type vanity effect whose only data is a serialized tentacle, which it passes to the
 * handler when applied.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class VanityEffectTentacle : VanityEffect
{
	[SerializeField]
	private Tentacle _tentacle;

	public Tentacle Tentacle
	{
		get
		{
			return _tentacle;
		}
	}

	public override void ApplyEffect(LemmyVanityItemsHandler handler)
	{
		handler.ApplyTentacleEffect(_tentacle);
	}

	public override VanityType VanityType
	{
		get
		{
			return VanityType.Tentacle;
		}
	}

    public override void KeepReferences()
    {
        // Reads the tentacle's transform, so a tentacle must be assigned before this runs.
        MonoSingleton<PrefabReferenceKeeper>.Instance.KeepReferences(_tentacle.transform);
    }
}
