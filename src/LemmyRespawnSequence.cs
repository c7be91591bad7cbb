/*
 * Brings the character back after a LemmySpawned message by running four states in order: an
 * invisible float, a materializing phase with a pooled trail effect, a body animation that shows
 * the meshes and pops out the claw, and a final claw state. Awake links each state to the next and
 * gives it a duration. A MaterializeAfterRespawn message can end the float early. Audio events are
 * posted on entering each of the first three states.
 */
using ElvaRen.Framework;
using UnityEngine;

public class LemmyRespawnSequence : FSMMonoBehaviour
{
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

    void Awake()
    {
        floatingInvisible = this.AddStateToList("floatingInvisible", null, FloatingEnter);
        // UpdateTrailsPosition runs as the per-update step of materializing and bodyAnimation. It
        // depends on spawnTrails, which MaterializingEnter assigns, and the chain always reaches
        // materializing before bodyAnimation.
        materializing = AddStateToList("materializing", UpdateTrailsPosition, MaterializingEnter);
        bodyAnimation = AddStateToList("bodyAnimation", UpdateTrailsPosition, BodyAnimationEnter);
        spawningClaw = AddStateToList("spawningClaw", null, SpawnClawEnter);

        floatingInvisible.nextState = materializing;
        // FloatingInvisibleDuration is copied here once in Awake, so changing the field later does
        // not change how long the float lasts.
        floatingInvisible.stateDuration = FloatingInvisibleDuration;
        materializing.nextState = bodyAnimation;
        materializing.stateDuration = 0.95f;
        bodyAnimation.nextState = spawningClaw;
        bodyAnimation.stateDuration = 1.2f;

        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LemmyMessages.LemmySpawned>(OnLemmySpawn, this);
        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LemmyMessages.MaterializeAfterRespawn>(this.OnMaterializeAfterRespawn, this);
    }

    private void OnMaterializeAfterRespawn(ElvaRen.Messages.Tentacles2Touch.LemmyMessages.MaterializeAfterRespawn message)
    {
        // Acts only while the float state is current, so a duplicate or late message cannot
        // restart materializing or spawn a second trail.
        if(currentState == floatingInvisible)
        {
            ChangeState(materializing);
        }
    }

    private void OnLemmySpawn(ElvaRen.Messages.Tentacles2Touch.LemmyMessages.LemmySpawned message)
    {
        // Any LemmySpawned message restarts the chain from the invisible float, whatever state is
        // current.
        ChangeState(floatingInvisible);
    }

    private void FloatingEnter()
    {
        this.spawnSequenceStarted.PostEvent();
        healthLogic.HideLemmyMeshes();
    }

    private void MaterializingEnter()
    {
        // The meshes are hidden again here because materializing can be entered straight from the
        // message handler, not only from the float.
        tentacleLogic.HideTipsAndClawsInBody();
        healthLogic.HideLemmyMeshes();
        this.materializingStarted.PostEvent();

        // The trail is placed at the current pose and then follows this transform through
        // UpdateTrailsPosition while the next two states run.
        spawnTrails = PoolManager.generalPool.Spawn(spawnTrailsPrefab, transform.position, transform.rotation);
    }

    private void UpdateTrailsPosition(float deltaTime)
    {
        spawnTrails.position = transform.position;
        spawnTrails.rotation = transform.rotation;
    }

    private void BodyAnimationEnter()
    {
        this.bodyAnimStarted.PostEvent();
        tentacleLogic.PopOutClaw();
        healthLogic.ShowLemmyMeshes();
        animator.Spawn();
    }

    /// <summary>
    /// This is the last state; Awake gives it no nextState and no duration.
    /// </summary>
    private void SpawnClawEnter()
    {

    }
}
