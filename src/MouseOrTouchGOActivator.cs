/*
 * Shows one set of GameObjects while mouse and keyboard input is active and another while touch is
 * active. Start subscribes to the two scheme-switch messages and then applies the scheme
 * TouchVSMouseHandler already holds, because those messages are sent only on a change. Each switch
 * turns one array on and the other off, skipping null entries.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.MouseKeyboardMessages;


public class MouseOrTouchGOActivator : MonoBehaviour
{

	public GameObject[] MouseAndKeyboardObjects;
	public GameObject[] TouchObjects;

	void Start()
	{
		MessageSystem.Register<SwitchedToTouchInput>(SwitchToTouch, this);
		MessageSystem.Register<SwitchedToMouseAndKeyboardInput>(SwitchToMouseAndKeyboard, this);

		// Without this initial call, both arrays would keep their scene state until the first
		// switch.
		if (TouchVSMouseHandler.Instance.ActivInputScheme == TouchVSMouseHandler.InputScheme.MouseAndKeyboard) {
			SwitchToMouseAndKeyboard(new SwitchedToMouseAndKeyboardInput());
		} else if (TouchVSMouseHandler.Instance.ActivInputScheme == TouchVSMouseHandler.InputScheme.Touch) {
			SwitchToTouch(new SwitchedToTouchInput());
		}
	}

	void SwitchToMouseAndKeyboard (SwitchedToMouseAndKeyboardInput message)
	{
		for (int i = 0; i < MouseAndKeyboardObjects.Length; i++) {
			// Empty slots in the inspector array are tolerated.
			if (MouseAndKeyboardObjects[i] != null) {
				MouseAndKeyboardObjects[i].SetActive(true);
			}
		}
		for (int i = 0; i < TouchObjects.Length; i++)
		{
			if (TouchObjects[i] != null)
			{
				TouchObjects[i].SetActive(false);
			}
		}
    }

	void SwitchToTouch(SwitchedToTouchInput message)
	{
		for (int i = 0; i < MouseAndKeyboardObjects.Length; i++)
		{
			if (MouseAndKeyboardObjects[i] != null)
			{
				MouseAndKeyboardObjects[i].SetActive(false);
			}
		}
		for (int i = 0; i < TouchObjects.Length; i++)
		{
			if (TouchObjects[i] != null)
			{
				TouchObjects[i].SetActive(true);
			}
		}
    }
}
