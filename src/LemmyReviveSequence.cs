/*
 * Runs the same four-state chain as the respawn sequence, but a StartReviveSequence message starts
 * it, and it adds invincibility and knockback. Entering the float creates an InvincibleFilter and
 * sends it out as a Lemmy damage filter. The final claw state destroys that filter. Between those
 * two steps, the body animation pushes the rigidbody using the stored death damage data, activates
 * the bomb and ends all power cooldowns.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;
using ElvaRen.Tentacles2Touch;

public class LemmyReviveSequence : FSMMonoBehaviour {
  public Transform spawnTrailsPrefab;
  private Transform spawnTrails;

  public LemmyTentacleLogic tentacleLogic;
  public LemmyAnimator animator;
  public LemmyHealthLogic healthLogic;

  public float FloatingInvisibleDuration = 1.75f;

  private FSMState floatingInvisible;
  private FSMState materializing;
  private FSMState bodyAnimation;
  private FSMState spawningClaw;

  public FabricAudioEventTrigger spawnSequenceStarted;
  public FabricAudioEventTrigger materializingStarted;
  public FabricAudioEventTrigger bodyAnimStarted;

  InvincibleFilter damageFilter;

  void Awake() {
    floatingInvisible = this.AddStateToList("floatingInvisible", null, FloatingEnter);
    materializing = AddStateToList("materializing", UpdateTrailsPosition, MaterializingEnter);
    bodyAnimation = AddStateToList("bodyAnimation", UpdateTrailsPosition, BodyAnimationEnter);
    spawningClaw = AddStateToList("spawningClaw", null, SpawnClawEnter);

    floatingInvisible.nextState = materializing;
    floatingInvisible.stateDuration = FloatingInvisibleDuration;
    materializing.nextState = bodyAnimation;
    materializing.stateDuration = 0.95f;
    bodyAnimation.nextState = spawningClaw;
    bodyAnimation.stateDuration = 1.2f;

    MessageSystem.Register<StartReviveSequence>(OnStartReviveSequence, null);
  }

  private void OnStartReviveSequence(StartReviveSequence message) {
    ChangeState(floatingInvisible);
  }

  private void FloatingEnter() {
    this.spawnSequenceStarted.PostEvent();
    healthLogic.HideLemmyMeshes();
    // Each entry creates a new filter with an infinite duration, so no timeout ends it. The only
    // removal in this file is the Destroy call in SpawnClawEnter.
    damageFilter = new InvincibleFilter(float.PositiveInfinity);
    MessageSystem.Send(new AddLemmyDamageFilter(damageFilter), null);
  }

  private void MaterializingEnter() {
    healthLogic.HideLemmyMeshes();
    this.materializingStarted.PostEvent();

    spawnTrails = PoolManager.generalPool.Spawn(spawnTrailsPrefab, transform.position, transform.rotation);
  }

  private void UpdateTrailsPosition(float deltaTime) {
    spawnTrails.position = transform.position;
    spawnTrails.rotation = transform.rotation;
  }

  private void BodyAnimationEnter() {
    this.bodyAnimStarted.PostEvent();
    tentacleLogic.PopOutClaw();
    healthLogic.ShowLemmyMeshes();
    animator.Spawn();

    // The push runs along the death normal, scaled by push, unless ignoreNormalPush is set. For
    // example, a Normal of (0,1,0) and a push of 200 give a force of (0,200,0).
    if (!Lemmy.Instance.healthLogic.deathDamageData.ignoreNormalPush) {
      this.GetComponent<Rigidbody>().AddForce(
          Lemmy.Instance.healthLogic.deathDamageData.Normal *
          Lemmy.Instance.healthLogic.deathDamageData.push
      );
    }
    // extraPush is added whether or not the normal push was skipped.
    this.GetComponent<Rigidbody>().AddForce(Lemmy.Instance.healthLogic.deathDamageData.extraPush);

    LemmyPowers.Instance.ActivateBomb();
    LemmyPowers.Instance.EndAllCooldowns();
  }

  private void SpawnClawEnter() {
    // Uses the filter that FloatingEnter stored. This state is reached only after passing through
    // the float, so the field is set by then.
    damageFilter.Destroy();
  }
}
