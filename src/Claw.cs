/*
 * Drives one claw at the end of a tentacle through its states: hidden in the body, appearing,
 * idle, shooting at a target, ripping an eye, eating it, bouncing off a wall, and reaching for an
 * eye that is too far away. Create builds the claw from a prefab, makes an anchor object
 * (onBodyRoot) under the given root and calls Initialize, which registers the states, their timed
 * hand-offs and a fresh ClawRig. ShootForTarget chooses between the bounce, out-of-reach and shoot
 * paths. Each state's update moves the claw transform, drifts the anchor around the root and
 * reshapes the tentacle between them, and messages go out when the claw shoots, grabs and chews an
 * eye.
 */
using System;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

public class Claw : FSMMecanim
{
    public FabricAudioEventTrigger audioEvent_Shoot;
    public FabricAudioEventTrigger audioEvent_Connect;
    
    private FSMState hideInBodyState;
    private FSMMecanimState appearingState;
    private FSMMecanimState idleState;
    private FSMMecanimState bounceState;
    private FSMMecanimState shootingForTargetState;
    private FSMMecanimState eatingEyeState;
    private FSMMecanimState rippingEyeState;
    private FSMMecanimState eyeOutOfReachState;
    
    /// <summary>
    /// Start point of the current shot and two unit axes perpendicular to the line toward the
    /// target; the shoot, rip and out-of-reach states add sideways and vertical arcs along these
    /// axes, scaled by the pull magnitudes below.
    /// </summary>
    private Vector3 shootForTargetStartPosition = default(Vector3);
    private Vector3 ripDirOrthogonalHorizontal = default(Vector3);
    private Vector3 ripDirOrthogonalVertical = default(Vector3);
    
    public ParticleSystem clawBounceParticles;

    private LemmyTentacleLogic tentacleLogic;
    public ClawRig clawRigPrefab;
    private ClawRig clawRig;
    public ClawRig ClawRig { get { return clawRig; } }
    public Transform root;
    private Transform onBodyRoot;
    private InputTarget target;
    public Tentacle tentacle;
    public Tentacle tentaclePrefab;
    
    private bool _ghostClaw;
    public bool GhostClaw {
        get { return _ghostClaw; }
        set { _ghostClaw = value; } }

    /// <summary>
    /// Signed arc sizes for the shot and rip paths; ShootForTarget and EyeOutOfReachEnter overwrite
    /// both before each use, so these starting values only last until the first shot.
    /// </summary>
    private float verticalPullMagnitude = 4f;
    private float horizontalPullMagnitude =  2f;
    
    public AnimationCurve forwardRipCurve;
    public AnimationCurve pullBackRipCurve;
    public AnimationCurve forwardVerticalRipCurve;
    public AnimationCurve pullBackVerticalRipCurve;
    public AnimationCurve forwardHorizontalRipCurve;
    public AnimationCurve pullBackHorizontalRipCurve;
    public AnimationCurve outOfReachCurve;
    public AnimationCurve outOfReachCurveHorizontal;
    public AnimationCurve outOfReachCurveVertical;
    
    public AnimationCurve bounceCurve;
    public AnimationCurve bounceCurveNormal;
    private Vector3 bounceNormal;
    private Vector3 bouncePosition;
    
    /// <summary>
    /// Flipped on every ShootForTarget call, so consecutive shots curve to alternate sides.
    /// </summary>
    int ripDirSign = 1;
    
    /// <summary>
    /// Hides the inherited transform property; Create assigns the claw's own transform to it before
    /// calling Initialize.
    /// </summary>
    private Transform transform;

    /// <summary>
    /// The claw can take a new shot while idling, reaching for an out-of-range eye or bouncing;
    /// while hidden, appearing, shooting, ripping or eating it is busy.
    /// </summary>
    public bool isAvailable {
        get {
            return currentState == idleState || currentState == eyeOutOfReachState || currentState == bounceState;
        }
    }
    
