using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

/// <summary>
/// Puts gear on Lemmy: the items the save game has equipped, or an item previewed in the shop
/// until the equipped ones are put back. It sits on Lemmy in the scene, so Instance is null
/// while there is no Lemmy.
/// </summary>
public class LemmyVanityItemsHandler : MonoBehaviour
{
	public static LemmyVanityItemsHandler Instance { get; private set; }

	/// <summary>
	/// The renderers that take the material of the eye gear.
	/// </summary>
	public Renderer[] eyeRenderers = new Renderer[0];

	private readonly Dictionary<VanityType, ItemTypeGear> shown = new Dictionary<VanityType, ItemTypeGear>();
	private GameObject accessory;
	private GameObject trail;

	public ItemTypeGear GearAccessory { get { return GetGear(VanityType.Body); } }
	public ItemTypeGear GearEye { get { return GetGear(VanityType.Eye); } }
	public ItemTypeGear GearTentacle { get { return GetGear(VanityType.Tentacle); } }
	public ItemTypeGear GearTrail { get { return GetGear(VanityType.Trail); } }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		ActivateSaveItems();
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// The gear shown in the slot; until one is applied, the one the save game has equipped.
	/// </summary>
	public ItemTypeGear GetGear(VanityType vanityType)
	{
		ItemTypeGear gear;
		return shown.TryGetValue(vanityType, out gear) ? gear : EquippedGear(vanityType);
	}

	/// <summary>
	/// Puts on the gear the save game has equipped in every slot.
	/// </summary>
	public void ActivateSaveItems()
	{
		foreach (VanityType vanityType in Enum.GetValues(typeof(VanityType)))
		{
			ApplyItem(EquippedGear(vanityType));
		}
	}

	public void ApplyActiveItems()
	{
		ResetToEquippedItems();
	}

	/// <summary>
	/// Takes off what is previewed: a slot that shows other gear than the equipped gets it back.
	/// </summary>
	public void ResetToEquippedItems()
	{
		foreach (VanityType vanityType in Enum.GetValues(typeof(VanityType)))
		{
			if (!Equals(GetGear(vanityType), EquippedGear(vanityType)))
			{
				ApplyItem(EquippedGear(vanityType));
			}
		}
	}

	/// <summary>
	/// Equips the gear: the save game keeps it for its slot and Lemmy wears it.
	/// </summary>
	public void SetActiveItem(ItemTypeGear gear)
	{
		ItemTypeGear oldItem = EquippedGear(gear.VanityEffect.VanityType);
		SessionHandler.Instance.SaveGame.activeVanityItems[gear.VanityEffect.VanityType] = gear.BrainCloudKey;
		ApplyItem(gear);
		MessageSystem.Send(new EquippedGearChanged(oldItem, gear));
	}

	/// <summary>
	/// Puts the gear on Lemmy without equipping it; returns the gear now shown.
	/// </summary>
	public ItemTypeGear ApplyItem(ItemTypeGear gear)
	{
		shown[gear.VanityEffect.VanityType] = gear;
		gear.VanityEffect.ApplyEffect(this);
		return gear;
	}

	public void ApplyAccessoryEffect(VanityAccessory accessoryPrefab)
	{
		accessory = Replace(accessory, accessoryPrefab.gameObject);
	}

	public void ApplyEyeEffect(Material eyeMaterial)
	{
		for (int i = 0; i < eyeRenderers.Length; i++)
		{
			eyeRenderers[i].sharedMaterial = eyeMaterial;
		}
	}

	public void ApplyTentacleEffect(Tentacle tentacle)
	{
		Lemmy.Instance.TentacleLogic.ApplyTentacleToTips(tentacle);
	}

	public void ApplyTrailEffect(GameObject particleObject)
	{
		trail = Replace(trail, particleObject);
	}

	public void ShowVanityItems()
	{
		accessory.SetActive(true);
		trail.SetActive(true);
	}

	public void HideVanityItems()
	{
		accessory.SetActive(false);
		trail.SetActive(false);
	}

	private ItemTypeGear EquippedGear(VanityType vanityType)
	{
		return ItemLibrary.Item<ItemTypeGear>(SessionHandler.Instance.SaveGame.activeVanityItems[vanityType]);
	}

	/// <summary>
	/// Destroys the old instance and puts a new one of the prefab on Lemmy.
	/// </summary>
	private GameObject Replace(GameObject old, GameObject prefab)
	{
		if (old != null)
		{
			Destroy(old);
		}
		GameObject instance = (GameObject)Instantiate(prefab);
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		return instance;
	}
}
