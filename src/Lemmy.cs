/*
 * Lemmy is a singleton component. Awake moves its object to a persistent folder, caches its
 * transform and collider, stores itself as the static instance and listens for game mode switches.
 * The static helpers read positions through that instance. Update refreshes the screen position
 * while a main camera is loaded. The trigger callbacks forward enter, stay and exit events to the
 * other collider's object. MoveTo puts Lemmy at a given pose and then sends messages that reset
 * tentacles and rigs.
 */
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

public class Lemmy : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, and a later Awake replaces it. The static members need an Awake to have run
	/// first.
	/// </summary>
	private static Lemmy _instance;
	
	#region Public Variables
	/// <summary>
	/// Fast path for accessing transform, it skips all component checks.
	/// </summary>
	[System.NonSerialized]
	public Transform transform;
	
	/// <summary>
	/// Fast path for accessing collider, it skips all component checks.
	/// </summary>
	[System.NonSerialized]
	public new Collider collider;

	[SerializeField]
	private LemmyTentacleLogic m_tentacleLogic;
	
	
	#endregion
	
	#region Private Variables
	Vector3 _screenPosition;
	public LemmyHealthLogic healthLogic;
	#endregion

	public FabricAudioEventTrigger ripEyeAudioEvent;

	#region Public Properties
	static public Lemmy Instance
	{
		get
		{
			return _instance;
		}
		
	}

	public LemmyTentacleLogic TentacleLogic
	{
		get
		{
			return m_tentacleLogic;
		}
	}
	
	static public Transform Transform
	{
		get
		{
			return _instance.transform;
		}
		
	}
	#endregion
	
	#region Public Methods

	public static float DistanceTo(Transform transform)
	{
		return Vector3.Distance(_instance.transform.position, transform.position);
	}
	
	/// <summary>
	/// This skips the square root, so compare it with a squared radius: being within 2 units means
	/// a result under 4.
	/// </summary>
	public static float SqrDistanceTo(Transform transform)
	{
		return (_instance.transform.position - transform.position).sqrMagnitude;
	}
	#endregion


	public Vector3 screenPosition
	{
		get
		{
			return _screenPosition;
		}
		private set
		{
			_screenPosition = value;
		}
	}
	
	
	#region MonoBehaviour
	void Awake()
	{
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		
		DontDestroyOnLoad(gameObject);
		
		// Fills the public field that hides the inherited transform property, so later reads skip
		// the component lookup.
		transform = base.transform;
		
		collider = GetComponent<Collider>();
		
		_instance = this;

		MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.SessionMessages.SwitchGameMode>(OnGameModeChange, this);
	}

	void Start()
	{
		GetComponent<LemmyAnimator>().Spawn();
	} 
	
	void Update ()
	{
		if (MainCamera.IsLoaded)
		{
			// On frames when the camera is not loaded, the value stays at its last result, or zero
			// before the first one.
			screenPosition = MainCamera.Instance.WorldToScreenPoint(transform.position);
		}
	}
	#endregion
	
	#region Public Functions
	public bool IsShootingClaw()
	{	
		return m_tentacleLogic.IsShootingClaw();
	}
	
	#endregion

	void OnTriggerEnter(Collider collider)
	{
		// With DontRequireReceiver, objects that have no matching handler ignore the call. Lemmy's
		// own collider is passed as the argument.
		collider.gameObject.SendMessage("TriggeredByLemmyEnter", gameObject.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}
	void OnTriggerStay(Collider collider)
	{
		collider.gameObject.SendMessage("TriggeredByLemmyStay", gameObject.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}
	void OnTriggerExit(Collider collider)
	{
		collider.gameObject.SendMessage("TriggeredByLemmyExit", gameObject.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}

	public PositionOnMainPath positionOnMainPath;

	private void OnGameModeChange(SwitchGameMode obj)
	{
		// Every game mode switch moves Lemmy to the camera path handler's transform.
		MoveTo(CameraPathHandler.Instance.transform);
	}

	public void MoveTo(Transform spawnPoint)
	{
		// Velocity is cleared only when the body is not kinematic; then position and rotation are
		// copied from the spawn point.
		if(!GetComponent<Rigidbody>().isKinematic)
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		transform.position = spawnPoint.position;
		transform.rotation = spawnPoint.rotation;
		
		// These messages go out only after the new pose is in place, and
		// positionOnMainPath.UpdatePositionNow runs last, so it sees the new position.
		MessageSystem.Send<ElvaRen.Messages.Tentacles2Touch.LemmyMessages.ReleaseAllTentacles>();

		MessageSystem.Send<JointResetter.ResetRigs>();

		positionOnMainPath.UpdatePositionNow();
	}
}
