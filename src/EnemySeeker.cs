/*
 * Drives a turret enemy through Mecanim states registered by their animator paths, starting in
 * idleOpen. While Lemmy stays within MaxShootingDistance, idleOpen counts down TimeToShoot and
 * then enters shoot, which makes the enemy vulnerable and fires the cannon. Entering close or
 * closeHurt turns off facing and look-at and makes the enemy invincible again. Entering open turns
 * them back on. After ClosedDuration, idleClosed advances to open by itself. Losing an eye jumps
 * straight to closeHurt from any state.
 */
using UnityEngine;

[RequireComponent(typeof(BaseEnemy))]
[RequireComponent(typeof(FaceLemmy))]
public class EnemySeeker : FSMAutoMecanim {

    private FSMMecanimState idleOpen;
    private FSMMecanimState idleClosed;
    private FSMMecanimState open;
    private FSMMecanimState shoot;
    private FSMMecanimState closeHurt;

    private FaceLemmy lookatScript;
    private BaseEnemy baseEnemy;
    public BaseCannon cannon;
    private int takeDamageStateHash;
    private LerpLookAtLemmy lerpLookatComponent;

    public float ClosedDuration = 2.0f;
    public float TimeToShoot = 0.5f;
    public float MaxShootingDistance = 300.0f;
    private float shootingTime;

    protected override void Awake()
    {
        base.Awake();

        lerpLookatComponent = GetComponentInChildren<LerpLookAtLemmy>();
        UsePlayInsteadOfParameters = true;
    }

    // Use this for initialization
    protected override void Start()
    {
        // Fetched in Start rather than Awake; the RequireComponent attributes ensure both
        // components exist on this object.
        baseEnemy = GetComponent<BaseEnemy>();
        lookatScript = GetComponent<FaceLemmy>();

        idleClosed = AddStateToList("Base Layer.idleClosed");
        idleOpen = AddStateToList("Base Layer.idleOpen", IdleOpenUpdate, IdleOpenEnter);
        open = AddStateToList("Base Layer.open", null, OpenEnter);
        shoot = AddStateToList("Base Layer.shoot", null, ShootEnter);
        // No field keeps the close state because nothing here changes to it by reference; only its
        // enter callback matters.
        AddStateToList("Base Layer.close", null, CloseEnter);
        closeHurt = AddStateToList("Base Layer.closeHurt", null, CloseHurtEnter);

        // idleClosed times out after ClosedDuration seconds and moves to open on its own.
        idleClosed.stateDuration = ClosedDuration;
        idleClosed.nextState = open;
        takeDamageStateHash = Animator.StringToHash("damage.takeDamage");

        ChangeState(idleOpen);
    }

    void OnEyeContainerEyeLoss(EnemyEyeContainer container)
    {
        ChangeState(closeHurt);
    }

    void IdleOpenEnter()
    {
        // Reset on every entry to idleOpen, so each visit waits the full TimeToShoot again.
        shootingTime = TimeToShoot;
    }

    void IdleOpenUpdate(float deltaTime)
    {
        float sqrDistance = (Lemmy.Transform.position - transform.position).sqrMagnitude;

        // Squared distances avoid a square root; with 300 the limit is 90000. Frames spent out of
        // range pause the countdown but do not reset it.
        if (sqrDistance < FloatExtensions.Squared(MaxShootingDistance))
        {
            shootingTime -= deltaTime;

            if (shootingTime < 0.0f)
            {
                ChangeState(shoot);
            }
        }
    }

    void CloseEnter()
    {
        lookatScript.enabled = false;
        baseEnemy.SetInvincible(true);
        lerpLookatComponent.Deactivate();
    }

    void CloseHurtEnter()
    {
        // The damage animation is played by its precomputed hash alongside the switch into this
        // state.
        animator.Play(takeDamageStateHash);
        lookatScript.enabled = false;
        baseEnemy.SetInvincible(true);
        lerpLookatComponent.Deactivate();
    }

    void OpenEnter()
    {
        lookatScript.enabled = true;
        lerpLookatComponent.Activate();
    }

    void ShootEnter()
    {
        // The enemy stays vulnerable from here until close or closeHurt sets invincibility again.
        baseEnemy.SetInvincible(false);
        cannon.Fire();
    }
}
