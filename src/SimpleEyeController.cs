/*
 * Blinks by toggling two objects: a negative currBlink means open and counting down to a random
 * next blink, and a value of zero or more counts down the closed time.
 */
using UnityEngine;

public class SimpleEyeController : MonoBehaviour {
	public GameObject normalEye;
	public GameObject closedEye;
	public float minTimeBetweenBlinks;
	public float maxTimeBetweenBlinks;
	public float blinkTime;
	private float nextBlink;
	
	private float currBlink = -1;
	
	void Start () {
		nextBlink = Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks);
	}
	
	void OnEnable() {
	}
	
	// Update is called once per frame
	void Update () {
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
				// Unlike EnemyEyeController, the interval is not scaled by any state multiplier.
				nextBlink = Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks);
				EnableClosedEye();
			}
		}
	}
	
	/// <summary>
	/// Both objects must be assigned, since neither is null-checked.
	/// </summary>
	private void EnableClosedEye() {
		closedEye.SetActive(true);
		normalEye.SetActive(false);
	}
	
	private void DisableClosedEye() {
		closedEye.SetActive(false);
		normalEye.SetActive(true);
	}
}
