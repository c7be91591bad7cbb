using UnityEngine;

/// <summary>
/// Helper class for handling and storing user input
/// </summary>
public class Joypad {
  
	/// <summary>
	/// Button keys that work on Unity editor (please also add to unity asset)
	/// </summary>
	private static string[] A_ButtonKey = {
		"joystick button 1",
		"joystick 1 button 1",
		"joystick 2 button 1",
		"joystick 3 button 1",
		"joystick 4 button 1"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] B_ButtonKey = {
		"joystick button 2",
		"joystick 1 button 2",
		"joystick 2 button 2",
		"joystick 3 button 2",
		"joystick 4 button 2"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] X_ButtonKey = {
		"joystick button 3",
		"joystick 1 button 3",
		"joystick 2 button 3",
		"joystick 3 button 3",
		"joystick 4 button 3"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] Y_ButtonKey = {
		"joystick button 4",
		"joystick 1 button 4",
		"joystick 2 button 4",
		"joystick 3 button 4",
		"joystick 4 button 4"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] LeftStick_ButtonKey = {
		"joystick button 5",
		"joystick 1 button 5",
		"joystick 2 button 5",
		"joystick 3 button 5",
		"joystick 4 button 5"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] RightStick_ButtonKey = {
		"joystick button 6",
		"joystick 1 button 6",
		"joystick 2 button 6",
		"joystick 3 button 6",
		"joystick 4 button 6"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] Back_ButtonKey = {
		"joystick button 7",
		"joystick 1 button 7",
		"joystick 2 button 7",
		"joystick 3 button 7",
		"joystick 4 button 7"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] Start_ButtonKey = {
		"joystick button 8",
		"joystick 1 button 8",
		"joystick 2 button 8",
		"joystick 3 button 8",
		"joystick 4 button 8"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] LeftBumper_ButtonKey = {
		"joystick button 12",
		"joystick 1 button 12",
		"joystick 2 button 12",
		"joystick 3 button 12",
		"joystick 4 button 12"
	};

	/// <summary>
    /// Button keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] RightBumper_ButtonKey = {
		"joystick button 13",
		"joystick 1 button 13",
		"joystick 2 button 13",
		"joystick 3 button 13",
		"joystick 4 button 13"
	};

	/// <summary>
    /// Axis keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] HorizontalLeft_AxisKey = {
		"joystick 0 horizontal left",
		"joystick 1 horizontal left",
		"joystick 2 horizontal left",
		"joystick 3 horizontal left",
		"joystick 4 horizontal left"
	};

	/// <summary>
    /// Axis keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] VerticalLeft_AxisKey = {
		"joystick 0 vertical left",
		"joystick 1 vertical left",
		"joystick 2 vertical left",
		"joystick 3 vertical left",
		"joystick 4 vertical left"
	};

	/// <summary>
    /// Axis keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] HorizontalRight_AxisKey = {
		"joystick 0 horizontal right",
		"joystick 1 horizontal right",
		"joystick 2 horizontal right",
		"joystick 3 horizontal right",
		"joystick 4 horizontal right"
	};

	/// <summary>
    /// Axis keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] VerticalRight_AxisKey = {
		"joystick 0 vertical right",
		"joystick 1 vertical right",
		"joystick 2 vertical right",
		"joystick 3 vertical right",
		"joystick 4 vertical right"
	};

	/// <summary>
    /// Axis keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] LeftTrigger_AxisKey = {
		"joystick 0 left trigger",
		"joystick 1 left trigger",
		"joystick 2 left trigger",
		"joystick 3 left trigger",
		"joystick 4 left trigger"
	};

	/// <summary>
    /// Axis keys that work on Unity editor (please also add to unity asset)
    /// </summary>
	private static string[] RightTrigger_AxisKey = {
		"joystick 0 right trigger",
		"joystick 1 right trigger",
		"joystick 2 right trigger",
		"joystick 3 right trigger",
		"joystick 4 right trigger"
	};

	
	public InputAxis LeftTrigger;
	public InputAxis RightTrigger;
	public InputStick LeftStick;
	public InputStick RightStick;
	
	public InputButton AButton;
	public InputButton BButton;
	public InputButton XButton;
	public InputButton YButton;
	public InputButton LeftStickButton;
	public InputButton RightStickButton;
	public InputButton BackButton;
	public InputButton StartButton;
	public InputButton LeftBumperButton;
	public InputButton RightBumperButton;
  
	/// <summary>
	/// Create a Joypad with the specified index. 
	///  - index 0 if for all controllers
	///  - index 1, 2, 3, 4 for each controller
	/// </summary>
	/// <param name="index"></param>
	public Joypad(int index) {
	  // == Ouput/Reaction ==
	  // Register the Input
	  AButton = new InputButton(A_ButtonKey[index]);
	  BButton = new InputButton(B_ButtonKey[index]);
	  XButton = new InputButton(X_ButtonKey[index]);
	  YButton = new InputButton(Y_ButtonKey[index]);
	  LeftStickButton = new InputButton(LeftStick_ButtonKey[index]);
	  RightStickButton = new InputButton(RightStick_ButtonKey[index]);
	  BackButton = new InputButton(Back_ButtonKey[index]);
	  StartButton = new InputButton(Start_ButtonKey[index]);
	  LeftBumperButton = new InputButton(LeftBumper_ButtonKey[index]);
	  RightBumperButton = new InputButton(RightBumper_ButtonKey[index]);
	  // Each axis name must exist in the Input Manager, or the first Update will throw.
	  LeftStick = new InputStick(HorizontalLeft_AxisKey[index], VerticalLeft_AxisKey[index]);
	  RightStick = new InputStick(HorizontalRight_AxisKey[index], VerticalRight_AxisKey[index]);
	  // Triggers use the default linear curve with no dead zone until these fields are changed.
	  LeftTrigger = new InputAxis(LeftTrigger_AxisKey[index]);
	  RightTrigger = new InputAxis(RightTrigger_AxisKey[index]);
	}

	/// <summary>
	/// Updates the available input state. The update is needed due to the
	/// way unity polls for input state.
	/// </summary>
	public void Update() {
	 // == Output/Reaction ==
	 // Reset states
	 AButton.Update();
	 // Must be called once per frame before reading any state, or callbacks and flags lag a frame.
	 BButton.Update();
	 XButton.Update();
	 YButton.Update();
	 LeftStickButton.Update();
	 RightStickButton.Update();
	 BackButton.Update();
	 StartButton.Update();
	 LeftBumperButton.Update();
	 RightBumperButton.Update();
	 LeftStick.Update();
	 RightStick.Update();
	 LeftTrigger.Update();
	 RightTrigger.Update();
	}
}
