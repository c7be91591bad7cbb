/*
 * A Trail-type vanity effect that gives its serialized particle object to the handler when
 * applied.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class VanityEffectTrail : VanityEffect
{
	[SerializeField]
	private GameObject _particleObject;

	public GameObject ParticleObject
	{
		get
		{
			return _particleObject;
		}
	}

	public override void ApplyEffect(LemmyVanityItemsHandler handler)
	{
		handler.ApplyTrailEffect(_particleObject);
	}

	public override VanityType VanityType
	{
		get
		{
			return VanityType.Trail;
		}
	}

    public override void KeepReferences()
    {
        // Hands the particle object's transform to the shared PrefabReferenceKeeper, so the field
        // must be assigned before this is called.
        MonoSingleton<PrefabReferenceKeeper>.Instance.KeepReferences(_particleObject.transform);
    }
}
