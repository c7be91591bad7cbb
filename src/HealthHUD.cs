using UnityEngine;
using System.Collections.Generic;

using ElvaRen.Messages.Tentacles2Touch;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

/// <summary>
/// Health HUD requires a UIGrid and a HealthHUDHeart prefab to function.
/// 
/// This class dynamically fills the Grid with health hearts from zero up to
/// Lemmy's MaxHealth. As Lemmy loses health and is healed the hearts are filled
/// leftwards up until the last full heart, which drains and is filled with a quick
/// fill animation.
/// </summary>
public class HealthHUD : MonoBehaviour
{
	[SerializeField]
	UIGrid			heartGrid;
	
	[SerializeField]
	HealthHUDHeart	originalHeart;
	
	[SerializeField]
	AnimatedPanel	owningPanel;
	
	[SerializeField]
	UICachedPanel	shieldBorder;
	
	[SerializeField]
	AnimationClip	shieldOut;
	
	[SerializeField]
	AnimationClip	shieldOutLost;
	
	[SerializeField]
	AnimationClip	shieldLoop;

	[SerializeField]
	AnimationClip	shieldLost;

	public UIBlingPosition LastHeartPosition;
	
    void Start()
    {
        // The template heart stays hidden; only clones appear in the grid.
        originalHeart.gameObject.SetActive(false);

        MessageSystem.Register<StatsChanged>(OnStatsChanged, this);
        MessageSystem.Register<LemmySpawned>(LemmySpawned, this);

		MessageSystem.Register<LemmyHealthChange>(OnLemmyHealthChange, this);
		MessageSystem.Register<LemmyDamage>(OnLemmyDamage, this);

		MessageSystem.Register<ExitPitStop>(OnExitPitStop, this);
        MessageSystem.Register<ExitFirstPitStop>(OnExitFirstPitStop, this);
		
		MessageSystem.Register<ShieldActivated>(OnShieldActivated, this);
        MessageSystem.Register<ShieldDeactivated>(OnShieldDeactivated, this);

        MessageSystem.Register<StartReviveSequence>(AfterLemmyRevive, this);

        if (Lemmy.Instance != null)
            SetHealth(Lemmy.Instance.healthLogic.Health);

        shieldBorder.CloseImmidiate();
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<StatsChanged>(OnStatsChanged);
        MessageSystem.UnRegister<LemmySpawned>(LemmySpawned);
        MessageSystem.UnRegister<LemmyHealthChange>(OnLemmyHealthChange);
        MessageSystem.UnRegister<LemmyDamage>(OnLemmyDamage);
        MessageSystem.UnRegister<ExitPitStop>(OnExitPitStop);
        MessageSystem.UnRegister<ExitFirstPitStop>(OnExitFirstPitStop);
    }

	// This is how to deal with persistent upgrades.
	#region Lemmy Stat Upgrades
	readonly List<HealthHUDHeart> hearts = new List<HealthHUDHeart>();

    /// <summary>
    /// Health is reread on revive, spawn and pit-stop exit, because the HUD may have missed
    /// changes.
    /// </summary>
    void AfterLemmyRevive(StartReviveSequence messsage)
    {
        SetHealth(Lemmy.Instance.healthLogic.Health);
    }

    void LemmySpawned(LemmySpawned message)
    {
        SetHealth(Lemmy.Instance.healthLogic.Health);
    }
	
	/// <summary>
	/// Called every time we re-enter a frontend that has the HealthHUD.
	/// 
	/// This means that whenever the player upgrades stats we will be re-opening a union that 
	/// has a HealthHUD in it, and thus triggering the OnEnable and updating the hearts.
	/// </summary>
	void OnEnable()
	{
		if(Lemmy.Instance != null)
			SetHealth(Lemmy.Instance.healthLogic.Health);
	}

    void OnStatsChanged(StatsChanged message)
    {
        if (Lemmy.Instance != null)
            SetHealth(Lemmy.Instance.healthLogic.Health);
    }

	void OnExitFirstPitStop(ExitFirstPitStop message)
	{
		SetHealth(Lemmy.Instance.healthLogic.Health);
	}

	void OnExitPitStop(ExitPitStop message)
	{
		SetHealth(Lemmy.Instance.healthLogic.Health);
	}

	void OnLemmyHealthChange(LemmyHealthChange message)
	{
		SetHealth(Lemmy.Instance.healthLogic.Health);
	}
	#endregion

