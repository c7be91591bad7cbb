/*
 * A vanity effect of type Body. It applies its serialized accessory through the handler and passes
 * KeepReferences on to that accessory.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class VanityEffectAccessory : VanityEffect
{
	public VanityAccessory Accessory
	{
		get { return _accessory; }
	}
	
	[SerializeField]
	VanityAccessory _accessory;

	public override void ApplyEffect(LemmyVanityItemsHandler handler)
	{
		handler.ApplyAccessoryEffect(_accessory);
	}

	public override VanityType VanityType { get { return global::VanityType.Body; } }

    public override void KeepReferences()
    {
    	_accessory.KeepReferences();
    }
}
