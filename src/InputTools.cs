/*
 * Scans this frame's touches for the given finger id; on no match it returns false with a default
 * Touch.
 */
using UnityEngine;

public class InputTools
{
    public static bool GetTouchWithFingerID(int fingerID, out Touch touch)
    {
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].fingerId == fingerID)
            {
                touch = Input.touches[i];
                return true;
            }
        }
        touch = new Touch();
        return false;
    }
}
