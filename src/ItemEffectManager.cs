using System;
using System.Collections.Generic;
using System.Reflection;
using ElvaRen.Framework;
using UnityEngine;
using static ElvaRen.Messages.CommerceMessages;

/// <summary>
/// Holds the game's settings as the player's items leave them: the base values set on this
/// prefab plus the effects of every owned item and of the run's one temporary item. The settings
/// objects handed out stay the same and are updated in place when the vault or the temporary item
/// changes.
/// </summary>
public class ItemEffectManager : MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>
{
	public struct Creator : SingletonCreator
	{
		string SingletonCreator.ResourcePath { get { return "Core/RSC_ItemEffectManager"; } }
	}

	[SerializeField]
	private ScoreSettings _score = new ScoreSettings();
	[SerializeField]
	private HealthSettings _health = new HealthSettings();
	[SerializeField]
	private PowersSettings _powers = new PowersSettings();
	[SerializeField]
	private BezerkSettings _bezerk = new BezerkSettings();
	[SerializeField]
	private PowerShieldSettings _shield = new PowerShieldSettings();
	[SerializeField]
	private PowerBombSettings _bomb = new PowerBombSettings();
	[SerializeField]
	private ClawSettings _claw = new ClawSettings();

	private readonly Dictionary<Type, object> current = new Dictionary<Type, object>();

	/// <summary>
	/// The temporary item bought for this run, or null.
	/// </summary>
	public ItemTypeTemporary TemporaryItem { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		foreach (object settings in BaseSettings())
		{
			current[settings.GetType()] = Activator.CreateInstance(settings.GetType());
		}
		MessageSystem.Register<VaultChanged>(OnVaultChanged, gameObject);
		MessageSystem.Register<ItemPurchased>(OnItemPurchased, gameObject);
		UpdateSettings();
	}

	public T GetSettings<T>()
	{
		return (T)current[typeof(T)];
	}

	public void ResetTemporaryItem()
	{
		TemporaryItem = null;
		UpdateSettings();
	}

	private void OnItemPurchased(ItemPurchased message)
	{
		if (message.itemType is ItemTypeTemporary)
		{
			TemporaryItem = (ItemTypeTemporary)message.itemType;
			UpdateSettings();
		}
	}

	private void OnVaultChanged(VaultChanged message)
	{
		UpdateSettings();
	}

	private object[] BaseSettings()
	{
		return new object[] { _score, _health, _powers, _bezerk, _shield, _bomb, _claw };
	}

	/// <summary>
	/// Sets every settings object back to its base values, then applies the effects of the owned
	/// items and of the temporary item; a temporary item counts only while it is the active one.
	/// Then StatsChanged tells those who read the settings once.
	/// </summary>
	private void UpdateSettings()
	{
		foreach (object settings in BaseSettings())
		{
			object target = current[settings.GetType()];
			foreach (FieldInfo field in settings.GetType().GetFields())
			{
				field.SetValue(target, field.GetValue(settings));
			}
		}
		foreach (KeyValuePair<string, ItemType> pair in ItemLibrary.AllItems)
		{
			ItemTypeWithEffects item = pair.Value as ItemTypeWithEffects;
			if (item != null && !(item is ItemTypeTemporary) && IdentityHandler.Vault.Has(item))
			{
				ApplyEffects(item);
			}
		}
		if (TemporaryItem != null)
		{
			ApplyEffects(TemporaryItem);
		}
		MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.StatsChanged());
	}

	private void ApplyEffects(ItemTypeWithEffects item)
	{
		foreach (ItemEffect effect in item.ItemEffects)
		{
			effect.Apply(this);
		}
	}
}
