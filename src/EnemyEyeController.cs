/*
 * Renders one enemy eye by swapping its mesh and material for the entry EnemyEyeHandler holds for
 * this eye's position and state. A random timer closes the eye for blinkTime seconds and then
 * restores the active state. The owner's FSM state names select the active state through
 * eyeStateLookup. SetRipped shows the RippedOut state and stops all further blinking.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;

public class EnemyEyeController : MonoBehaviour {

	[System.Serializable]
	public class EyeStateSetting
	{
		public string name;
		public float blinkRandomMultiplier;
		public EnemyEyeState eyeState;

		public EyeStateSetting ()
		{

		}
	}

	[SerializeField]
	private MeshRenderer meshRenderer;
	[SerializeField]
	private MeshFilter meshFilter;
	
	[SerializeField]
	private ElvaRen.Tentacles2Touch.EyePosition eyePosition;
	[SerializeField]
	private List<EyeStateSetting> eyeStates;

	public Dictionary<string, EyeStateSetting> eyeStateLookup = new Dictionary<string, EyeStateSetting>();

	public float minTimeBetweenBlinks;
	public float maxTimeBetweenBlinks;
	public float blinkTime;
	private float nextBlink;

	/// <summary>
	/// A negative value means the eye is open and waiting for nextBlink; a value of zero or more is
	/// the remaining closed time.
	/// </summary>
	private float currBlink = -1;

	private EyeStateSetting currActive;

	private bool isBeingRipped;

	void Start () {
		nextBlink = Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks);
		currActive = eyeStates[0];
		SetEye(currActive.eyeState);
		for (int i = 0; i < eyeStates.Count; i++)
		{
			// Dictionary.Add throws on duplicate names, so every setting name must be unique.
			eyeStateLookup.Add(eyeStates[i].name, eyeStates[i]);
		}
	}

	void OnEnable()
	{
		currActive = eyeStates[0];
		SetEye(currActive.eyeState);
	}
	
	// Update is called once per frame
	void Update () {
		// isBeingRipped is never cleared, so a ripped eye stays in RippedOut.
		if (isBeingRipped) return;
		
		if (currBlink >= 0) {
			currBlink -= Time.deltaTime;
			if (currBlink < 0) {
				DisableClosedEye();
			}
		}
		else {
			nextBlink -= Time.deltaTime;
			if (nextBlink < 0) {
				currBlink = blinkTime;
				// The wait is scaled by the active state's multiplier; with a minimum of 2, a
				// maximum of 4 and a multiplier of 0.5, the next blink comes after 1 to 2 seconds.
				nextBlink = Random.Range(minTimeBetweenBlinks * currActive.blinkRandomMultiplier, maxTimeBetweenBlinks * currActive.blinkRandomMultiplier);
				EnableClosedEye();
			}
		}
	}
	
	private void EnableClosedEye() {
		SetEye(EnemyEyeState.Closed);
	}
	
	private void DisableClosedEye() {
		SetEye(currActive.eyeState);
	}

	public void OnOwnerStateChange( string newState )
	{
		EyeStateSetting eyeState = null;

		if (eyeStateLookup.TryGetValue(newState, out eyeState))
		{
			currActive = eyeState;
			SetEye(eyeState.eyeState);
		}
	}

	public void SetRipped()
	{
		isBeingRipped = true;
		SetEye(EnemyEyeState.RippedOut);
	}
	
	 private void SetEye(EnemyEyeState eyeState)
	 {
		EnemyEyeData data = EnemyEyeHandler.Instance.GetEyeData(eyePosition, eyeState);
		meshFilter.sharedMesh = data.eyeMesh;
		meshRenderer.sharedMaterial = data.eyeMaterial;	
	 }
}
