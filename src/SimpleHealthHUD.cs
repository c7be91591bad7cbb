/*
 * Draws the player's health as a row of heart icons that fill fractionally. Spawning, stat
 * changes, health changes and leaving a pit stop all lead to SetHealth. SetHealth grows the heart
 * pool as needed, shows as many hearts as the max health, and sets each heart's fill. Hearts are
 * cloned from a hidden template and are never removed, only hidden. Handlers are registered in
 * Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;

using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

public class SimpleHealthHUD : MonoBehaviour {

	[SerializeField]
	private UIGrid heartGrid;

	[SerializeField]
	private SimpleHealthHUDHeart originalHeart;

	/// <summary>
	/// The max health that heart visibility was last applied for. It starts at 0, so the first
	/// SetHealth with a nonzero max health sets visibility.
	/// </summary>
	private int activeHearts = 0;

	/// <summary>
	/// If real health is 2.53 then the top two heart should be full the
	/// third heart should be 53% fill and the fourth heart should be empty, if
	/// multiple hearts are 53% due to borrowing there should be no desync
	/// </summary>
	private readonly List<SimpleHealthHUDHeart> hearts = new List<SimpleHealthHUDHeart>();

	private void Awake() {
		this.Register<StatsChanged>(this.OnStatsChanged);
		this.Register<LemmySpawned>(this.LemmySpawned);
		this.Register<LemmyHealthChange>(this.OnLemmyHealthChange);
		this.Register<ExitPitStop>(this.OnExitPitStop);
		this.Register<ExitFirstPitStop>(this.OnExitFirstPitStop);

        // The template is hidden so that only its clones appear in the grid.
        originalHeart.gameObject.SetActive(false);
        if (Lemmy.Instance != null)
        {
            this.SetHealth(Lemmy.Instance.healthLogic.Health);
        }
	}

	private void OnDestroy() {
		this.UnRegister<StatsChanged>(this.OnStatsChanged);
		this.UnRegister<LemmySpawned>(this.LemmySpawned);
		this.UnRegister<LemmyHealthChange>(this.OnLemmyHealthChange);
		this.UnRegister<ExitPitStop>(this.OnExitPitStop);
		this.UnRegister<ExitFirstPitStop>(this.OnExitFirstPitStop);
	}

	/// <summary>
	/// After SetHealth, every heart, hidden ones included, is forced to full fill.
	/// </summary>
	private void LemmySpawned (LemmySpawned message) {
		SetHealth(Lemmy.Instance.healthLogic.Health);
		for (int i = 0; i < hearts.Count; i++)
		{
			hearts[i].SetFraction(1.0f);
		}
	}

	void OnStatsChanged (StatsChanged message)
	{
        if (Lemmy.Instance != null)
        {
            this.SetHealth(Lemmy.Instance.healthLogic.Health);
        }
	}

    void OnEnable()
    {
      if (Lemmy.Instance != null)
      {
        this.SetHealth(Lemmy.Instance.healthLogic.Health);
      }
    }

	private void OnExitFirstPitStop(ExitFirstPitStop message)
	{
        SetHealth(Lemmy.Instance.healthLogic.Health);
	}

	private void OnExitPitStop(ExitPitStop message)
	{
        SetHealth(Lemmy.Instance.healthLogic.Health);
	}

	private void OnLemmyHealthChange (LemmyHealthChange message)
	{
        SetHealth(message.Health);
	}

    /// <summary>
    /// Lemmy.Instance must be set when this is called, since it reads healthLogic directly.
    /// </summary>
    public void SetHealth(float health)
    {
        // Whole part of the health. For example, health 3.25 gives hearts 0 to 2 a fill of 1,
        // heart 3 a fill of 0.25, and later hearts 0. Exactly 3.0 gives heart 3 a fill of 0.
        int lastIconValue = (int)health;
        // Hearts are added until there are at least as many as both the max health and the current
        // health. For example, max 3 with health 4.5 ends with 5 hearts.
        while (Lemmy.Instance.healthLogic.MaxHealth > this.hearts.Count || health > this.hearts.Count)
        {
            this.AddHeart();
        }

        // Don't activate and deactivate too often.
        if (activeHearts != Lemmy.Instance.healthLogic.MaxHealth)
        {
            // Hearts with an index below MaxHealth are shown and the rest are hidden.
            for (int i = 0; i < hearts.Count; i++)
            {
                if (i < Lemmy.Instance.healthLogic.MaxHealth)
                {
                    hearts[i].gameObject.SetActive(true);
                }
                else
                {
                    hearts[i].gameObject.SetActive(false);
                }
            }

            activeHearts = Lemmy.Instance.healthLogic.MaxHealth;
        }

        for (int i = 0; i < this.hearts.Count; i++)
        {
            if (i < lastIconValue)
            {
                this.hearts[i].SetFraction(1f);
            }
            else if (i == lastIconValue)
            {
                this.hearts[i].SetFraction(health-lastIconValue);
            }
            else
            {
                this.hearts[i].SetFraction(0);
            }
        }
		heartGrid.Reposition ();
    }

	/// <summary>
	/// Clones the template, activates the clone, and parents it under the grid with the template's
	/// local scale and position. The grid is then laid out again.
	/// </summary>
	private void AddHeart()
	{
		SimpleHealthHUDHeart newHeart = Object.Instantiate(originalHeart);
		newHeart.gameObject.SetActive(true);
		this.hearts.Add(newHeart);
		newHeart.transform.gameObject.SetActive(true);
		newHeart.transform.parent = heartGrid.transform;
		newHeart.transform.localScale = originalHeart.transform.localScale;
		newHeart.transform.localPosition = originalHeart.transform.localPosition;
		heartGrid.Reposition();
	}
}