    public bool isShootingForTarget {
        get {
            return currentState == shootingForTargetState;
        }
    }
    /// <summary>
    /// Reach is the shared rip distance plus the extra range from the claw effect settings, which
    /// Initialize loads, so this is only meaningful after Initialize.
    /// </summary>
    public float RipDistance { get { return TweakableData.Instance.ripDistance + clawSettings.extraRange; } }

    public Animator clawAnimator;
    public Transform clawGrabPosition;
    private Quaternion rigRotation;
    
    /// <summary>
    /// Created lazily; a missing object, including one that Unity has destroyed and therefore
    /// compares equal to null, is recreated on the next read of connector.
    /// </summary>
    private GameObject _connector;

    public void CreateNewConnector() {
        if (!_connector) {
            _connector = new GameObject();
        }
    }

    private GameObject connector {
        get {
            if (_connector == null) {
                CreateNewConnector();
            }
            return _connector;
        }
    }
    
    /// <summary>
    /// These overloads default to no rig rotation and to the claw prefab loaded from Resources.
    /// </summary>
    public static Claw Create(Transform root, LemmyTentacleLogic tentacleLogic, Tentacle tentacle) {
        return Create(root, tentacleLogic, Quaternion.identity, tentacle);
    }

    public static Claw Create(Transform root, LemmyTentacleLogic tentacleLogic, Quaternion rigRotation, Tentacle tentacle) {
        return Create((Claw)Resources.Load("Gameplay/RSC_Claw",typeof(Claw)), root, tentacleLogic, rigRotation, tentacle);
    }
    
    /// <summary>
    /// rigRotation and transform are set before Initialize because Initialize calls
    /// RecreateClawRig, which reads rigRotation. tentacleLogic is assigned only after Initialize
    /// returns, so nothing that Initialize runs can use it. The anchor starts at the root's origin.
    /// </summary>
    public static Claw Create(Claw clawPrefab, Transform root, LemmyTentacleLogic tentacleLogic, Quaternion rigRotation, Tentacle tentacle) {
        Claw claw = (Claw)Instantiate(clawPrefab);
        DontDestroyOnLoad(claw);
        claw.name = "_Claw";
        claw.root = root;
        claw.tentacle = tentacle;
        OrganizeSceneHierachy.MoveToLemmyGFX(claw.gameObject);
        OrganizeSceneHierachy.MoveToLemmyGFX(tentacle.gameObject);
        claw.onBodyRoot = new GameObject().transform;
        claw.onBodyRoot.name = "Claw_onBodyRoot";
        claw.onBodyRoot.parent = claw.root;
        claw.onBodyRoot.localPosition = Vector3.zero;
        claw.rigRotation = rigRotation;
        claw.transform = claw.gameObject.transform;
        claw.Initialize();
        claw.tentacleLogic = tentacleLogic;
        return claw;
    }

    private ClawSettings clawSettings;

