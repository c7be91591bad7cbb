/*
 * Adds a stop-time entry named "GamePause" while enabled and removes it on disable, so the pause
 * follows this object's active state.
 */
using ElvaRen.Framework;
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    void OnEnable()
    {
        Pause();
    }

    void OnDisable()
    {
        UnPause();
    }

    void Pause()
    {
        TimeUtils.AddStopTime("GamePause");
    }

    void UnPause()
    {
        TimeUtils.RemoveStopTime("GamePause");
    }
}
