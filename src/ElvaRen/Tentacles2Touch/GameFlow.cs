/*
 * Holds run state as static fields shared across the game: the pitstop exit count and the current
 * sprint, which EndlessFlow resets, increments and replaces.
 */
using UnityEngine;

using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.DebugMessages;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;

namespace ElvaRen.Tentacles2Touch
{
public class GameFlow : MonoBehaviour
{   
    public static int PitstopExitCounter = 0;
    public static SprintData currentSprint = null;
}
}
