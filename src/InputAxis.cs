using System;
using UnityEngine;

/// <summary>
/// Helper class for handling and storing user input
/// </summary>
public class InputAxis {

	/// <summary>
	/// Name of an Input Manager axis, read raw so Unity's own smoothing does not apply.
	/// </summary>
	private string key;
	public AnimationCurve inputCurve;
	public float deadZone;
	private float rawAxis;
	private float _axisValue; // curve input
	public float axisValue {
		get {
			return _axisValue;
		}
		private set {
			_axisValue = value;
		}
	}
	
	/// <summary>
	/// Create a new input axis mapping. 
	/// Current deadzone = 0.0f
	/// Current inputCurve = linear.
	/// </summary>
	/// <param name="key"> the unity axis name. </param>
	public InputAxis(String key) {
		this.key = key;
		this.inputCurve = AnimationCurve.Linear(0,0,1,1);
	}
	public InputAxis(String key, AnimationCurve inputCurve) {
		this.key = key;
		this.inputCurve = inputCurve;
	}
	
	/// <summary>
	/// Updates the available input state. The update is needed due to the
	/// way unity polls for input state.
	/// </summary>
	public void Update() {
		rawAxis = Input.GetAxisRaw(key);
		
		float sign = Mathf.Sign(rawAxis);
		float axisValueU = Mathf.Abs(rawAxis); 
		// Values at or below the dead zone read as exactly zero.
		if (axisValueU <= deadZone) { 
			axisValue = 0.0f;
			return; 
		}
		// Rescales the range above the dead zone back to 0..1 before the curve, e.g. dead zone 0.2
		// and raw 0.6 give 0.5.
		float rescaledValueU = (axisValueU - deadZone) / (1 - deadZone);
		this.axisValue = inputCurve.Evaluate(rescaledValueU) * sign;
	}
}
