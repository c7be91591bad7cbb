/*
 * A vanity effect of type Eye that hands its serialized material to the handler's eye effect when
 * applied, and registers no prefab references.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class VanityEffectEye : VanityEffect
{
	[SerializeField]
	private Material _eyeMaterial;

	public Material EyeMaterial
	{
		get
		{
			return _eyeMaterial;
		}
	}

	public override void ApplyEffect(LemmyVanityItemsHandler handler)
	{
		handler.ApplyEyeEffect(_eyeMaterial);
	}

	public override VanityType VanityType
	{
		get
		{
			return VanityType.Eye;
		}
	}

    public override void KeepReferences() { }
}
