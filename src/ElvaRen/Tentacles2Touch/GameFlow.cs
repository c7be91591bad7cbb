using UnityEngine;

using ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Messages.Tentacles2Touch.DebugMessages;
using ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Messages.Tentacles2Touch.FreshRestart;
using ElvaRen.Messages.Tentacles2Touch.UIMessages;
using ElvaRen.Messages.Tentacles2Touch.SprintTierMessages;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using ElvaRen.Messages.Tentacles2Touch.CameraMessages;

namespace ElvaRen.Tentacles2Touch
{
/// <summary>
/// Holds the static state shared by game flows. The values last across instances until StartTheRun
/// resets them.
/// </summary>
public class GameFlow : MonoBehaviour
{   
    public static int PitstopExitCounter = 0;
    public static SprintData currentSprint = null;
}
}
