/*
 * Turns touches, mouse presses and arrow keys into player actions: swipes fire powers, and taps
 * fire tentacles or claws. Each frame, Update first ages recently fired shots. Then, unless a
 * disabler key is registered, it collects newly begun touches and mouse presses and keeps a list
 * of live touches for swipe detection. After that it either advances an active swipe or sends each
 * new tap through a priority chain of targeting checks. Shots fired within about 0.1 s stay in a
 * list, so a swipe that starts soon after can cancel them.
 */
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;

/// <summary>
/// Stores where a touch began, in inches, and when, in real time that ignores timescale, so drag
/// distances don't depend on screen density; the current position is read from the wrapped touch
/// each time it is asked for.
/// </summary>
public struct SwipeDetectionTouch{
	public TouchWrapper touch;
	public Vector2 startPositionInInches;
	public float touchStartTime;
	
	public SwipeDetectionTouch(TouchWrapper touch){
		this.touch = touch;
		startPositionInInches = ScreenTools.ScreenPixelsToInches(touch.ScreenPosition);
		touchStartTime = Time.realtimeSinceStartup;
	}
	public Vector2 currentPositionInches{
		get { return ScreenTools.ScreenPixelsToInches(touch.ScreenPosition); }
	}
	public Vector2 DeltaInchesSinceStart{
		get { return currentPositionInches - startPositionInInches; }
	}
}

/// <summary>
/// Holds either a claw or a tentacle tip, with the other left null, plus its age in seconds; since
/// this is a struct, Update must write a changed copy back into the list.
/// </summary>
public struct ShootInputAction{
	public TentacleTip tip;
	public Claw claw;
	public float duration;
	public ShootInputAction(Claw claw){
		duration = 0;
		this.claw = claw;
		tip = null;
	}
	public ShootInputAction(TentacleTip tip){
		duration = 0;
		this.tip = tip;
		claw = null;
	}
	/// <summary>
	/// Only returns a shot to idle while it is still in flight; shots that have already finished
	/// are left alone.
	/// </summary>
	public void AttemptCancel(){
		if (claw!=null && claw.isShootingForTarget) claw.ToIdle();
		if (tip!=null && tip.isShooting) tip.ToIdle();
	}
}

/// <summary>
/// Wraps the single touch that crossed the swipe threshold; both delta getters return the same
/// start-to-current difference.
/// </summary>
public struct Swipe{
	public SwipeDetectionTouch touchA;
	public Swipe(SwipeDetectionTouch touchA){
		this.touchA = touchA;
	}
	public bool CheckForLift(){
		return touchA.touch.phase == TouchPhase.Ended || touchA.touch.phase == TouchPhase.Canceled;
	}
	public Vector2 GetHighestDeltaScreenPositionInches(){
		Vector2 result = touchA.currentPositionInches - touchA.startPositionInInches;
		return result;
	}
	public Vector2 GetDeltaScreenPositionInches(){
		return touchA.currentPositionInches - touchA.startPositionInInches;
	}
}

public class LemmyTouchInput : MonoBehaviour {

	
	[SerializeField] LemmyTentacleLogic tentacleLogic;
	
	public bool mouseInputEnabled = false;
	bool isSwiping = false;
	List<SwipeDetectionTouch> swipeDetectionTouches = new List<SwipeDetectionTouch>();
	[System.NonSerialized] public Swipe currentSwipe;
	/// <summary>
	/// Static and shared by every instance; CheckForConnectionHit skips hits on these colliders.
	/// </summary>
	public static List<Collider> ignoreTheseColliders = new List<Collider>();
	RaycastHit[] wallHits;
	
	/// <summary>
	/// Shooting input is enabled only while this static list is empty; each entry is a disabler
	/// key, and DisableShootingInput never adds the same key twice, so one matching enable message
	/// removes it.
	/// </summary>
	static readonly List<string> disableInputs = new List<string>();
	List<ShootInputAction> cancellableInputActions = new List<ShootInputAction>();
	
	static bool inputEnabled{
		get{return disableInputs.Count == 0;}
	}
	
	void Start(){
		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.InputMessages.EnableShootingInput>(EnableShootingInput, gameObject);
		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.InputMessages.DisableShootingInput>(DisableShootingInput, gameObject);
		// Keeps input off from start-up until the first SprintIsReady message arrives.
		disableInputs.Add("Startup");
		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LevelMessages.SprintIsReady>(OnSprintIsReady, gameObject);
	}
	
