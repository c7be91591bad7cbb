/*
 * Drives a tentacle tip through a state machine with five states: hidden in the body, idle,
 * shooting, connected and bouncing. Shoot launches the rigidbody into the shooting state, and each
 * shooting update reshapes the speed, pulls toward nearby walls and linecasts ahead to Connect or
 * Bounce. Connect pins the tip to a separate connector object parented under what it hit. The
 * connected state follows that connector until it is destroyed, goes inactive or moves too far
 * from root. Every state update writes the tentacle's spline shape from onBodyRoot, and other
 * objects learn of bounces, connections and disconnections by SendMessage.
 */
using System;
using ElvaRen.Framework;
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class TentacleTip : FSMMonoBehaviour
{
	public FabricAudioEventTrigger audioEvent_Shoot;
	public FabricAudioEventTrigger audioEvent_Connect;

	FSMState hideInBodyState;
	FSMState idleState;
	FSMState shootingState;
	FSMState connectedState;
	FSMState bounceState;
	
	UnityEngine.Vector3 lastPosition;

	public ParticleSystem connectionParticles;
	public ParticleSystem clawBounceParticles;

	public LemmyTentacleLogic tentacleLogic;

	public Transform root;
	/// <summary>
	/// Anchor under root where the tentacle leaves the body; it is built only in Create, and the
	/// state updates read it.
	/// </summary>
	Transform onBodyRoot;

	public Tentacle tentaclePrefab;
	public Tentacle tentacle;
	
	public GameObject shootingForTarget;
	public InputTarget target;
	
	public Color controlledEmissiveColor;
	public Color shootingEmissiveColor;
	public Color neutralEmissiveColor;
	
	public bool ghostClaw = false;
	
	/// <summary>
	/// Caches Component.transform in Awake and hides the inherited property.
	/// </summary>
	new Transform transform;
	
	Rigidbody m_rigidbody;
	Rigidbody Rigidbody
	{
		get
		{
			if (m_rigidbody == null)
			{
				m_rigidbody = GetComponent<Rigidbody>();
			}
			return m_rigidbody;
		}
	}
	
	/// <summary>
	/// Both timers give -1 outside their state and the state's elapsed time inside it.
	/// </summary>
	public float shootingTime
	{
		get
		{
			if (currentState != shootingState)
			{
				return -1;
			}
			
			return currentState.stateTime;
		}
	}
	
	public float connectionTime
	{
		get
		{
			if (currentState != connectedState)
			{
				return -1;
			}
			
			return currentState.stateTime;
		}
	}
	
	public bool isConnected
	{
		get
		{
			return currentState == connectedState;
		}
	}
	
	public bool isAvailable
	{
		get
		{
			// Bouncing and hidden tips count as available alongside idle ones.
			return currentState == idleState || currentState == bounceState || currentState == hideInBodyState;
		}
	}
	
	public bool isShooting
	{
		get
		{
			return currentState == shootingState;
		}
	}
	
	GameObject connector;
	Transform connectorTransform;

	bool connectWithBigBend;

	public float releaseTentacleViewportZDist = -10f;

	public void CreateNewConnector()
	{
		// Connect also calls this, so a connector destroyed along with its parent is rebuilt on
		// the next connection.
		if (connector == null)
		{
			connector = new GameObject("Connector");
			connectorTransform = connector.transform;
		}
	}
	
	void OnConnectorDestroyed()
	{
		connector = null;
		CreateNewConnector();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The connector is a separate scene object, not a child, so it is destroyed explicitly.
		if (connector != null)
		{
			Destroy(connector);
		}
	}
	
	public static TentacleTip Create(Transform root, Tentacle tentacle)
	{
		TentacleTip connection = (TentacleTip) Instantiate(Resources.Load("Gameplay/RSC_TentacleTip", typeof(TentacleTip)));
		connection.name = "_TentacleTip";
		connection.root = root;
		
		DontDestroyOnLoad(connection);
		
		OrganizeSceneHierachy.MoveToLemmyGFX(connection.gameObject);
		
		// Awake runs inside Instantiate, before these assignments, so Awake itself cannot rely on
		// root, onBodyRoot or tentacle.
		connection.onBodyRoot = new GameObject().transform;
		connection.onBodyRoot.name = "TentacleTip_onBodyRoot";
		connection.onBodyRoot.parent = connection.root;
		connection.onBodyRoot.localPosition = Vector3.zero;
		
		connection.tentaclePrefab = null;
		connection.tentacle = tentacle;
		
		return connection;
	}
	
	void Awake()
	{
		transform = base.transform;
		
		CreateNewConnector();
		
		hideInBodyState = AddStateToList(new FSMState(this, "HideInBody", UpdateHideInBody, EnterHideInBody, ExitHideInBody));
		idleState = AddStateToList(new FSMState(this, "Idle", UpdateIdle, EnterIdle, ExitIdle));
		shootingState = AddStateToList(new FSMState(this, "Shooting", UpdateShooting, EnterShooting, ExitShooting));
		connectedState = AddStateToList(new FSMState(this, "Connected", UpdateConnected, EnterConnected, ExitConnected));
		bounceState = AddStateToList(new FSMState(this, "bounceState", UpdateBounce));
		
		ChangeState(idleState);
	}

	public void HideInBody()
	{
		ChangeState(hideInBodyState);
	}
	
	public void ToIdle()
	{
		ChangeState(idleState);
	}

	public void Shoot(UnityEngine.Vector3 shootDir)
	{
		Shoot(shootDir, transform.position);
	}

	public void Shoot(UnityEngine.Vector3 shootDir, UnityEngine.Vector3 fromPosition)
	{
		// Moving the tip and syncing lastPosition first makes the first linecast start at the
		// launch point.
		this.transform.position = fromPosition;
		lastPosition = transform.position;

		Rigidbody.velocity = shootDir.normalized*TweakableData.Instance.shootSpeed;
		// Enters shooting with shootDuration and idle as the follow-on state.
		ChangeState(shootingState, TweakableData.Instance.shootDuration, idleState);
		OnLemmyShoot onLemmyShoot = new OnLemmyShoot ();
		ElvaRen.Framework.MessageSystem.Send<OnLemmyShoot>(onLemmyShoot);
		audioEvent_Shoot.PostEvent(gameObject);
	}
	
	public void Bounce(GameObject bounceOn, ContactPoint[] contacts)
	{
		UnityEngine.Vector3 position;
		UnityEngine.Vector3 normal;
		CollisionTools.AverageContact(contacts, out position, out normal);
		
		Bounce(bounceOn, position, normal);
	}
	
	public void Bounce(GameObject bounceOn, UnityEngine.Vector3 position, UnityEngine.Vector3 normal)
	{
		// Reverses velocity at a fifth of its speed; 20 units/s forward becomes 4 back.
		Rigidbody.velocity = -Rigidbody.velocity * 0.2f;
		transform.position = position;
		transform.rotation = Quaternion.LookRotation(-normal);
		
		if (bounceOn != null)
		{
			bounceOn.SendMessage("OnTentacleBounce", gameObject, SendMessageOptions.DontRequireReceiver);
		}

		// Only a shot turns into a half-second bounce before idle; in other states the tip is just
		// moved.
		if (currentState == shootingState)
		{
			ChangeState(bounceState, 0.5f, idleState);
		}
	}

	public void Connect(GameObject connectTo, ContactPoint[] contacts)
	{
		UnityEngine.Vector3 position;
		UnityEngine.Vector3 normal;
		CollisionTools.AverageContact(contacts, out position, out normal);
		
		Connect(connectTo, position, normal);
	}
	
	public void Connect(GameObject connectTo, UnityEngine.Vector3 position, UnityEngine.Vector3 normal)
	{
		Connect(connectTo, position, normal, false);
	}
	
	public void Connect(GameObject connectTo, UnityEngine.Vector3 position, UnityEngine.Vector3 normal, bool connectWithBigBend)
	{
		// Read by UpdateConnected to choose the spline shape.
		this.connectWithBigBend = connectWithBigBend;

		CreateNewConnector();
		
		// Unparenting first lets the pose be set in world space at unit scale; reparenting
		// afterwards makes the connector ride with the hit object.
		connectorTransform.parent = null;
		connectorTransform.localScale = Vector3.one;
		connectorTransform.position = position;
		connectorTransform.rotation = Quaternion.LookRotation(normal);
		
		if (connectTo != null)
		{
			connectorTransform.parent = connectTo.transform;
		}
		
		connector.SetActive(true);
		
		transform.position = position;
		transform.rotation = connectorTransform.rotation;
		
		Rigidbody.velocity = UnityEngine.Vector3.zero;
		

		// With no target the tip still pins to a world-space connector, but no message goes out.
		if (connectTo != null)
		{
			connectTo.SendMessage("OnTentacleConnect", this, SendMessageOptions.DontRequireReceiver);
			
			TentacleConnected message = new TentacleConnected(position);
			ElvaRen.Framework.MessageSystem.Send(message);
		}

		audioEvent_Connect.PostEvent(gameObject);
		
		if (connectionParticles != null)
		{
			ParticleSystem connectionParticle = PoolManager.generalPool.Spawn(connectionParticles, position, Quaternion.LookRotation(normal));
			// Sticks to the target only when there is one, like the calls above.
			if (connectTo != null)
			{
				StickToTransform.StickTo(connectionParticle.gameObject, connectTo.transform);
			}
		}
		
		ChangeState(connectedState);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		collider.gameObject.SendMessage("OnTentacleTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public UnityEngine.Vector3 GetConnectionForce(UnityEngine.Vector3 toPosition, float deltaTime)
	{
		// The force points from toPosition toward the tip and is scaled by the drag curve at
		// distance over connectionDragDistance; at exactly that distance the curve is read at 1.
		UnityEngine.Vector3 fromTo = transform.position - toPosition;
		float distance = fromTo.magnitude;
			
		UnityEngine.Vector3 tentacleForce = deltaTime * TweakableData.Instance.tentacleDragForceCurve.Evaluate(distance / TweakableData.Instance.connectionDragDistance) * TweakableData.Instance.connectionDragForce * (fromTo/distance);
		
		//Yank it!!
		if (stateTime  < TweakableData.Instance.yankDuration)
		{
			float stateFraction = stateTime / TweakableData.Instance.yankDuration;

			tentacleForce += MathUtils.IntegrateCurve(stateFraction - deltaTime, deltaTime, 10, TweakableData.Instance.yankCurve) * TweakableData.Instance.yankForce * (fromTo/distance);
		}
		
		return tentacleForce;
	}


	void EnterHideInBody()
	{
		UnityEngine.Vector3 bodyPosition = onBodyRoot.position;

		transform.position = bodyPosition;
		// A thicknessMod of zero shrinks every joint to nothing on the next update; leaving this
		// state restores 1.
		tentacle.thicknessMod = 0;
		tentacle.SetStraight(bodyPosition, bodyPosition, 1);
	}
	
	void UpdateHideInBody(float deltaTime)
	{
		UnityEngine.Vector3 bodyPosition = onBodyRoot.position;
		
		transform.position = bodyPosition;
		tentacle.thicknessMod = 0;
		tentacle.SetStraight(bodyPosition, bodyPosition, float.MaxValue); //float.maxValue = instant straight
	}
	
	void ExitHideInBody()
	{
		tentacle.thicknessMod = 1;
	}
	
	void EnterIdle()
	{
		if (tentacle != null)
		{
		}
	}
	
	void EnterShooting()
	{
	}
	
	void EnterControlled()
	{
	}
	
	void ExitShooting()
	{
	}

	void UpdateIdle(float deltaTime)
	{
		// Eases toward the anchor at rate 12; at 60 fps each frame covers a fifth of the gap.
		transform.position = Vector3.Lerp(transform.position, onBodyRoot.position, deltaTime * 12);
		
		// The anchor drifts at a deltaTime rate toward the tip's root-space point after ThrowAwayY
		// and normalising.
		Vector3 idlePos = MathUtils.ThrowAwayY(root.InverseTransformPoint(transform.position));
		
		idlePos.Normalize();

		onBodyRoot.localPosition = Vector3.Lerp(onBodyRoot.localPosition, idlePos, deltaTime);
		
		// 0.8281 is 0.91 squared, so facing updates only once the anchor is near unit length,
		// which keeps LookRotation off near-zero vectors.
		if (onBodyRoot.localPosition.sqrMagnitude > 0.8281f)
		{
			onBodyRoot.localRotation = Quaternion.LookRotation(onBodyRoot.localPosition);
		}

		// Full thickness for half a second, then fading to zero by one second; stateTime 0.75
		// gives 0.5.
		tentacle.thicknessMod = Mathf.Clamp01(2 - stateTime * 2);
		
		tentacle.SetStraight(onBodyRoot.position, transform.position, 8);
	}
	
	void ExitIdle()
	{
		tentacle.thicknessMod = 1;
	}
	
	void UpdateBounce(float deltaTime)
	{
		// The lerp factor follows state progress, not deltaTime: there is no pull for the first
		// 10%, and at 60% each frame closes half the gap.
		transform.position = Vector3.Lerp(transform.position, onBodyRoot.position, Mathf.Clamp01 (stateFraction-0.1f));
		
		Vector3 idlePos = MathUtils.ThrowAwayY(root.InverseTransformPoint(transform.position));
		
		idlePos.Normalize();
		
		onBodyRoot.localPosition = Vector3.Lerp(onBodyRoot.localPosition, idlePos, deltaTime);
		
		if (onBodyRoot.localPosition.sqrMagnitude > 0.8281f)
		{
			onBodyRoot.localRotation = Quaternion.LookRotation(onBodyRoot.localPosition);
		}
		
		tentacle.SetStraight(onBodyRoot.position, transform.position, 8);
	}

	
	void UpdateShooting(float deltaTime)
	{		
		// >> Slow down velocity near distance
		UnityEngine.Vector3 fromTo = root.position - transform.position;
		
		float distance = fromTo.magnitude;

		// Speed comes from shootSpeedDistanceCurve at distance from root over shootDistance, so
		// halfway out reads 0.5; the direction is kept.
		float newSpeed = TweakableData.Instance.shootSpeedDistanceCurve.Evaluate (distance / TweakableData.Instance.shootDistance) * TweakableData.Instance.shootSpeed; 
		
		Rigidbody.velocity = Rigidbody.velocity.normalized * newSpeed;
		// <<
		
		// >> near wall: >Pull towards wall<
		UnityEngine.RaycastHit wallHit;
		float currSearchRadius = TweakableData.Instance.tentacleWallSearchSphereRadius * TweakableData.Instance.tentacleWallSearchSphereRadiusCurve.Evaluate(stateFraction);
		
		// A surface found by StarCast within the progress-scaled radius replaces velocity outright
		// with a pull toward the hit point.
		if (CollisionTools.StarCast(transform.position, currSearchRadius, out wallHit, 1))
		{
			Debug.DrawLine(transform.position, wallHit.point, Color.cyan);
			UnityEngine.Vector3 dirToWall = (wallHit.point - transform.position).normalized;
			UnityEngine.Vector3 wallCorrection = dirToWall * TweakableData.Instance.tentacleWallSearchForceCurve.Evaluate(stateFraction) * TweakableData.Instance.shootSpeed;
			
			Rigidbody.velocity = wallCorrection;
		}
		// Pull towards wall <<<
		
		// >> Look for bounceable layers and non bouncables
		UnityEngine.Vector3 posNextFrame = transform.position + Rigidbody.velocity * deltaTime;

		CheckForBounceOrConnect(lastPosition, posNextFrame);

		// A Connect or Bounce during the cast has already moved the tip, so this then stores the
		// hit point.
		lastPosition = transform.position;
		// <<
		
		// >> tentacle Stuff
		tentacle.SetStraight(onBodyRoot.position, transform.position, 4);
	}

	void CheckForBounceOrConnect( UnityEngine.Vector3 from, UnityEngine.Vector3 to )
	{
		//cast from Tip to predicted Tip (without bounceable layers)
		UnityEngine.RaycastHit hit;
		UnityEngine.RaycastHit hitWithBounceable;
		
		// The connection mask is layer 0 only; the bounce mask is layer 8 only.
		bool didHit = UnityEngine.Physics.Linecast(from, to, out hit, TweakableData.tentacleConnectionLayerMask); //layer 0 is default
		bool didHitWithBounceable = UnityEngine.Physics.Linecast(from, to, out hitWithBounceable, TweakableData.tentacleBounceLayerMask); //layer 8 is bounceable
		
		//Decide with simple case above.
		if (didHit && !didHitWithBounceable)
		{
			Connect(hit.collider.gameObject, hit.point, hit.normal);
		}
		else if (!didHit && didHitWithBounceable)
		{
			Bounce(hitWithBounceable.collider.gameObject, hitWithBounceable.point, hitWithBounceable.normal);
		}
		else if (didHit && didHitWithBounceable)
		{
			// When both masks hit, the hit nearer lastPosition wins and ties go to Connect; a
			// connect hit at 3 units and a bounce hit at 4 compare 9 against 16, so the tip
			// connects.
			float squaredDistWithBouncable = (lastPosition - hitWithBounceable.point).sqrMagnitude;
			
			UnityEngine.Vector3 delta = (lastPosition - hit.point);
			float squaredDist = delta.sqrMagnitude;
			
			if (squaredDist <= squaredDistWithBouncable)
			{
				Connect(hit.collider.gameObject, hit.point, hit.normal);
			}
			else
			{
				Bounce(hitWithBounceable.collider.gameObject, hitWithBounceable.point, hitWithBounceable.normal);
			}
		}
	}
	
	void EnterFlopBehind()
	{
	}
	
	void UpdateFlopBehind(float deltaTime)
	{
		transform.position = Vector3.Lerp(transform.position, onBodyRoot.position, deltaTime * 2.5f);
		
		Vector3 idlePos = MathUtils.ThrowAwayY(root.InverseTransformPoint(transform.position));
		idlePos.Normalize();
		
		tentacle.SetStraight(onBodyRoot.position, transform.position, 8);
	}
	
	void EnterConnected()
	{
	}
	
	void UpdateConnected(float deltaTime)
	{
		// Any of three losses sends the tip to idle: a destroyed connector, an inactive parent or
		// an inactive connector; ExitConnected then tells the parent.
		if (!connector)
		{
			ChangeState(idleState);
			return;
		}

		if (connectorTransform.parent)
		{
			if (!connectorTransform.parent.gameObject.activeInHierarchy)
			{
				ChangeState(idleState);
				return;
			}
			
		}
		
		if (!connector.activeInHierarchy)
		{
			ChangeState(idleState);
			return;
		}
		
		// Following the connector makes the tip track the object it is parented to.
		transform.position = connectorTransform.position;
		
		// >> no sweat unless exceeding distance
		Vector3 fromTo = root.position - transform.position;
		
		// The link breaks once the tip is connectionMaxDistance or more from root.
		if (fromTo.sqrMagnitude >= TweakableData.Instance.connectionMaxDistance.Squared())
		{
			ChangeState(idleState);
			return;
		}
		// <<
		
		// >> fix rotations when do near center
		UnityEngine.Vector3 sweetSpot = MathUtils.ThrowAwayY(root.InverseTransformPoint(transform.position));
		sweetSpot.Normalize();
		
		onBodyRoot.localPosition = Vector3.Lerp(onBodyRoot.localPosition, sweetSpot, deltaTime);

		// Unlike idle, facing updates for any non-zero anchor offset.
		if (onBodyRoot.localPosition != Vector3.zero)
		{
			onBodyRoot.localRotation = Quaternion.LookRotation(onBodyRoot.localPosition);
		}
		
		// >> tentacle Stuff
		
		if (connectWithBigBend)
		{
			// connectorTransform.forward is the surface normal given to Connect; this shape eases
			// at 25, against 15 for the slight bend.
			tentacle.SetStraightBigBend(onBodyRoot.position, transform.position, onBodyRoot.forward, connectorTransform.forward, 25);
		}
		else
		{
			tentacle.SetStraightSlightBend(onBodyRoot.position, transform.position, onBodyRoot.forward, connectorTransform.forward, 15);
		}
		// <<
	}

	void ExitConnected()
	{
		// Notifies the object the connector is parented to; world-space connections send nothing.
		if (connector && connectorTransform.parent != null) 
		{
			connectorTransform.parent.gameObject.SendMessage("OnTentacleDisconnect", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public Tentacle ChangeTentacle(Tentacle tentaclePrefab, Tentacle newTentacle)
	{
		//hand back old one (NOT IN POOL BTW)
		Tentacle old = tentacle;
		
		newTentacle.CreateBasedOn(tentaclePrefab);
		
		tentacle = newTentacle;

		// The new tentacle copies the old one's joints and spline points so the swap keeps its
		// pose, and then the old object is destroyed.
		if (old != null)
		{
			tentacle.CopyFrom(old);
			
			Destroy(old.gameObject);
		}

		return tentacle;
	}
}
