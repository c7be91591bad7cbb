/*
 * Works out whether the player is using touch or mouse and keyboard, and sets the pointer cursor
 * to match. Update watches touches and mouse movement each frame, changes the stored scheme and
 * broadcasts a switch message only when the scheme changes. While mouse and keyboard input is
 * active, it also checks whether the pointer is over an input target and broadcasts hover on or
 * off. Menu and hover state pick a cursor type, which is sent as a message and turned into a
 * cursor texture by SetCursor.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.MouseKeyboardMessages;

public class TouchVSMouseHandler : ElvaRen.Framework.MonoRSCSingleton
<
	TouchVSMouseHandler, 
	TouchVSMouseHandler.Creator
>
{
	public enum InputScheme
	{
		MouseAndKeyboard,
		Touch
	}


	#region singelton_stuff
	public struct Creator : SingletonCreator
	{
		public string ResourcePath
		{
			get
			{
				// The singleton base loads the prefab from this Resources path.
				return "Core/RSC_TouchVSMouseHandler";
			}
		}
	}
	#endregion

	/// <summary>
	/// Starts as Touch, so the first detected mouse movement triggers a switch to mouse and
	/// keyboard.
	/// </summary>
	private InputScheme _inputScheme = InputScheme.Touch;
	public InputScheme ActivInputScheme
	{
		get
		{
			return _inputScheme;
		}
	}

	private Vector3 _lastMousePosition;


	//---------------------
	// Cursors
	//---------------------
	public Texture2D DefaultCursor;

	public Vector2 DefaultCursorHotSpot;

	public Texture2D TentacleCursor;

	public Vector2 TentacleCursorHotSpot;

	public Texture2D ClawCursor;

	public Vector2 ClawCursorHotSpot;


	protected override void Awake()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
	}

	//---------------------
	// Unity Callbacks
	//---------------------
	void Start()
	{
		_lastMousePosition = Input.mousePosition;

		MessageSystem.Register<MenuCursorOn>(MenuCursorOn, this);
		MessageSystem.Register<MenuCursorOff>(MenuCursorOff, this);

		MessageSystem.Register<MouseOverCreatureOn>(MouseOverCreatureOn, this);
		MessageSystem.Register<MouseOverCreatureOff>(MouseOverCreatureOff, this);


		// SetCursor is subscribed only in the editor, so in builds the SetPointerCursor messages
		// sent here change no texture in this class.
		if (Application.isEditor)
		{
			MessageSystem.Register<SetPointerCursor>(SetCursor, this);
		}
		// Keeps touches from also arriving as mouse input, which would move the mouse position and
		// trigger a switch back to mouse.
		Input.simulateMouseWithTouches = false;

		UpdateCursor(); 
	}

	/// <summary>
	/// Starts true, so the first UpdateCursor picks the menu cursor.
	/// </summary>
	private bool UsingMenuCursor = true;
	private void MenuCursorOn(MenuCursorOn message)
	{
		UsingMenuCursor = true;
		UpdateCursor();
	}

	private void MenuCursorOff(MenuCursorOff message)
	{
		UsingMenuCursor = false;
		UpdateCursor();
	}

	private bool MouseOverCreature;
	private void MouseOverCreatureOn(MouseOverCreatureOn message)
	{
		MouseOverCreature = true;
		UpdateCursor();
	}

	private void MouseOverCreatureOff(MouseOverCreatureOff message)
	{
		MouseOverCreature = false;
		UpdateCursor();
	}

	void UpdateCursor()
    {
            // Menu state comes first, then hovering over a creature; all other cases get the
            // tentacle cursor.
            if (UsingMenuCursor)
            {
                MessageSystem.Send(new SetPointerCursor(SetPointerCursor.CursorType.Menu));
            }
            else if (MouseOverCreature)
            {
                MessageSystem.Send(new SetPointerCursor(SetPointerCursor.CursorType.ShootClaw));
            }
            else
            {
                MessageSystem.Send(new SetPointerCursor(SetPointerCursor.CursorType.ShootTentacle));
            }
    }

	void SetCursor(SetPointerCursor message)
	{
		switch (message.Cursor)
		{
			case SetPointerCursor.CursorType.Menu:
				Cursor.SetCursor(DefaultCursor, DefaultCursorHotSpot, CursorMode.Auto);
				break;

			case SetPointerCursor.CursorType.ShootTentacle:
				Cursor.SetCursor(TentacleCursor, TentacleCursorHotSpot, CursorMode.Auto);
				break;

			case SetPointerCursor.CursorType.ShootClaw:
				Cursor.SetCursor(ClawCursor, ClawCursorHotSpot, CursorMode.Auto);
				break;
		}
	}

	private bool lastFrameWasTouch;
	//---------------------
	// Update
	//---------------------
	void Update()
	{
		if (Input.touchCount == 0)
		{
			if (!lastFrameWasTouch)
			{
				// The mouse counts as moved only if it travelled more than the square root of 10,
				// about 3.16 pixels, since the last recorded position. This is skipped in the
				// frame after a touch frame, which keeps a lifted finger's leftover pointer
				// position from switching the scheme.
				if ((Input.mousePosition - _lastMousePosition).sqrMagnitude > 10)
				{
					if (ActivInputScheme != InputScheme.MouseAndKeyboard)
					{
						SwitchToMouseAndKeyboard();
					}
                }
			}


			// The position is recorded even when no switch happens, so later checks measure only
			// movement from one frame to the next.
			_lastMousePosition = Input.mousePosition;
			lastFrameWasTouch = false;
		}


		// In the editor, holding T acts like a touch so the touch layout can be tested without a
		// touch screen.
		if (Input.touchCount > 0 || (Application.isEditor && Input.GetKey(KeyCode.T)))
		{
			lastFrameWasTouch = true;
			if (ActivInputScheme != InputScheme.Touch)
			{
				SwitchToTouch();
			}
		}

		if (ActivInputScheme == InputScheme.MouseAndKeyboard)
		{
			CheckPointerOverCreature();
		}
	}

	/// <summary>
	/// Sends a message only when the hover state changes. The MouseOverCreature flag itself is
	/// updated when this object receives its own message.
	/// </summary>
	void CheckPointerOverCreature()
	{
		//if we are overing over a creature, tell everyone
		if (InputTarget.CheckAnyTargetInsideRadius(Input.mousePosition) )
		{
			if (!MouseOverCreature)
			{
				MessageSystem.Send(new MouseOverCreatureOn());
			}
		}
		else if (MouseOverCreature)
		{
			MessageSystem.Send(new MouseOverCreatureOff());
		}
	}

	void SwitchToMouseAndKeyboard()
	{
		// The guard keeps SwitchedToMouseAndKeyboardInput from being sent twice for the same
		// scheme.
		if (_inputScheme != InputScheme.MouseAndKeyboard)
		{
			_inputScheme = InputScheme.MouseAndKeyboard;
			MessageSystem.Send(new SwitchedToMouseAndKeyboardInput());
		}
    }

	void SwitchToTouch()
	{
		if (_inputScheme != InputScheme.Touch)
		{
			_inputScheme = InputScheme.Touch;
			MessageSystem.Send(new SwitchedToTouchInput());
		}
    }
}
