/*
 * Blinks Lemmy's eye by switching which of three child objects is active. A negative currBlinkTime
 * means the eye is open and counting down to the next random blink. A value of zero or more counts
 * down the closed time, and the eye reopens when it runs out.
 */
using UnityEngine;

public class LemmyEyeController : MonoBehaviour {
	public GameObject normalEye;
	public GameObject closedEye;
	public GameObject angryEye;
	
	public float minTimeBetweenBlinks;
	public float maxTimeBetweenBlinks;
	public float blinkTime;
	private float nextBlinkTime;
	
	private float currBlinkTime = -1;

	/// <summary>
	/// Counts down only while positive; nothing in this class reads it.
	/// </summary>
	private float angryTime = -1;
	
	void Start () {
		nextBlinkTime = UnityEngine.Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks);
		
		OpenEye();
	}
	
	// Update is called once per frame
	void Update () {
		if (angryTime > 0) {
			angryTime -= Time.deltaTime;
		}
		
		if (currBlinkTime >= 0) {
			currBlinkTime -= Time.deltaTime;
			if (currBlinkTime < 0) {
				OpenEye();
			}
		}
		else {
			nextBlinkTime -= Time.deltaTime;
			if (nextBlinkTime < 0) {
				currBlinkTime = blinkTime;
				nextBlinkTime = UnityEngine.Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks);
				CloseEye();
			}
		}
	}
	
	private void AngryEye() {
		// normalEye is optional and null-checked, while closedEye and angryEye must be assigned.
		if (normalEye != null) {
			normalEye.SetActive(false);
		}
		closedEye.SetActive(false);
		angryEye.SetActive(true);
	}
	
	private void CloseEye() {
		if (normalEye != null) {
			normalEye.SetActive(false);
		}
		closedEye.SetActive(true);
		angryEye.SetActive(false);
	}
	
	private void OpenEye() {
		if (normalEye != null) {
			normalEye.SetActive(true);
		}
		closedEye.SetActive(false);
		angryEye.SetActive(false);
	}
}
