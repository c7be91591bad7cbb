/*
 * Wraps one finger's touch by its fingerId and looks it up afresh on each property read. Once the
 * finger can no longer be found, the last seen touch is kept, phase reports Ended and
 * ScreenPosition returns its last stored value.
 */
using UnityEngine;

public struct TouchWrapper : ITouchWrapper
{
    private Touch cachedTouch;
    private int fingerId;
    private bool touchExpired;

    private Vector2 lastPosition;

    private Touch touch
    {
        get
        {
            Touch found;
            if (!InputTools.GetTouchWithFingerID(fingerId, out found))
            {
                touchExpired = true;
            }
            else
            {
                cachedTouch = found;
            }

            return cachedTouch;
        }
    }

    public Vector2 deltaPosition
    {
        get { return touch.deltaPosition; }
    }

    public Vector2 ScreenPosition
    {
        get
        {
            // After expiry the stored position is returned without another lookup.
            if (touchExpired)
            {
                return lastPosition;
            }

            lastPosition = touch.position;
            return lastPosition;
        }
    }

    public TouchPhase phase
    {
        get
        {
            // Reads touch first so that a failed lookup sets touchExpired before it is checked.
            Touch current = touch;
            if (touchExpired)
            {
                return TouchPhase.Ended;
            }

            return current.phase;
        }
    }

    public TouchWrapper(Touch touch)
    {
        fingerId = touch.fingerId;
        lastPosition = touch.position;

        touchExpired = false;
        cachedTouch = touch;
    }
}
