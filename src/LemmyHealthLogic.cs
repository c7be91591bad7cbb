/*
 * Tracks Lemmy's health as a damage amount kept in the game session, runs incoming damage through
 * a list of damage filters, and drives the death, limbo, revive and respawn flow. Health is
 * MaxLife minus that session damage, so any code writing the session value changes health here
 * too. Message handlers registered in Start add filters, kill, spawn and toggle pitstop
 * invincibility, while Update ticks the filters and drops destroyed ones. KillLemmy puts Lemmy in
 * limbo under a zero time-scale mod that Revive or DeathIsFinal removes; both return early unless
 * isDead is set.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;
using Random = UnityEngine.Random;

public class LemmyHealthLogic : MonoBehaviour
{
	private Lemmy lemmy;
	private HealthSettings settings;

	/// <summary>
	/// Whole damage units taken since the last SpawnLemmyImmediate; Revive leaves it untouched, so
	/// it spans revives and feeds MostDamageTakenInOneRun in DeathIsFinal.
	/// </summary>
	private int totalDamageTaken = 0;
	
	/// <summary>
	/// Applied in list order by TakeDamage; entries may repeat, since only the pitstop filter is
	/// guarded against duplicates.
	/// </summary>
	private readonly List<LemmyDamageFilter> damageFilters = new List<LemmyDamageFilter>();

	public bool isDead;

	/// <summary>
	/// One shared instance with infinite duration, added on pitstop approach and removed by
	/// reference on pitstop exit.
	/// </summary>
	private InvincibleFilter inPitstopInvincibility;

	public GameObject[] lemmyObjects;
	private Transform lemmyGFX;

	public BombRippleEffect deathRippleEffect;

	public bool PopReviveMenu;

	public int MaxHealth { get { return settings.MaxLife; } }
	public float Damage
	{
		get { return SessionHandler.GameSession.LemmyDamage; }
		private set { SessionHandler.GameSession.LemmyDamage = value; }
	}
	
	public float Health { get { return MaxHealth - Damage; } }
	
	public float healthFraction { get { return Health/(MaxHealth);} }
	
	public bool AtMaxHealth { get { return !(Health < MaxHealth); } }
	
	public UIBlingData heartUIBling;
	public UIBlingData fullHeartUIBling;

	public DamageData deathDamageData;

	public FabricAudioEventTrigger ReviveAudio;
	public FabricAudioEventTrigger DeathIsFinalAudio;
	
	public LemmyDamageSequence lemmyDamageSequence;

	void Awake()
	{
		lemmy = GetComponent<Lemmy>();
		settings = ItemEffectManager.Instance.GetSettings<HealthSettings>();

		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(deathRippleEffect.gameObject);
	}
	
	void Start()
	{
		inPitstopInvincibility = new InvincibleFilter(float.PositiveInfinity);
		
		MessageSystem.Register<EnableGodMode>( EnableGodMode, gameObject);

		MessageSystem.Register<KillLemmy>(KillLemmy, gameObject);
		
		MessageSystem.Register<AddLemmyDamageFilter>(AddLemmyDamageFilter, gameObject);
		
		MessageSystem.Register<SpawnLemmyImmediate>(OnSpawnLemmyImmediate, gameObject);
		
		MessageSystem.Register<MakeLemmyInvincible>(SetLemmyInvincible, gameObject);
		
		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LevelMessages.StartPitStopApproach>(OnStartPitstopApproach, gameObject);
		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LevelMessages.ExitPitStop>(OnExitPistop, gameObject);

		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.SprintFlow.ResetSprintFlow>(OnRestartLevel, gameObject);
	}

	void OnDestroy()
	{
		MessageSystem.UnRegister<EnableGodMode>( EnableGodMode );
		
		MessageSystem.UnRegister<KillLemmy>(KillLemmy);
		
		MessageSystem.UnRegister<AddLemmyDamageFilter>( AddLemmyDamageFilter );
	
		MessageSystem.UnRegister<SpawnLemmyImmediate>( OnSpawnLemmyImmediate );
		
		MessageSystem.UnRegister<MakeLemmyInvincible>( SetLemmyInvincible );
		
		MessageSystem.UnRegister<ElvaRen.Messages.Tentacles2Touch.LevelMessages.StartPitStopApproach>( OnStartPitstopApproach );
		MessageSystem.UnRegister<ElvaRen.Messages.Tentacles2Touch.LevelMessages.ExitPitStop>(OnExitPistop );
	}

	void Update()
	{
		UpdateDamageFilters();
	}

	void OnStartPitstopApproach(ElvaRen.Messages.Tentacles2Touch.LevelMessages.StartPitStopApproach message)
	{
		// The Contains check keeps repeated approach messages from stacking copies that the single
		// Remove on exit would not all clear.
		if (!damageFilters.Contains(inPitstopInvincibility))
		{
			damageFilters.Add(inPitstopInvincibility);
		}
	}

	void OnExitPistop(ElvaRen.Messages.Tentacles2Touch.LevelMessages.ExitPitStop message)
	{
		damageFilters.Remove(inPitstopInvincibility);
		// Leaves at least 0.1 health after the pitstop and drops any negative damage: with MaxLife
		// 3 and Damage 3.4, Damage becomes 2.9 and Health 0.1.
		Damage = Mathf.Clamp(Damage, 0f, MaxHealth - 0.1f);
	}

	public void HealNextHeart()
	{
		float prevHealth = Health;

		// Removes one heart, then rounds damage up so health lands on a whole heart: Damage 1.4
		// becomes 0.4, then 1, raising Health from 1.6 to 2 with MaxLife 3.
		Damage = Mathf.Clamp(Damage - 1, 0, MaxHealth);
		Damage = Mathf.CeilToInt(Damage);

		fullHeartUIBling.FireBling(HealthChanged, 0);

		// At full health Damage stays 0 and 3 > 3 fails, so no full-heart message is sent.
		if ((int) Health > prevHealth)
		{
			MessageSystem.Send(new LemmyFullHeart(Health));
		}
	}

	public void Heal(float healing)
	{
		float prevHealth = Health;

		Damage = Mathf.Clamp(Damage - healing, 0, MaxHealth);
		
		// Healing 1.5 by 0.7 gives 2.2, and (int)2.2 = 2 > 1.5 takes the full-heart branch;
		// healing 1.2 by 0.5 gives 1.7, 1 > 1.2 fails and the partial-heart branch runs instead.
		if ((int)Health > prevHealth )
		{
			UIBling bling = fullHeartUIBling.FireBling(HealthChanged, 0);
			bling.explodeDir = Vector3.up*0.08f;	
			
			MessageSystem.Send(new LemmyFullHeart(Health));
		}
		else if(Health != prevHealth)
		{
			UIBling bling =  heartUIBling.FireBling(HealthChanged, 0);
			// Projects Lemmy and a point one unit behind it to screen space, so the partial-heart
			// bling flies in Lemmy's backward screen direction, scaled to 6.8% of screen width.
			var start = MainCamera.Instance.WorldToScreenPoint(transform.position);
			var end = MainCamera.Instance.WorldToScreenPoint(transform.position - transform.forward);
			Vector3 s_dir = (end - start).ThrowAwayZ().normalized;
		
			bling.explodeDir = s_dir * 0.068f * Screen.width;
		}
	}

	void HealthChanged()
	{
		MessageSystem.Send(new LemmyHealthChange(Health));
	}

	public void TakeDamage(DamageData damageData)
	{
		// Every filter's soak runs before any filter's multiply, so flat reductions are taken
		// before scaling.
		for (int i = 0; i < damageFilters.Count; i++)
		{
			damageFilters[i].ApplySoak(ref damageData);
		}

		for (int i = 0; i < damageFilters.Count; i++)
		{
			damageFilters[i].ApplyMultiply(ref damageData);
		}

		// Fully absorbed hits still announce LemmyDamage but leave Damage and totalDamageTaken
		// unchanged.
		if (damageData.damage == 0)
		{
			MessageSystem.Send(new LemmyDamage(ref damageData));

			return;
		}

		Damage += damageData.damage;
		// Truncates each hit: 0.5 damage adds nothing here, 1.7 adds 1.
		totalDamageTaken += (int) damageData.damage;
		
		// A killing hit goes to KillLemmy and skips the LemmyDamage message; hits taken while
		// already dead still add damage and announce LemmyDamage.
		if (Health <= 0 && !isDead)
		{
			KillLemmy(damageData);
			return;
		}
		
		MessageSystem.Send(new LemmyDamage(ref damageData));
	}

	void UpdateDamageFilters()
	{
		for (int i = 0; i < damageFilters.Count; i++)
		{
			damageFilters[i].UpdateFilter(Time.deltaTime);
		}

		// Removes in reverse so RemoveAt doesn't shift entries still to be checked.
		for (int i = damageFilters.Count - 1; i >= 0; i--)
		{
			if (damageFilters[i].IsDestroyed)
			{
				damageFilters.RemoveAt(i);
			}
		}
	}

	public void KillLemmy(KillLemmy message)
	{
		// The 1000 damage is only stored as the kill's data; KillLemmy does not add it to Damage.
		KillLemmy(new DamageData(gameObject, 1000f));
	}

	/// <summary>
	/// Enters limbo without changing Damage: shooting is disabled under the same key Revive
	/// re-enables, Lemmy is deactivated, the ripple effect is placed at its last pose, and time is
	/// frozen by the InLimbo mod.
	/// </summary>
	public void KillLemmy(DamageData damageData)
	{
	
		MessageSystem.Send(new DisableShootingInput("LemmyHealthLogic"));
		
		isDead = true;
		
		deathDamageData = damageData;

		MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LemmyMessages.LemmyInLimbo());
		
		MainCamera.Instance.ShakeCamera();
		
		lemmyDamageSequence.StartKillSequence(damageData);
		
		gameObject.SetActive(false);

		deathRippleEffect.transform.position = transform.position;
		deathRippleEffect.transform.rotation = transform.rotation;
		deathRippleEffect.EnterExpansion();

		HideLemmyMeshes();

		SessionHandler.Instance.BeforeReviveFlow();

		PlayMakerFSM.BroadcastEvent("LemmyInLimbo");

		TimeUtils.AddTimeScaleMod("InLimbo", 0f, TimeScaleMod.ApplyMode.Multiply, 2f);
	}

	void OnRestartLevel(ElvaRen.Messages.Tentacles2Touch.SprintFlow.ResetSprintFlow message)
	{
		DeathIsFinalAudio.PostEvent(gameObject);
	}

	public void DeathIsFinal()
	{
		if (!isDead) return;

		SessionHandler.Instance.CashInLevelSession();

		PlayMakerFSM.BroadcastEvent("LemmyDeath");

		TimeUtils.RemoveTimeScaleMod("InLimbo", 0.3f);

		// Keeps the higher of this run's damage count and the saved best.
		SessionHandler.Instance.SaveGame.PlayerStats.MostDamageTakenInOneRun = Math.Max(totalDamageTaken,
			SessionHandler.Instance.SaveGame.PlayerStats.MostDamageTakenInOneRun);

		SessionHandler.Instance.SaveGame.PlayerStats.TotalDeaths++;

		DeathIsFinalAudio.PostEvent(gameObject);

		MessageSystem.Send(new LemmyDeath());
		MessageSystem.Send(new EndLayer((int)SessionHandler.SprintSession.TimeInSprint, false));
	}

	public void Revive()
	{
		if (!isDead) return;

		MessageSystem.Send(new EnableShootingInput("LemmyHealthLogic"));

		ReviveAudio.PostEvent(gameObject);

		TimeUtils.RemoveTimeScaleMod("InLimbo", 2f);

		PlayMakerFSM.BroadcastEvent("LemmyRevive");

		MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LemmyMessages.LemmyRevive());

		//Stop animating
		deathRippleEffect.StopExpansion();

		gameObject.SetActive(true);	

		// Meshes stay hidden after reactivation; Damage is then reset to 0, restoring full health,
		// before the revive sequence is started.
		HideLemmyMeshes();

		Damage = 0;

		isDead = false;

		MessageSystem.Send(new StartReviveSequence());
	}

	public void HideLemmyMeshes()
	{
		for (int i = 0; i < lemmyObjects.Length; i++)
		{
			if (lemmyObjects[i] != null)
			{
				lemmyObjects[i].SetActive(false);
			}
		}

		// The GFX object is looked up by name on first use and cached for later calls.
		if (lemmyGFX == null)
		{
			//HACK find the GFX object
			lemmyGFX = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++LemmyGFX");
		}

		lemmyGFX.gameObject.SetActive(false);

		LemmyVanityItemsHandler.Instance.HideVanityItems();
	}

	public void ShowLemmyMeshes()
	{
		for (int i = 0; i < lemmyObjects.Length; i++)
		{
			if (lemmyObjects[i] != null)
			{
				lemmyObjects[i].SetActive(true);
			}
		}

		if (lemmyGFX == null)
		{
			//HACK find the GFX object
			lemmyGFX = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++LemmyGFX");
		}

		lemmyGFX.gameObject.SetActive(true);
		

		LemmyVanityItemsHandler.Instance.ShowVanityItems();
	}

	public void OnSpawnLemmyImmediate(SpawnLemmyImmediate message)
	{
		SpawnLemmyImmediate(message.CheckPoint);
	}

	public void SpawnLemmyImmediate(CheckPoint checkPoint)
	{
		// A null checkpoint is logged and the spawn aborted before any message is sent.
		if (checkPoint == null){
			Debug.LogError("Can't respawn at NULL checkpoint");
			return;
		}

		MessageSystem.Send(new BeforeLemmySpawned());
		
		deathRippleEffect.StopExpansion();
		gameObject.SetActive(true);

		lemmy.MoveTo(checkPoint.transform);

		// Resets the per-run damage count and death flag, but not Damage, which stays in the
		// session.
		totalDamageTaken = 0;
		isDead = false;
		
		MessageSystem.Send(new ShootTentaclesAtTransforms(checkPoint.AttachTentacles));

		if (checkPoint.SpawnCamera != null) MainCamera.Instance.MoveTo(checkPoint.SpawnCamera.transform);
		else MainCamera.Instance.MoveTo(checkPoint.transform);

		MessageSystem.Send(new LemmySpawned());
		
		PlayMakerFSM.BroadcastEvent("LemmySpawn");
	}

	void SetLemmyInvincible(MakeLemmyInvincible message)
	{
		// Each message adds a separate timed filter, so overlapping requests stack as independent
		// filters.
		damageFilters.Add(new InvincibleFilter(message.Duration));
	}

	void EnableGodMode(EnableGodMode message)
	{
		damageFilters.Add(new InvincibleFilter(float.PositiveInfinity));
	}

	void AddLemmyDamageFilter(AddLemmyDamageFilter message)
	{
		damageFilters.Add(message.DamageFilter);
	}
}
