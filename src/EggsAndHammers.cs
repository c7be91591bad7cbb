using System;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

/// <summary>
/// Egg hatch timers, and the egg, hammer and revive token pickups between pit stops. An egg's
/// timer runs DaysToHatch from the time the save game keeps for it (set the first time it is
/// asked for); when it has run out the player is offered the egg's hammer and the timer starts
/// again.
/// </summary>
public class EggsAndHammers : MonoSingleton<EggsAndHammers>
{
	protected override void Awake()
	{
		base.Awake();
		MessageSystem.Register<AwardHammer>(OnAwardHammer, gameObject);
	}

	/// <summary>
	/// Hatch notifications are never scheduled here: the platform offers no local notifications,
	/// so there are none to cancel.
	/// </summary>
	public void CancelAllNotifications()
	{
	}

	public TimeSpan GetEggTimerLeft(ItemTypeEgg egg)
	{
		TimeSpan left = HatchTime(egg) - DateTime.UtcNow;
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	/// <summary>
	/// Hours, minutes and seconds, e.g. "26:03:09".
	/// </summary>
	public string TimeSpanToEggTime(TimeSpan time)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	/// <summary>
	/// When the egg has hatched by the server's time, restarts its timer and offers its hammer.
	/// </summary>
	public void CheckEggTimerAndAward(ItemTypeEgg egg, DateTime serverTime)
	{
		if (serverTime < HatchTime(egg))
		{
			return;
		}
		SessionHandler.Instance.SaveGame.SetSaveGameEggTime(egg, serverTime);
		GlobalLocalizationsManager strings = GlobalLocalizationsManager.Instance;
		MessageSystem.Send(new ShowEggHatchHammerBonus(strings.EggHatchHammerBonus, strings.EggHatchHammerBonusText, strings.BasicOK, egg, ItemLibrary.Item<ItemTypeHammer>(egg.HammerKey)));
	}

	/// <summary>
	/// Places at most one pickup in the sprint's sections, drawn by the tweakable weights: an
	/// egg, a hammer, a revive token (its weight scaled by the stockpile curve at the tokens the
	/// player holds) or nothing. It goes to a position marked for its kind, if there is one.
	/// </summary>
	public void RandomizePickupsInSections(List<LevelSection> sections)
	{
		List<EggAndHammerPickupPosition> positions = sections.SelectMany(section => section.eggAndHammerPositions).ToList();
		if (positions.Count == 0)
		{
			return;
		}
		ItemLibrary library = ItemLibrary.Instance;
		TweakableData tweaks = TweakableData.Instance;
		float tokenWeight = tweaks.spawnReviveTokenBetweenPistopsWeight * tweaks.spawnReviveTokenStockpileModifier.Evaluate(IdentityHandler.Vault.Count(library.ReviveToken.BrainCloudKey));
		float egg = tweaks.spawnEggBetweenPitstopsWeight;
		float hammer = egg + tweaks.spawnHammerBetweenPitstopsWeight;
		float token = hammer + tokenWeight;
		float roll = UnityEngine.Random.Range(0f, token + tweaks.spawnNothingBetweenPistopsWeight);
		ItemType item;
		Func<EggAndHammerPickupPosition, bool> marked;
		if (roll < egg)
		{
			item = RandomItem(library.Eggs);
			marked = position => position.forceEggHere;
		}
		else if (roll < hammer)
		{
			item = RandomItem(library.Hammers);
			marked = position => position.forceHammerHere;
		}
		else if (roll < token)
		{
			item = library.ReviveToken;
			marked = position => position.forceReviveTokenHere;
		}
		else
		{
			return;
		}
		if (positions.Any(marked))
		{
			positions = positions.Where(marked).ToList();
		}
		Transform spot = positions[UnityEngine.Random.Range(0, positions.Count)].transform;
		GameObject pickup = (GameObject)Instantiate(item.pickupPrefab);
		pickup.transform.parent = spot;
		pickup.transform.localPosition = Vector3.zero;
	}

	private void OnAwardHammer(AwardHammer message)
	{
		IdentityHandler.Vault.Give(message.HammerName, 1, true);
	}

	private DateTime HatchTime(ItemTypeEgg egg)
	{
		SaveGame saveGame = SessionHandler.Instance.SaveGame;
		if (saveGame.GetSaveGameEggTime(egg) == default(DateTime))
		{
			saveGame.SetSaveGameEggTime(egg, DateTime.UtcNow);
		}
		return saveGame.GetSaveGameEggTime(egg).AddDays(egg.DaysToHatch);
	}

	private static ItemType RandomItem(ItemList items)
	{
		return items.ElementAt(UnityEngine.Random.Range(0, items.Count()));
	}
}