	public void Initialize() {
        // Supplies extraRange for RipDistance and ripDurationModifier for StatsChanged.
        clawSettings = EffectSetting<ClawSettings, ClawEffect>.Get();
        
        hideInBodyState = AddStateToList(new FSMState(this, "HideInBody", this.UpdateHideInBody, this.EnterHideInBody, this.ExitHideInBody));
        appearingState = AddStateToList(new FSMMecanimState(this, "Appearing", null, EnterAppearing));
        // Appearing shares the idle late update, so the claw already follows the rig while it
        // appears.
        appearingState.onLateUpdateState += UpdateIdle;

        idleState = AddStateToList(new FSMMecanimState(this, "Idle", null, EnterIdle, ExitIdle));
        idleState.onLateUpdateState += UpdateIdle;

        appearingState.stateDuration = 0f;
        appearingState.nextState = idleState;
        
        shootingForTargetState = AddStateToList<FSMMecanimState>(new FSMMecanimState(this, "ShootingForTarget", this.ShootingForTargetUpdate, this.ShootingForTargetEnter, this.ShootingForTargetExit));
        rippingEyeState = AddStateToList<FSMMecanimState>(new FSMMecanimState(this, "RippingEye", this.RippingEyeUpdate, this.RippingEyeEnter, null));
        // At the 0.58 fraction of the rip state, StartBodyGrabAnim sends the grabbed-eye message.
        rippingEyeState.AddTimedEventFraction(StartBodyGrabAnim, 0.58f);
        eatingEyeState = AddStateToList<FSMMecanimState>(new FSMMecanimState(this, "EatingEye", this.EatingEyeUpdate, this.EatingEyeEnter, this.EatingEyeExit));
        bounceState = AddStateToList<FSMMecanimState>(new FSMMecanimState(this, "Bouncing", this.UpdateBounce, null, null));
        eyeOutOfReachState = AddStateToList<FSMMecanimState>(new FSMMecanimState(this, "ReachingForEye", this.EyeOutOfReachUpdate, this.EyeOutOfReachEnter, null));

        // Timed chain: shooting hands over to ripping and ripping to eating, while reaching falls
        // back to idle after its 1.6 duration. Eating has no next state and is left through
        // ToIdle, ChewStarted, RipDeflected, or EatingEyeUpdate when the eye disappears.
        eyeOutOfReachState.stateDuration = 1.6f;
        eyeOutOfReachState.nextState = idleState;
        // These first durations do not include ripDurationModifier; StatsChanged applies it once a
        // stats message arrives.
        shootingForTargetState.stateDuration = TweakableData.Instance.shootAtTargetDuration;
        shootingForTargetState.nextState = rippingEyeState;
        rippingEyeState.stateDuration = TweakableData.Instance.ripPullBackDuration;
        rippingEyeState.nextState = eatingEyeState;
        
        RecreateClawRig();

        OrganizeSceneHierachy.MoveToPermanentGameplayFolder(clawRig.gameObject);

        ElvaRen.Framework.MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.SessionMessages.StatsChanged>(StatsChanged, gameObject);
        
        ChangeState(hideInBodyState);
	}
    
    /// <summary>
    /// Rescales the shoot and rip durations by the settings' modifier, e.g. a base of 0.5 with
    /// modifier 0.8 gives 0.4. This also overwrites any pull-back duration set through
    /// OverridePullbackDuration.
    /// </summary>
    private void StatsChanged(ElvaRen.Messages.Tentacles2Touch.SessionMessages.StatsChanged message) {
        shootingForTargetState.stateDuration = TweakableData.Instance.shootAtTargetDuration*clawSettings.ripDurationModifier;
        rippingEyeState.stateDuration = TweakableData.Instance.ripPullBackDuration*clawSettings.ripDurationModifier;
    }
    
    /// <summary>
    /// Restores the tentacle whenever the claw object becomes active again, for example after
    /// UpdateHideInBody has deactivated it.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        if (tentacle != null) {
            tentacle.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Replaces any existing rig with a new copy placed one unit in front of the root and turned by
    /// rigRotation. The copy's root bone is then pinned to the root in FixedUpdate only. Without a
    /// root nothing happens, and any old rig is kept.
    /// </summary>
    private void RecreateClawRig() {
        if (root) {

            if (clawRig != null) {
                Destroy(clawRig.gameObject);
            }
            
            clawRig = (ClawRig)Instantiate(clawRigPrefab);
            clawRig.transform.position = root.position + root.forward;
            clawRig.transform.rotation = root.rotation*rigRotation;
            StickToTransform stickToTransform = StickToTransform.StickTo(clawRig.root.gameObject, root);
            stickToTransform.useFixedUpdate = true;
            stickToTransform.useUpdate = false;
            stickToTransform.useLateUpdate = false;

            //hack
            clawRig.GetComponent<JointResetter>().AnalyzeRigs();
        }
    }

    /// <summary>
    /// Hides the rig along with the claw; EnterAppearing later builds a new one through
    /// RecreateClawRig.
    /// </summary>
    protected override void OnDisable() {
        base.OnDisable();
        if (clawRig != null) {
            clawRig.Disable();
            clawRig.gameObject.SetActive(false);
        }
    }
    
