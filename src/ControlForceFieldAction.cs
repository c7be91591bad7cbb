/*
 * Turns the force on or off on each listed curve force field when activated, depending on
 * startOrStop. Null entries are logged as errors and skipped, so the rest are still switched.
 * Reset does nothing beyond the base reset.
 */
using UnityEngine;

public class ControlForceFieldAction : BaseAction
{
    public enum StartOrStop {
        Start,
        Stop
    }
    /// <summary>
    /// Defaults to Stop, so an action left unconfigured turns its fields off.
    /// </summary>
    public StartOrStop startOrStop = StartOrStop.Stop;
    public CurveForceField[] curveForceFields;


    protected override void DoOnActivate()
    {
        base.DoOnActivate();
        switch (startOrStop) { 
            case StartOrStop.Start:
                for (int i = 0; i < curveForceFields.Length; i++)
                {
                    // The error is logged once for each null slot, and the loop carries on with
                    // the next entry.
                    if (curveForceFields[i] == null)
                    {
                        Debug.LogError("ControlForceFieldAction " + name + " contains some null entries.");
                        continue;
                    }

                    curveForceFields[i].forceActive = true;
                }
                break;
            case StartOrStop.Stop:
                for (int i = 0; i < curveForceFields.Length; i++)
                {
                    if (curveForceFields[i] == null)
                    {
                        Debug.LogError("ControlForceFieldAction " + name + " contains some null entries.");
                        continue;
                    }

                    curveForceFields[i].forceActive = false;
                }
                break;
        }
    }

    protected override void DoOnReset()
    {
        base.DoOnReset();
        if (isActivated == false) { return; }

        
    }
}
