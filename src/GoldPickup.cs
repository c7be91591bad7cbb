/*
 * Coin behavior layered on a BasePickup on the same object: it credits gold when the pickup lands
 * and widens the grab radius while the shield power is active. A batcher passes the shield state
 * to BathUpdate each frame. A CollectCoinsInRange message can grab the coin from farther away. The
 * settings are static and loaded once for all coins.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using ElvaRen.Tentacles2Touch;

public class GoldPickup : BatchedBehavior<GoldPickupBatcher, GoldPickup>
{
	#region Batched GoldPickup
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}
	#endregion

	private void Awake()
	{
		if (pickup == null)
		{
			pickup = GetComponent<BasePickup>();
		}
		if (settings == null)
		{
			settings = ItemEffectManager.Instance.GetSettings<PowerShieldSettings>();
		}
		if (scoreSettings == null)
		{
			scoreSettings = ItemEffectManager.Instance.GetSettings<ScoreSettings>();
		}
		MessageSystem.Register<ItemMessages.CollectCoinsInRange>(CollectIfInRange, gameObject);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		MessageSystem.UnRegister<ItemMessages.CollectCoinsInRange>(CollectIfInRange);
	}

	#region Members
	private bool extraRangeActive;

	[SerializeField] private BasePickup pickup;
	[SerializeField] private UIBlingData CoinBling = null;

	private static PowerShieldSettings settings = null;
	private static ScoreSettings scoreSettings = null;

	private bool wasPickedup;
	#endregion

	#region Messages
	private void OnPickup()
	{
		MessageSystem.Send(new SessionMessages.CoinsChanged());
		// Every coin grabbed feeds the score multiplier.
		MessageSystem.Send(new SessionMessages.IncreaseMultiplier(TweakableData.Instance.MuliplierAmountPerCoin));
		// Gold is added by AddCoins when the bling calls back, not here; wasPickedup keeps
		// OnDespawned from adding it a second time.
		CoinBling.FireBling(AddCoins, 0f);
		wasPickedup = true;
	}

	private void AddCoins()
	{
		// Two gold when DoubleCoins is set, otherwise one.
		MessageSystem.Send(new SessionMessages.AddGold(scoreSettings.DoubleCoins ? 2 : 1, true));
	}

	private void OnSpawned()
	{
		extraRangeActive = false;
		wasPickedup = false;
	}

	private void OnDespawned()
	{
		// A coin removed without being picked up still credits its gold here.
		if (!wasPickedup)
		{
			AddCoins();
		}
	}

	private void CollectIfInRange(ItemMessages.CollectCoinsInRange message)
	{
		if (gameObject.activeInHierarchy)
		{
			pickup.CheckGrabDistance(message.MaxDistance);
		}
	}
	#endregion

	public void BathUpdate(bool shieldActive)
	{
		// Acts only when the shield state changes, so ExtraGrabRadius is written once per switch
		// rather than every frame.
		if (!extraRangeActive && shieldActive)
		{
			extraRangeActive = true;
			pickup.ExtraGrabRadius = settings.extraCoinGrabRange;
		}
		else if (extraRangeActive && !shieldActive)
		{
			extraRangeActive = false;
			pickup.ExtraGrabRadius = 0;
		}
	}
}