    public void HideInBody() {
        ChangeState(hideInBodyState);
    }
    
    public void Reappear() {
        ChangeState(appearingState);
    }
    
    /// <summary>
    /// Holds only until the next StatsChanged message or Initialize, both of which reassign this
    /// duration.
    /// </summary>
    public void OverridePullbackDuration(float pullbackDuration) {
        rippingEyeState.stateDuration = pullbackDuration;
    }
    public void ChewStarted() {
        ToIdle();
    }
    
    public void RipDeflected() {
        ToIdle();
    }
    
    public void ToIdle() {
        ChangeState(idleState);
    }

    /// <summary>
    /// Returns true only when the claw actually sets off toward the target. Sideways pull is at
    /// most half the distance to the target and alternates in sign; vertical pull is negative and
    /// at most 0.7 of the distance. Example: with the target 20 away and a random sideways roll of
    /// 12, the sideways pull is min(12, 10) = 10 times the current sign.
    /// </summary>
    public bool ShootForTarget(InputTarget target, float duration) {
        Vector3 towardEyeVector = target.transform.position-Lemmy.Instance.transform.position;
        float towardEyeVectorMag = towardEyeVector.magnitude;

        this.target = target;
        horizontalPullMagnitude =  ripDirSign*Mathf.Min(UnityEngine.Random.Range(8f, 18f),towardEyeVectorMag*0.5f);
        ripDirSign *= -1;
        verticalPullMagnitude = -Mathf.Min(UnityEngine.Random.Range(0f, 15f),towardEyeVectorMag*0.7f);

        if(!GhostClaw){
            RaycastHit hit;
            // The allWalls mask is bits 0 and 8. A ghost claw skips this test and passes through
            // walls.
            bool didHit = Physics.Linecast(onBodyRoot.position, target.transform.position, out hit, TweakableData.allWalls);

            // On a wall hit, the claw enters the shoot state and runs one zero-time update to
            // place itself and the tentacle. Bounce then switches straight to bouncing, so the
            // shot never travels and false is returned.
            if (didHit) {
                if(clawBounceParticles != null) {
                    PoolManager.generalPool.Spawn(clawBounceParticles, hit.point, Quaternion.LookRotation(hit.normal));
                }
                ChangeState(shootingForTargetState);
                ShootingForTargetUpdate(0f);
                Bounce(hit.collider.gameObject, hit.point, hit.normal);
                return false;
            }
        }
        // An out-of-range target is handled by the reaching state, which rechecks the range every
        // update.
        if (towardEyeVectorMag > RipDistance) {
            ChangeState(eyeOutOfReachState);
            return false;
        }

        // Passes the caller's duration with the rip state as the follow-up.
        ChangeState(shootingForTargetState, duration, rippingEyeState);
        return true;
    }
    
    /// <summary>
    /// Averages the collision contacts into one point and normal before bouncing.
    /// </summary>
    public void Bounce(GameObject bounceOn, ContactPoint[] contacts) {
        Vector3 pos; Vector3 normal;
        CollisionTools.AverageContact(contacts, out pos, out normal);
        Bounce(bounceOn, pos, normal);
    }

