using UnityEngine;

/// <summary>
/// Helper class for handling and storing user input
/// </summary>

public class InputButton {
	
	public delegate void InputButtonDelegate();
	public InputButtonDelegate onDown;
	public InputButtonDelegate whileDown;
	public InputButtonDelegate onRelease;
	
	private string key = "";
	/// <summary>
	/// Used only by UpdateBasedOnAxisValue; Update polls Unity and leaves it unchanged.
	/// </summary>
	public bool wasDownLastFrame = false;
	private bool _releasedThisFrame = false;
	private bool _downThisFrame = false;
	private bool _isDown = false;
  
	private float _lastOnDownTime = -1;
  
	public float lastOnDownTime {
		get {
			return _lastOnDownTime;
		}
	}
  
	public bool releasedThisFrame {
		get {
			return _releasedThisFrame;
		}
		private set {
			// The callback fires before the field is stored, so a handler reading
			// releasedThisFrame still sees the previous value.
			if (value == true && onRelease != null)
				onRelease();
			_releasedThisFrame = value;
		}
	}
  
	public bool downThisFrame {
		get {
			return _downThisFrame;
		}
		private set {
			_downThisFrame = value;

			// Here the field is set first, so onDown sees downThisFrame as true; lastOnDownTime
			// updates after the callback.
			if (value == true && onDown != null)
				onDown();
			if (_downThisFrame) {
				_lastOnDownTime = Time.realtimeSinceStartup;
			}
		}
	}

	public bool isDown {
		get {
			return _isDown;
		}
		private set {
			// whileDown fires on every update while held, not once.
			if (value == true && whileDown != null)
				whileDown();
			_isDown = value;
		}
	}

	public bool isActive {
		get { return releasedThisFrame || downThisFrame || isDown; }
	}

	/// <summary>
	/// Create a new input button mapping. 
	/// </summary>
	/// <param name="key"> the unity button name. </param>
	public InputButton(string key) {
	  this.key = key;
	}
  
	/// <summary>
	/// Updates the available input state. The update is needed due to the
	/// way unity polls for input state.
	/// </summary>
	public void Update() {
    // Order matters: whileDown fires before onDown, then onRelease.
    isDown = Input.GetKey(key);
    downThisFrame = Input.GetKeyDown(key);
    releasedThisFrame = Input.GetKeyUp(key);
	}
	
	/// <summary>
	/// Assigning false triggers no callbacks.
	/// </summary>
	public void Reset() {
		isDown = false;
		downThisFrame = false;
		releasedThisFrame = false;
	}
	
	public void UpdateBasedOnAxisValue(float v) {
		// Turns an analogue value such as a trigger into a button; above 0.5 counts as pressed.
		if (v > 0.5f) {
			this.isDown = true;
		} else {
			this.isDown = false;
		}
		if (this.isDown && !wasDownLastFrame) {
			this.downThisFrame = true;
		} else {
			this.downThisFrame = false;
		}
    
		if (wasDownLastFrame == true && isDown == false) {
			this.releasedThisFrame = true;
		} else {
			this.releasedThisFrame = false;
		}
    
		this.wasDownLastFrame = this.isDown;
	}

	public override string ToString()
	{
		return "isDown " + isDown + " downThisFrame " + downThisFrame + " releasedThisFrame " + releasedThisFrame;
	}
}
