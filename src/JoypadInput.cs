/*
 * Reads gamepad input without telling controllers apart. Each On…DownAll property passes a fixed
 * index to OnButtonDownAll. That method maps indices 0 to 19 onto KeyCode.JoystickButton0 to 19,
 * codes that respond to that button on any connected joystick. LeftStickAll and RightStickAll read
 * combined axes by name.
 */
using UnityEngine;

public class JoypadInput : MonoBehaviour
{
    /// <summary>
    /// Each property is true only in the frame the button goes down; OnBDownAll, for example,
    /// passes 1, which reads JoystickButton1.
    /// </summary>
    public static bool OnBackDownAll { get { return OnButtonDownAll(6); } }
    public static bool OnStartDownAll { get { return OnButtonDownAll(7); } }
    public static bool OnADownAll { get { return OnButtonDownAll(0); } }
    public static bool OnBDownAll { get { return OnButtonDownAll(1); } }
    public static bool OnXDownAll { get { return OnButtonDownAll(2); } }
    public static bool OnYDownAll { get { return OnButtonDownAll(3); } }
    public static bool OnLeftBumperDownAll { get { return OnButtonDownAll(4); } }
    public static bool OnRightBumperDownAll { get { return OnButtonDownAll(5); } }
    public static bool OnLeftStickDownAll { get { return OnButtonDownAll(8); } }
    public static bool OnRightStickDownAll { get { return OnButtonDownAll(9); } }

    public Joypad joypad1;
    public Joypad joypad2;
    public Joypad joypad3;
    public Joypad joypad4;

    /// <summary>
    /// These axis names must be defined in the project's Input Manager, or Input.GetAxis throws an
    /// ArgumentException. GetAxis returns the smoothed value, unlike the GetAxisRaw read in
    /// InputAxis.
    /// </summary>
    public static Vector2 LeftStickAll()
    {
        // The two axes are read separately and returned without rescaling, so a diagonal can have
        // a length above 1 when both axes read near full.
        float x = Input.GetAxis("allJoypads_horizontal_left");
        float y = Input.GetAxis("allJoypads_vertical_left");
        return new Vector2(x, y);
    }

    public static Vector2 RightStickAll()
    {
        float x = Input.GetAxis("allJoypads_horizontal_right");
        float y = Input.GetAxis("allJoypads_vertical_right");
        return new Vector2(x, y);
    }


    public static bool OnButtonDownAll(int buttonIndex)
    {
        switch (buttonIndex)
        {
            case 0:
                return Input.GetKeyDown(KeyCode.JoystickButton0);
            case 1:
                return Input.GetKeyDown(KeyCode.JoystickButton1);
            case 2:
                return Input.GetKeyDown(KeyCode.JoystickButton2);
            case 3:
                return Input.GetKeyDown(KeyCode.JoystickButton3);
            case 4:
                return Input.GetKeyDown(KeyCode.JoystickButton4);
            case 5:
                return Input.GetKeyDown(KeyCode.JoystickButton5);
            case 6:
                return Input.GetKeyDown(KeyCode.JoystickButton6);
            case 7:
                return Input.GetKeyDown(KeyCode.JoystickButton7);
            case 8:
                return Input.GetKeyDown(KeyCode.JoystickButton8);
            case 9:
                return Input.GetKeyDown(KeyCode.JoystickButton9);
            case 10:
                return Input.GetKeyDown(KeyCode.JoystickButton10);
            case 11:
                return Input.GetKeyDown(KeyCode.JoystickButton11);
            case 12:
                return Input.GetKeyDown(KeyCode.JoystickButton12);
            case 13:
                return Input.GetKeyDown(KeyCode.JoystickButton13);
            case 14:
                return Input.GetKeyDown(KeyCode.JoystickButton14);
            case 15:
                return Input.GetKeyDown(KeyCode.JoystickButton15);
            case 16:
                return Input.GetKeyDown(KeyCode.JoystickButton16);
            case 17:
                return Input.GetKeyDown(KeyCode.JoystickButton17);
            case 18:
                return Input.GetKeyDown(KeyCode.JoystickButton18);
            case 19:
                return Input.GetKeyDown(KeyCode.JoystickButton19);
            // An index outside 0 to 19 reports false instead of throwing.
            default:
                return false;
        }

    }
}