    /// <summary>
    /// Snaps the claw to the hit point, facing away from the anchor. It then builds a random bounce
    /// offset: the normal scaled by 0.1 to 0.75, plus a small random part perpendicular to it.
    /// UpdateBounce uses this offset while pulling the claw back over 0.75, then idle resumes. The
    /// hit object is told through OnTentacleBounce, and objects without a receiver ignore it.
    /// </summary>
    public void Bounce(GameObject bounceOn, Vector3 position, Vector3 normal) {
        transform.position = position;
        Vector3 awayFromOnBody = position-onBodyRoot.position;
        awayFromOnBody.Normalize();
        transform.rotation = Quaternion.LookRotation(awayFromOnBody);
        Vector3 orthogonal = Vector3.Cross(UnityEngine.Random.insideUnitSphere*0.2f+UnityEngine.Random.onUnitSphere*0.2f, normal);
        this.bounceNormal = normal*UnityEngine.Random.Range(0.1f,0.75f)+orthogonal;
        this.bouncePosition = position;
        if(bounceOn != null) {
            bounceOn.SendMessage("OnTentacleBounce", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        ChangeState(bounceState, 0.75f, idleState);
    }
    
    /// <summary>
    /// Tells the touched object about the contact through OnTentacleTriggerEnter, passing this
    /// claw; objects without a receiver ignore it.
    /// </summary>
    void OnTriggerEnter(Collider collider) {
        collider.gameObject.SendMessage("OnTentacleTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Collapses the tentacle to zero thickness and zero length at the anchor.
    /// </summary>
    private void EnterHideInBody() {
        Vector3 onBodyRootPos = onBodyRoot.position;
        transform.position = onBodyRootPos;
        tentacle.thicknessMod = 0f;

        tentacle.SetStraight(onBodyRootPos, onBodyRootPos, float.MaxValue);
    }
    /// <summary>
    /// Repeats the collapse and then deactivates the claw object. ExitHideInBody restores the
    /// thickness once another state is entered.
    /// </summary>
    private void UpdateHideInBody(float deltaTime) {
        Vector3 onBodyRootPos = onBodyRoot.position;
        transform.position = onBodyRootPos;
        tentacle.thicknessMod = 0f;
        
        tentacle.SetStraight(onBodyRootPos, onBodyRootPos, float.MaxValue);
        
        gameObject.SetActive(false);
    }
    private void ExitHideInBody() {
        tentacle.thicknessMod = 1f;
    }
    /// <summary>
    /// Rebuilds the rig and has it grow out of the root over 0.7 through LerpFromRoot. Setting
    /// applyToTentacleSpeed to 1000 stops UpdateIdle from ramping it.
    /// </summary>
    private void EnterAppearing() {
        transform.position = onBodyRoot.position;
        RecreateClawRig();
        clawRig.Disable();
        
        clawRig.LerpFromRoot(0.7f);
        clawRig.Reset();
        clawRig.ApplyToTentacle(tentacle, transform,1e+7f);
        applyToTentacleSpeed = 1000f;
    }
    public void ResetRig() {
        clawRig.Reset();
    }
    
    private void EnterIdle() {}

    /// <summary>
    /// At 1000 or more the value stays fixed. After EatingEyeUpdate sets it to 0, UpdateIdle ramps
    /// it as 50*stateTime+5, e.g. 30 at a stateTime of 0.5, until it reaches 1000 near a stateTime
    /// of 19.9.
    /// </summary>
    float applyToTentacleSpeed = 1000f;
    /// <summary>
    /// Eases the claw toward the rig's hand with a factor that grows with time in the state, so it
    /// follows loosely at first and then locks on. Example: at 60 frames per second and a stateTime
    /// of 0.5, the factor is 1/60*20*0.5, about 0.17.
    /// </summary>
    private void UpdateIdle(float deltaTime) {
        if(!clawRig){
            return;
        }
        transform.position = Vector3.Lerp(transform.position, clawRig.hand.position, Mathf.Clamp01(deltaTime*20f*stateTime));
        transform.rotation = Quaternion.Lerp(transform.rotation, clawRig.hand.rotation, Mathf.Clamp01(deltaTime*20f*stateTime));

        // The anchor drifts toward the unit direction from the root to the claw, flattened onto
        // the root's horizontal plane, so the tentacle leaves the body on the claw's side. It is
        // turned to face outward only once it lies near that unit circle, with a length above
        // 0.91.
        Vector3 towardsRoot = root.InverseTransformPoint(transform.position);
        towardsRoot = MathUtils.ThrowAwayY(towardsRoot);
        towardsRoot.Normalize();

        onBodyRoot.localPosition = Vector3.Lerp(onBodyRoot.localPosition,towardsRoot,deltaTime);
        if(onBodyRoot.localPosition.sqrMagnitude > 0.91f*0.91f) {
            onBodyRoot.localRotation = Quaternion.LookRotation (onBodyRoot.localPosition); 
        }
        if(applyToTentacleSpeed<1000f) {
            applyToTentacleSpeed = 50f*stateTime+5f;
        }
        clawRig.ApplyToTentacle(tentacle, transform, applyToTentacleSpeed);
    }
    
    private void ExitIdle() {
        tentacle.thicknessMod = 1f;
    }
    
    private void UpdateBounce(float deltaTime) {
        // Moves from the hit point back toward the anchor along bounceCurve, displaced by
        // bounceNormal scaled by bounceCurveNormal, while the tentacle is kept straight between
        // anchor and claw.
        transform.position = Vector3.Lerp(bouncePosition,onBodyRoot.position,bounceCurve.Evaluate(stateFraction))+bounceCurveNormal.Evaluate(stateFraction)*bounceNormal;
        
        Vector3 towardsRoot = root.InverseTransformPoint(transform.position);
        towardsRoot = MathUtils.ThrowAwayY(towardsRoot);
        towardsRoot.Normalize();
        
        onBodyRoot.localPosition = Vector3.Lerp(onBodyRoot.localPosition,towardsRoot,deltaTime);
        if(onBodyRoot.localPosition.sqrMagnitude > 0.91f*0.91f)
        {
            onBodyRoot.localRotation = Quaternion.LookRotation (onBodyRoot.localPosition); 
        }
        tentacle.SetStraight(onBodyRoot.position, transform.position, 8f);
    }
    
    /// <summary>
    /// Records where the shot starts and builds the sideways axes from the camera's up direction
    /// before sending the shoot message.
    /// </summary>
    private void ShootingForTargetEnter() {
        shootForTargetStartPosition = transform.position;

        Vector3 dirTowardsEye = target.transform.position-root.position;

        Vector3 upAxis = MainCamera.Instance.transform.up;
        ripDirOrthogonalHorizontal = Vector3.Cross(dirTowardsEye, upAxis).normalized;
        ripDirOrthogonalVertical = Vector3.Cross(ripDirOrthogonalHorizontal,dirTowardsEye).normalized;

        ElvaRen.Framework.MessageSystem.Send<ElvaRen.Messages.Tentacles2Touch.LemmyMessages.ClawShoot>(new ElvaRen.Messages.Tentacles2Touch.LemmyMessages.ClawShoot(eyeBeingRipped), null);
    }
    
    /// <summary>
    /// Falls back to idle once the target is gone or inactive. The position is a curve-weighted
    /// lerp from the start toward the target's live position, plus the two arcs. The claw turns
    /// smoothly toward its own motion, and the anchor follows eight times faster than in idle.
    /// </summary>
    private void ShootingForTargetUpdate(float deltaTime) {
        if (!target || (target && !target.gameObject.activeInHierarchy)) {
            ChangeState(idleState);
            return;
        }
        Vector3 shootForTargetEndPosition = Vector3.Lerp(shootForTargetStartPosition, target.transform.position, forwardRipCurve.Evaluate(stateFraction))
                                            + ripDirOrthogonalHorizontal*forwardHorizontalRipCurve.Evaluate(stateFraction)*horizontalPullMagnitude
                                            + ripDirOrthogonalVertical*forwardVerticalRipCurve.Evaluate(stateFraction)*verticalPullMagnitude;
        Vector3 dir = shootForTargetEndPosition-transform.position;

        transform.position = shootForTargetEndPosition;
        Quaternion targetRotation = Quaternion.LookRotation(dir, root.up);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, deltaTime*15);

        Vector3 towardsRoot = root.InverseTransformPoint(transform.position);
        towardsRoot = MathUtils.ThrowAwayY(towardsRoot);
        towardsRoot.Normalize();
        
        onBodyRoot.localPosition = Vector3.Lerp(onBodyRoot.localPosition,towardsRoot,deltaTime*8);
        tentacle.SetStraight(onBodyRoot.position, transform.position, 9f);
    }
    
    private void ShootingForTargetExit() {
        
    }
    
    /// <summary>
    /// Takes the eye component from the target and tells the target it is being ripped.
    /// localEyeEndPosition points against the pull arcs, blended with the direction to the eye, and
    /// has the length of tentacleLogic.eyeEndLocation's local offset. Finally the claw is shifted
    /// so its grab point sits on the eye.
    /// </summary>
    private void RippingEyeEnter() {

        if (!target || (target && !target.gameObject.activeInHierarchy)) {
            return;
        }

        eyeBeingRipped = target.gameObject.GetComponent<EnemyEye>();
        eyeRipPosition = eyeBeingRipped.transform.position;
        Lemmy.Instance.ripEyeAudioEvent.PostEvent(eyeBeingRipped.gameObject);
        target.RipEye(gameObject);

        Vector3 dirTowardsEye = eyeRipPosition-root.position;

        Vector3 upAxis = MainCamera.Instance.transform.up;
        ripDirOrthogonalHorizontal = Vector3.Cross(dirTowardsEye, upAxis).normalized;
        ripDirOrthogonalVertical = Vector3.Cross(ripDirOrthogonalHorizontal,dirTowardsEye).normalized;

        localEyeEndPosition = (-horizontalPullMagnitude*ripDirOrthogonalHorizontal -verticalPullMagnitude*ripDirOrthogonalVertical+dirTowardsEye.normalized).normalized *
            tentacleLogic.eyeEndLocation.localPosition.magnitude;


        Vector3 dirFromClawToGrab = clawGrabPosition.position-transform.position;
        
        transform.position = eyeRipPosition - dirFromClawToGrab;
    }
    EnemyEye eyeBeingRipped;
    Vector3 eyeRipPosition = default(Vector3);
    Vector3 localEyeEndPosition = default(Vector3);
    
    /// <summary>
    /// Carries the eye from where it was ripped to the anchor plus localEyeEndPosition along
    /// pullBackRipCurve, with the arcs added. The claw is rotated before the grab offset is
    /// measured because that offset turns with the claw. The eye is then pinned to the grab point.
    /// </summary>
    private void RippingEyeUpdate(float deltaTime) {
        if (!eyeBeingRipped || (eyeBeingRipped && !eyeBeingRipped.gameObject.activeInHierarchy)) {
            ChangeState(idleState);
            return;
        }

        Debug.DrawLine(onBodyRoot.position + localEyeEndPosition, transform.position, Color.red);
        Vector3 eyePosition = Vector3.Lerp(eyeRipPosition,onBodyRoot.position + localEyeEndPosition,pullBackRipCurve.Evaluate(stateFraction))
                                + ripDirOrthogonalHorizontal*pullBackHorizontalRipCurve.Evaluate(stateFraction)*horizontalPullMagnitude
                                + ripDirOrthogonalVertical*pullBackVerticalRipCurve.Evaluate(stateFraction)*verticalPullMagnitude;


        Vector3 dirTowardsEndPosition = transform.position-eyePosition;
        // Skipped when nothing moved, because LookRotation needs a non-zero direction.
        if(dirTowardsEndPosition.sqrMagnitude != 0) {
            Quaternion dirTowardsRootRotation = Quaternion.LookRotation(-dirTowardsEndPosition, root.up);
            transform.rotation = dirTowardsRootRotation;
        }

        Vector3 dirFromClawToGrab = clawGrabPosition.position-transform.position;
        transform.position = eyePosition - dirFromClawToGrab;
        
        eyeBeingRipped.transform.position = clawGrabPosition.position;


        tentacle.SetStraightBigBend(root.position, transform.position, -root.up*3f, dirTowardsEndPosition*3f, 9f);
    }
    /// <summary>
    /// Fired by the timed event that Initialize registers on the rip state.
    /// </summary>
    private void StartBodyGrabAnim() {
        ElvaRen.Framework.MessageSystem.Send<ElvaRen.Messages.Tentacles2Touch.LemmyMessages.GrabbedEye>(new ElvaRen.Messages.Tentacles2Touch.LemmyMessages.GrabbedEye(eyeBeingRipped), null);
    }
    
    /// <summary>
    /// Hands the eye to tentacleLogic's chew location as eating begins.
    /// </summary>
    void EatingEyeEnter() {
        ElvaRen.Framework.MessageSystem.Send<ElvaRen.Messages.Tentacles2Touch.LemmyMessages.ChewedEye>(new ElvaRen.Messages.Tentacles2Touch.LemmyMessages.ChewedEye(eyeBeingRipped), null);
        eyeBeingRipped.ChewEye(tentacleLogic.chewLocation);
    }
    
    /// <summary>
    /// Only watches for the eye disappearing. Resetting applyToTentacleSpeed to 0 makes UpdateIdle
    /// ramp the tentacle's follow speed from 5 again.
    /// </summary>
    void EatingEyeUpdate(float deltaTime) {
        if (!eyeBeingRipped || (eyeBeingRipped && !eyeBeingRipped.gameObject.activeInHierarchy)) {
            ChangeState(idleState);
            applyToTentacleSpeed = 0f;
            return;
        }
    }
    
    void EatingEyeExit() {
        
    }

    /// <summary>
    /// Unlike the shot, the axes here use the root's up instead of the camera's, and both arcs get
    /// a random sign and a size between 6 and 9.
    /// </summary>
    private void EyeOutOfReachEnter() {
        Vector3 dirTowardsEye = target.transform.position-root.position;
        Vector3 upAxis = root.up;
        ripDirOrthogonalHorizontal = Vector3.Cross(dirTowardsEye, upAxis).normalized;
        ripDirOrthogonalVertical = Vector3.Cross(ripDirOrthogonalHorizontal,dirTowardsEye).normalized;
        horizontalPullMagnitude =  MathUtils.RandomSign()*UnityEngine.Random.Range(6f,9f);
        verticalPullMagnitude = MathUtils.RandomSign()*UnityEngine.Random.Range(6f,9f);
    }
    
    /// <summary>
    /// Each update rechecks the range, and as soon as the target is within RipDistance it retries
    /// ShootForTarget with a 0.1 duration. Otherwise the claw sweeps from the root toward a point
    /// at 90% of RipDistance along the direction to the target, so it stops short of the eye.
    /// Example: a RipDistance of 10 puts that point 9 from Lemmy's position.
    /// </summary>
    private void EyeOutOfReachUpdate(float deltaTime) {
        if (!target || (target && !target.gameObject.activeInHierarchy)) {
            ChangeState(idleState);
            return;
        }
        Vector3 towardEyeVector = target.transform.position-Lemmy.Instance.transform.position;
        float towardEyeVectorMag = towardEyeVector.magnitude;
        Vector3 towardEyeDirection = towardEyeVector/towardEyeVectorMag;
        Vector3 endPosition = Lemmy.Instance.transform.position + towardEyeDirection*RipDistance*.9f;
        if (towardEyeVectorMag <= RipDistance) {
            ShootForTarget(target, .1f);
            return;
        }
        Vector3 clawPosition = Vector3.Lerp(root.position,endPosition,outOfReachCurve.Evaluate(stateFraction))+ripDirOrthogonalHorizontal*outOfReachCurveHorizontal.Evaluate(stateFraction)*horizontalPullMagnitude+ripDirOrthogonalVertical*outOfReachCurveVertical.Evaluate(stateFraction)*verticalPullMagnitude;
        Vector3 endDir = clawPosition-transform.position;
        if(endDir.sqrMagnitude != 0) {
            Quaternion endDirRotation = Quaternion.LookRotation(endDir, root.up);
            transform.position = clawPosition;
            // The final facing is 85% toward the claw's motion and 15% toward the target,
            // approached smoothly.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Lerp(Quaternion.LookRotation(towardEyeVector, root.up),endDirRotation, 0.85f),deltaTime*8f);
        }
        tentacle.SetStraight(root.position, transform.position, 4f);
    }
}