	/// <summary>
	/// Set Lemmy's health on the health HUD.
	/// </summary>
	/// <param name="health">Health.</param>
	public void SetHealth(float health)
	{
		// Truncates toward zero, so the integer part counts full hearts and the remainder fills
		// the next one. Example: 3.4 health gives hearts 0 to 2 full, heart 3 at 0.4, the rest
		// empty.
		int fullHearts = (int)health;
		
		// The heart list only ever grows; when MaxHealth drops, extra hearts are hidden rather
		// than destroyed.
		while(Lemmy.Instance.healthLogic.MaxHealth > hearts.Count) 
			AddHeart();
		
		// Visibility is rebuilt only when the max changes, so a normal health tick touches only
		// fractions.
		if(activeHearts != Lemmy.Instance.healthLogic.MaxHealth)
		{
			for(int i = 0; i < hearts.Count; i++)
			{
				if(i < Lemmy.Instance.healthLogic.MaxHealth) hearts[i].gameObject.SetActive(true);
					
				else hearts[i].gameObject.SetActive(false);
			}
			
			activeHearts = Lemmy.Instance.healthLogic.MaxHealth;
		}
		
		// This runs over every heart, including hidden ones; HealthHUDHeart stores fractions set
		// while disabled and applies them on enable.
		for(int i = 0; i < hearts.Count; i++)
		{
			if(i < fullHearts) 	hearts[i].SetFraction(1);
			else if(i == fullHearts)
			{
				// When health is a whole number this heart gets fraction 0, yet it still marks the
				// bling position.
				hearts[i].SetFraction(health - fullHearts);
				if(LastHeartPosition != null)
					LastHeartPosition.transform.position = hearts[i].transform.position;
			}
			else 				hearts[i].SetFraction(0);
		}
	}
	
	private int activeHearts = 0;

	public void OnLemmyDamage(LemmyDamage message)
	{
    	SetHealth(Lemmy.Instance.healthLogic.Health);
		// A zero or negative damage value is taken as a hit the shield absorbed, so the
		// shield-lost clip plays instead of the damage event.
		if(message.Damage.damage > 0)
		{
			PlayMakerFSM.BroadcastEvent("LemmyDamaged");
			// Taking damage forces the owning panel open if it is closed, so the hearts are
			// visible.
			if(owningPanel.IsClosed)
				owningPanel.Open();
		}
		else
		{
			// The clip is skipped while the border is closing, so it does not override the close
			// animation.
			if(shieldBorder != null 
				&& (!shieldBorder.IsClosing || shieldBorder.IsClosed)
				&& LemmyPowers.Instance.shield.HitsLeft > 0)
			{
				shieldBorder.RealTimeAnimation.PlayClip(shieldLost);
			}
		}
	}

	public void SetMaxHealth(int maxHealth)
	{
		if(hearts.Count < maxHealth)
		{
			for(int i = hearts.Count; i < maxHealth; i++)
			{
				AddHeart();
			}
		}
	}

	private void Update()
	{
		// Once the border is open and no clip is playing, the loop clip is restarted each time it
		// ends.
		if(shieldBorder != null && shieldBorder.IsOpen && !shieldBorder.RealTimeAnimation.HasClip)
		{
			shieldBorder.RealTimeAnimation.PlayClip(shieldLoop);
		}
	}

	void OnShieldActivated(ShieldActivated message)
	{
		if(shieldBorder != null)
			UIController.Instance.OpenPanel(shieldBorder);
	}

	void OnShieldDeactivated(ShieldDeactivated message)
	{
		if(shieldBorder != null)	
		{
			// Hits left at deactivation choose the close clip: the plain out clip if hits remain,
			// the lost variant if not.
			if(LemmyPowers.Instance.shield.HitsLeft > 0)
			{
				shieldBorder.closeClip = shieldOut;
			}
			else
			{
				shieldBorder.closeClip = shieldOutLost;
			}
			
			UIController.Instance.ClosePanel(shieldBorder);
		}
	}

	/// <summary>
	/// Reactivates every existing heart first, so the grid repositions with all of them counted.
	/// </summary>
	void AddHeart()
	{
		for(int i = 0; i < hearts.Count; i++){
			hearts[i].gameObject.SetActive(true);
		}

		// Instantiate a new heart Component and add it to my parrents list.
		HealthHUDHeart heart = Object.Instantiate(originalHeart) as HealthHUDHeart;
		
		hearts.Add(heart);
		
		// Setup Transform of the new health heart.
		heart.gameObject.SetActive(true);
		// Parenting to the grid, then copying the template's local scale and position, keeps the
		// clone matching the template under the grid.
		heart.transform.parent = heartGrid.transform;
		heart.transform.localScale = originalHeart.transform.localScale;
		heart.transform.localPosition = originalHeart.transform.localPosition;
		
		// Update my grid and activeHearts count.
		heartGrid.Reposition();
		// Keeps activeHearts equal to the list size so SetHealth only rebuilds visibility when
		// MaxHealth differs from it.
		activeHearts = hearts.Count;
	}
}