	void OnSprintIsReady(ElvaRen.Messages.Tentacles2Touch.LevelMessages.SprintIsReady message){
		// Unregisters itself, so only the first SprintIsReady message clears the start-up key.
		MessageSystem.UnRegister<ElvaRen.Messages.Tentacles2Touch.LevelMessages.SprintIsReady>(OnSprintIsReady);
		disableInputs.Remove("Startup");
	}
	
	void DisableShootingInput(ElvaRen.Messages.Tentacles2Touch.InputMessages.DisableShootingInput message){
		// The menu cursor message is sent on every disable, even when the key is already present.
		MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.MouseKeyboardMessages.MenuCursorOn());
		if(!disableInputs.Contains(message.Disabler)) { disableInputs.Add(message.Disabler); }
	}
	
	void EnableShootingInput(ElvaRen.Messages.Tentacles2Touch.InputMessages.EnableShootingInput message){
		if(disableInputs.Contains(message.Disabler)) { disableInputs.Remove(message.Disabler); }
		// The cursor is hidden only once the last disabler is gone.
		if(inputEnabled) { MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.MouseKeyboardMessages.MenuCursorOff()); }
	}
	
	/// <summary>
	/// Clears every disabler at once, including "Startup", whatever enable messages are still
	/// pending.
	/// </summary>
	public static void FlushDisableInputs(){
		disableInputs.Clear();
	}
	

	List<TouchWrapper> _touchWrappers = new List<TouchWrapper>();
	List<MouseTouchWrapper> _mouseToucheWrappers = new List<MouseTouchWrapper>();

	void Update () {

		// Walks backwards so RemoveAt doesn't skip entries. The removal test reads the stored
		// duration, not the copy just incremented, so removal lags one frame: at 0.05 s frames the
		// stored values go 0, 0.05, 0.10, 0.15, and the action is dropped on the fourth frame.
		for (int i = cancellableInputActions.Count-1; i >=0; i--){
			var inputAction = cancellableInputActions[i];
			inputAction.duration += TimeUtils.deltaTimeIgnoreTimescale;
			if (cancellableInputActions[i].duration > 0.1f){
				cancellableInputActions.RemoveAt(i);
			} else {
				cancellableInputActions[i] = inputAction;
			}
		}

		// While input is disabled, shots still age out, but no new input is read and an active
		// swipe is not advanced.
		if (!inputEnabled) return;
		
		_touchWrappers.Clear();
		_mouseToucheWrappers.Clear();

		// Mouse buttons 0 to 2 act as taps only in the editor or when enabled, and only if there
		// are no real touches, so a device doesn't fire twice; each button pressed this frame
		// gives one wrapper.
		if (Application.isEditor || mouseInputEnabled){
			if (Input.touchCount == 0) {
				for (int i = 0; i < 3; i++) {
					if (Input.GetMouseButtonDown(i)) {
						_mouseToucheWrappers.Add(new MouseTouchWrapper(i));
					}
				}
			}
		}

		// Only touches in the Began phase become new taps; ongoing touches are tracked through
		// swipeDetectionTouches.
		for (int i = 0; i < Input.touchCount; i++){
			Touch t = Input.touches[i];
			if (t.phase == TouchPhase.Began){
				_touchWrappers.Add(new TouchWrapper(t));
			}
		}

		// Ended or cancelled touches are dropped before this frame's new touches are added.
		for (int i = swipeDetectionTouches.Count -1; i >=0; i--){
			if (swipeDetectionTouches[i].touch.phase == TouchPhase.Ended || swipeDetectionTouches[i].touch.phase == TouchPhase.Canceled){
				swipeDetectionTouches.RemoveAt(i);
			}
		}
		for (int i = 0; i < _touchWrappers.Count; i++){
			swipeDetectionTouches.Add(new SwipeDetectionTouch(_touchWrappers[i]));
		}

		
		// These are separate checks, so a swipe detected this frame is analysed in the same frame,
		// and taps that began this frame are then not shot; mouse presses are shot whether or not
		// a swipe is active.
		if (!isSwiping){
			AnalyzeTouchesForSwiping(swipeDetectionTouches);
		}
		if (isSwiping) AnalyzeSwipe(currentSwipe);
		
		if (!isSwiping){
			for (int i = 0; i < _touchWrappers.Count; i++){
				AnalyzeTouchForShootInput(_touchWrappers[i]);
			}
		}
		for (int i = 0; i < _mouseToucheWrappers.Count; i++){
			AnalyzeTouchForShootInput(_mouseToucheWrappers[i]);
		}


		KeyboardPowerActivationCheck();

	}
	
	/// <summary>
	/// The first moving touch whose drag since start exceeds the threshold starts the swipe; the
	/// break keeps it to one.
	/// </summary>
	void AnalyzeTouchesForSwiping(List<SwipeDetectionTouch> touches){
		for (int i = 0; i < touches.Count; i++){
			if (touches[i].touch.phase == TouchPhase.Moved){
				float dragMagnitude = touches[i].DeltaInchesSinceStart.magnitude;
				if (dragMagnitude > TweakableData.Instance.swipeStartThressholdInches){
					isSwiping = true;
					MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.SwipeStarted());
					currentSwipe = new Swipe(touches[i]);
					// Cancels every shot still in the recent list, not only one from this touch.
					for(int j=0; j<cancellableInputActions.Count; j++) cancellableInputActions[j].AttemptCancel();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Arrow keys fire the same powers as the swipe directions: left gives shield, down gives bomb,
	/// right gives bezerk.
	/// </summary>
	void KeyboardPowerActivationCheck(){
		if (Input.GetKeyDown(KeyCode.LeftArrow)){
			LemmyPowers.UseShield();
		}
		if (Input.GetKeyDown(KeyCode.DownArrow)){
			LemmyPowers.UseBomb();
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)){
			LemmyPowers.UseBezerk();
		}
	}
	
	/// <summary>
	/// Right is tested first, then left, then down, so a horizontal swipe wins over a vertical one.
	/// Screen y grows upward, so a downward drag has negative y. Example with both thresholds at 1
	/// and delta (0.4, -0.6): nothing fires, and the update reports bomb 0.6, shield 0 (clamped
	/// from -0.4) and bezerk 0.4.
	/// </summary>
	void AnalyzeSwipe(Swipe swipe){
		
		Vector2 delta = swipe.GetHighestDeltaScreenPositionInches();
		
		if (delta.x > TweakableData.Instance.swipeDeltaHorizontal){
			LemmyPowers.UseBezerk();
			isSwiping = false;
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.SwipeEnded());
		} else if (delta.x < -TweakableData.Instance.swipeDeltaHorizontal){
			LemmyPowers.UseShield();
			isSwiping = false;
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.SwipeEnded());
		} else if (delta.y < -TweakableData.Instance.swipeDeltaVertical){
			LemmyPowers.UseBomb();
			isSwiping = false;
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.SwipeEnded());
		} else {
			float bombFraction = Mathf.Clamp01(-delta.y / TweakableData.Instance.swipeDeltaVertical);
			float shieldFraction = Mathf.Clamp01(-delta.x / TweakableData.Instance.swipeDeltaHorizontal);
			float bezerkFraction = Mathf.Clamp01(delta.x / TweakableData.Instance.swipeDeltaHorizontal);
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.PowerSwipeUpdated(bombFraction, shieldFraction, bezerkFraction));
		}
		
		
		// Runs even after a power fired in this call, so SwipeEnded can be sent twice in one
		// frame.
		if (swipe.CheckForLift()){
			isSwiping = false;
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.SwipeEnded());
		}
	}
	

	/// <summary>
	/// Checks run in priority order and each one that acts returns true and stops the rest: a UI
	/// hit, a point outside the input camera's viewport, a claw attack, a connection surface, a
	/// cone cast near the character, and finally a free-direction shot.
	/// </summary>
	void AnalyzeTouchForShootInput(MouseTouchWrapper touch){

		if (UIController.CheckForInterfaceHit(touch.ScreenPosition)) return;

		Vector3 viewportPoint = MainCamera.Instance.InputCam.ScreenToViewportPoint(new Vector3(touch.ScreenPosition.x, touch.ScreenPosition.y, 0));
		
		if (viewportPoint.x < 0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1){
			//If the player clicks outside of the game screen area, don't shoot
			return;
		}
		
		if (CheckForClawAttack(touch.ScreenPosition)) return;
		
		if (CheckForConnectionHit(touch.ScreenPosition)) return;
		
		if (CheckForProximityWallHit_PseudoConeCast(touch.ScreenPosition)) return;
		
		ShootSquashedRay(touch.ScreenPosition);
	}

	void AnalyzeTouchForShootInput(TouchWrapper touch){
		
		if (UIController.CheckForInterfaceHit(touch.ScreenPosition)) return;
		
		Vector3 viewportPoint = MainCamera.Instance.InputCam.ScreenToViewportPoint(new Vector3(touch.ScreenPosition.x, touch.ScreenPosition.y, 0));
		
		if (viewportPoint.x < 0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1){
			//If the player clicks outside of the game screen area, don't shoot
			return;
		}
		
		if (CheckForClawAttack(touch.ScreenPosition)) return;
		
		if (CheckForConnectionHit(touch.ScreenPosition)) return;
		
		if (CheckForProximityWallHit_PseudoConeCast(touch.ScreenPosition)) return;
		
		ShootSquashedRay(touch.ScreenPosition);
	}
	
	
	/// <summary>
	/// Casts up to 300 units on the connection layer and picks the nearest hit that isn't ignored;
	/// foundHit guarantees closestIndex is valid before it is used.
	/// </summary>
	bool CheckForConnectionHit(Vector3 screenPosition){
		
		Ray screenToHit = MainCamera.Instance.ScreenPointToRay(screenPosition);
		
		Debug.DrawRay(screenToHit.origin, screenToHit.direction*200, Color.black, 1000);
		
		wallHits = Physics.RaycastAll(screenToHit, 300, TweakableData.tentacleConnectionLayerMask);
		
		int closestIndex = -1;
		bool foundHit = false;
		float closestDistance = -1;
		
		for (int i = 0; i < wallHits.Length; i++){
			if (ignoreTheseColliders.Contains(wallHits[i].collider)) continue;
			foundHit = true;
			if (closestDistance == -1 || wallHits[i].distance < closestDistance){
				closestIndex = i;
				closestDistance = wallHits[i].distance;
			}
		}
		
		if (foundHit){
			ShootTentacleAtWall(wallHits[closestIndex].point, wallHits[closestIndex].normal);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shoots at the nearest bounce-layer hit within 300 units.
	/// </summary>
	bool CheckForBounceHit(Vector3 screenPosition){

		Ray screenToHit = MainCamera.Instance.ScreenPointToRay(screenPosition);
		
		RaycastHit hit;
		bool success = Physics.Raycast(screenToHit, out hit, 300f, TweakableData.tentacleBounceLayerMask);
		
		if (success){
			ShootTentacleAtWall(hit.point, hit.normal);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The cast starts along the tap ray at the character's depth, taken as the screen-space z from
	/// WorldToScreenPoint. The configured radius is scaled by depth over check distance: radius 2,
	/// check distance 100 and depth 50 give 1, which is passed alongside the unscaled radius.
	/// </summary>
	bool CheckForProximityWallHit_PseudoConeCast(Vector3 screenPosition){

		Ray screenToHit = MainCamera.Instance.ScreenPointToRay(screenPosition);
		
		float lemmyDistance = MainCamera.Instance.WorldToScreenPoint(Lemmy.Instance.transform.position).z;
		
		RaycastHit hit;
		bool success = CollisionTools.PseudoConeCast(
			screenToHit.origin + lemmyDistance * screenToHit.direction,
			TweakableData.Instance.screenSpaceCollisionCheckRadius * (lemmyDistance / TweakableData.Instance.screenSpaceCollisionCheckDistance),
			TweakableData.Instance.screenSpaceCollisionCheckRadius,
			screenToHit.direction,
			out hit,
			TweakableData.Instance.screenSpaceCollisionCheckDistance,
			1,
			TweakableData.Instance.screenSpaceCollisionCheckCount,
			TweakableData.Instance.screenSpaceCollisionCheckOnionLayers);
		
		if (success){
			ShootTentacleAtWall(hit.point, hit.normal);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The shot direction is the tap's screen offset from the character plus a forward part equal
	/// to Screen.width times the fraction, turned into world space by the gameplay camera. Example:
	/// a tap 300 px to the right, a width of 1000 and a fraction of 0.1 give the camera-space
	/// vector (300, 0, 100).
	/// </summary>
	void ShootSquashedRay(Vector3 screenPosition){
		Vector3 screenLemmyPos = MathUtils.ThrowAwayZ(MainCamera.Instance.WorldToScreenPoint(Lemmy.Instance.transform.position));
		Vector3 screenShootPos = MathUtils.ThrowAwayZ(screenPosition);
		Vector3 deltaShootPos = screenShootPos - screenLemmyPos;
		
		Vector3 pathDirection = Lemmy.Instance.positionOnMainPath.CurrentPathDirection().normalized;
		Vector3 cameraForward = MainCamera.Instance.GetGameplayCamTransform().forward;
		
		Debug.DrawLine(Lemmy.Instance.transform.position, pathDirection*10, Color.red, 10);
		Debug.DrawLine(Lemmy.Instance.transform.position, cameraForward*10, Color.blue, 10);
		
		// Despite its name, this is an angle in degrees (0 to 180), and it is what the curve is
		// evaluated at.
		float dotAngle = Vector3.Angle(pathDirection, cameraForward);
		float pathForwardDotDependency = TweakableData.Instance.pathCamForwardDotToForwardShootFraction.Evaluate(dotAngle);
		
		float currentFwdShootFraction = pathForwardDotDependency * TweakableData.Instance.forwardShootFraction;
		
		Vector3 worldShootDir = MainCamera.Instance.GetGameplayCamTransform().TransformDirection(deltaShootPos + Vector3.forward * Screen.width * currentFwdShootFraction);

		TentacleTip activeTentacle = tentacleLogic.GetNextTentacle();
		activeTentacle.Shoot(worldShootDir, Lemmy.Instance.transform.position);
		
		
		var inputAction = new ShootInputAction(activeTentacle);
		
		cancellableInputActions.Add(inputAction);
	}
	
	/// <summary>
	/// Two ledge-climb helpers may push the character and shift the tentacle's start point.
	/// Subtracting the offset from direction keeps the shot aimed at the same wall point from the
	/// shifted origin.
	/// </summary>
	void ShootTentacleAtWall(Vector3 position, Vector3 normal){
		
		Vector3 direction = position - Lemmy.Instance.transform.position;
		Vector3 lemmyPositionOffset = Vector3.zero;

		
		float angleAwarePathDirectionDistance = direction.magnitude;
		if (angleAwarePathDirectionDistance < TweakableData.Instance.ledgeClimbHelpDistance_AngleBased){
			float angle = Vector3.Angle(normal, direction);
			// Under 90 degrees means the surface normal points roughly along the shot direction,
			// so the push goes along that normal.
			if (angle < 90){
				Lemmy.Instance.GetComponent<Rigidbody>().AddForce(normal*TweakableData.Instance.ledgeClimbHelpForce_AngleBased);
				lemmyPositionOffset += normal * 5;
			}
		}

		angleAwarePathDirectionDistance = Mathf.Min(TweakableData.Instance.ledgeClimbHelpDistance_RaycastBased, direction.magnitude - 5);
		RaycastHit hit;
		// Checks for a wall between the character and the target, out to the smaller of the
		// configured distance and the distance to the target minus 5.
		bool success = Physics.Linecast(Lemmy.Instance.transform.position, Lemmy.Instance.transform.position + direction.normalized * angleAwarePathDirectionDistance, out hit, TweakableData.allWalls);
		if (success){
			Vector3 edgeNormal = hit.normal;
			Vector3 toLedge = position - Lemmy.Instance.transform.position;
			
			Vector3 helpDir = Vector3.Cross(edgeNormal, (toLedge + normal*9 ));
			// The double cross product gives a direction perpendicular to toLedge, tilted by the
			// blocking wall's normal and the target's normal.
			Vector3 finalHelpDir = Vector3.Cross(toLedge, helpDir);
			Debug.DrawRay(hit.point, finalHelpDir.normalized*20, Color.red, 20);
			Debug.DrawLine(Lemmy.Instance.transform.position, hit.point, Color.green, 20);
			Lemmy.Instance.GetComponent<Rigidbody>().AddForce(finalHelpDir.normalized*TweakableData.Instance.ledgeClimbHelpForce_RaycastBased);
			lemmyPositionOffset += finalHelpDir.normalized * 12;
		}

		direction -= lemmyPositionOffset;
		
		
		TentacleTip activeTentacle = tentacleLogic.GetNextTentacle();
		activeTentacle.Shoot(direction, Lemmy.Instance.transform.position + lemmyPositionOffset);

		var input = new ShootInputAction(activeTentacle);
		cancellableInputActions.Add(input);
	}
	
	
	/// <summary>
	/// Needs a free claw and a nearby creature target. If a wall lies between the camera and the
	/// target, it returns false, so the tap falls through to the tentacle checks.
	/// </summary>
	bool CheckForClawAttack(Vector2 screenPosition){
		
		Claw closestClaw = tentacleLogic.GetAvailableClaw();
		
		if (closestClaw == null) return false;
		
		InputTarget closestTarget = InputTarget.GetClosestTarget(screenPosition, Lemmy.Instance.transform.position, InputTarget.TargetType.Creature, 0.8f, 500, 1000);
		
		if (closestTarget == null) return false;
		
		var screenToHit = MainCamera.Instance.ScreenPointToRay(screenPosition);
		// This is measured straight from the ray origin to the target, not along the ray.
		float distToTarget = (closestTarget.inputTransform.position - screenToHit.origin).magnitude;
		
		if (Physics.Raycast(screenToHit, distToTarget, TweakableData.allWalls)){
			//Something's in the way - we should just attack using a tentacle
			return false;
		}
		
		
		closestClaw.ShootForTarget(closestTarget, TweakableData.Instance.shootAtTargetDuration);
		
		var input = new ShootInputAction(closestClaw);
		
		cancellableInputActions.Add(input);
		
		return true;
	}
	
}
