/*
 * Moves a bridge between its placed local position and an offset hidden position when the action
 * activates, either showing it (hidden to placed) or hiding it (placed to hidden). Init runs at
 * Start and on every reset; it snaps the bridge to its start pose and clears the run flags.
 * DoOnActivate only raises the flags, and UpdateAction advances a 0 to 1 curve parameter each
 * frame while they are set. A scale mode also exists, and an error is logged whenever it is
 * enabled.
 */
using UnityEngine;

public class BridgeShowAndHide : BaseAction {

    public enum ShowOrHide
    {
        ShowBridge,
        HideBridge
    };
    public ShowOrHide action;

    public bool usePosition;
    public float positionChangeTime = 1f;
    public Vector3 relativeHiddenPositionXYZ;
    public AnimationCurve positionCurve;
    private Vector3 startPos;
    private Vector3 goalPos;
    private Vector3 placedPos;

    public bool useScale;
    public Vector3 scaleChangeTimeXYZ = Vector3.one;
    private Vector3 maxScale = Vector3.one;
    private Vector3 minScale = new Vector3(0.001f, 0.001f, 0.001f);
    public AnimationCurve scaleCurve;

    private bool runPosition = false;
    private bool runScale = false;
    private float lerpTime = 0f;
    private float xScaleTime = 0f;
    private float yScaleTime = 0f;
    private float zScaleTime = 0f;

    protected override void Start()
    {
        // Captured once, before Init moves the transform, so later resets still measure offsets
        // from the scene placement rather than from the hidden pose.
        placedPos = transform.localPosition;
        base.Start();
        Init();
    }

    private void Init()
    {
        runPosition = false;
        runScale = false;
        lerpTime = 0f;

        if (useScale)
            Debug.LogError(name + "   This bridge relies on scaling, which is illegal. TALK TO ALEX OR SAM", this);
        if (action == ShowOrHide.ShowBridge)
        {
            if (useScale)
                transform.localScale = minScale;
            if (usePosition)
            {
                goalPos = placedPos;
                // Example: placed at (0,0,0) with offset (0,-5,0), showing runs from (0,-5,0) up
                // to (0,0,0); hiding runs the opposite way.
                startPos = placedPos + relativeHiddenPositionXYZ;
            }
        }
        else
        {
            if (useScale)
            {
                // On hide, the per-axis times are negated so the scale parameters, seeded from
                // localScale below, decrease each frame instead of growing.
                scaleChangeTimeXYZ *= -1;
                transform.localScale = maxScale;
            }
            if (usePosition)
            {
                goalPos = placedPos + relativeHiddenPositionXYZ;
                startPos = placedPos;
            }
        }
        if (useScale)
        {
            xScaleTime = transform.localScale.x;
            yScaleTime = transform.localScale.y;
            zScaleTime = transform.localScale.z;
        }

        if (usePosition)
            transform.localPosition = startPos;
    }

    protected override void DoOnActivate()
    {
        base.DoOnActivate();
        if (usePosition)
            runPosition = true;
        if (useScale)
            runScale = true;
    }

    protected override void DoOnReset()
    {
        base.DoOnReset();
        Init();
    }

    protected override void UpdateAction(float deltaTime)
    {        
        if (runPosition)
        {
            // Once the clamp has held lerpTime at 1, this frame still writes the end pose and the
            // movement then stops.
            if (lerpTime == 1)
            {
                runPosition = false;
            }
            if (positionChangeTime <=0)
            {
                transform.localPosition = goalPos;
                runPosition = false;
            }
            // Example: positionChangeTime 2 at 60 fps adds about 0.0083 per frame and reaches 1
            // after about 120 frames; the clamp keeps the curve input within 0 to 1.
            lerpTime += Time.deltaTime / (positionChangeTime);
            lerpTime = Mathf.Clamp(lerpTime, 0f, 1f);

            Vector3 offset = startPos + (goalPos - startPos)*positionCurve.Evaluate(lerpTime);
            transform.localPosition = offset;
        }
        if (runScale)
        {
            if (scaleChangeTimeXYZ.sqrMagnitude <= 0)
            {
                if (action == ShowOrHide.ShowBridge)
                    transform.localScale = maxScale;
                else
                    transform.localScale = minScale;
            }
            // Scaling stops once the three parameters together reach the length of (1,1,1), that
            // is, a sqrMagnitude of 3.
            if (new Vector3(xScaleTime, yScaleTime, zScaleTime).sqrMagnitude >= Vector3.one.sqrMagnitude)
                runScale = false;

            xScaleTime += Time.deltaTime / scaleChangeTimeXYZ.x;
            yScaleTime += Time.deltaTime / scaleChangeTimeXYZ.y;
            zScaleTime += Time.deltaTime / scaleChangeTimeXYZ.z;
            Vector3 goalScale = new Vector3(scaleCurve.Evaluate(xScaleTime),scaleCurve.Evaluate(yScaleTime),scaleCurve.Evaluate(zScaleTime));
            transform.localScale = goalScale;
        }
    }
}
