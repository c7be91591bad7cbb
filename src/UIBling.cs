/*
 * Animates a pooled UI effect between two screen points as a chain of states. An optional delay
 * keeps the graphic hidden, a move follows two curves, an ending fires a callback, and a despawn
 * returns the object to the pool. CreateNewBling spawns the object and sets its endpoints and
 * durations before entering the first state. UIBlingData resolves the endpoints from registered
 * UIBlingPosition anchors. Positions are kept in screen space and converted to UI world space each
 * frame.
 */
using UnityEngine;

public class UIBling : FSMMonoBehaviour {
    
    public delegate void OnReachEnd();
    public OnReachEnd onReachEnd { get; set; }
    
    //State variables
    Vector3 screenStartPos;
    Vector3 screenEndPos;
    FSMState delay;
    FSMState moving;
    FSMState ending;
    FSMState despawned;
    public GameObject gfx;
    public AnimationCurve explodeCurve;
    public AnimationCurve toEndCurveCurve;
    public Vector3 explodeDir;
    public float explodeRadiusScreenWidth = 0.05f;

    void Awake()
    {
        // States chain delay, moving, ending, despawned. CreateNewBling always sets the moving
        // duration and sets the delay duration only when a delay is given. Ending keeps 0.
        delay= AddStateToList("delay", null, DelayEnter, DelayExit);
        moving = AddStateToList("moving", MovingUpdate, MovingEnter, MovingExit);
        ending = AddStateToList("ending", EndingUpdate, EndingEnter, EndingExit);
        despawned = AddStateToList("despawned", null, DespawnEnter);

        delay.nextState = moving;
        delay.stateDuration = 0f;
        moving.nextState = ending;
        moving.stateDuration = 0f;
        ending.nextState = despawned;
        ending.stateDuration = 0f;
    }

    /// <summary>
    /// Resolves both anchors to screen positions once, at spawn time, so later movement of an
    /// anchor does not redirect the bling.
    /// </summary>
    public static UIBling CreateNewBling(UIBling blingPrefab, 
        UIBlingPosition startPos, UIBlingPosition endPos, 
        float moveDuration, 
        float delay = 0, OnReachEnd onReachEnd = null, float zDepth = 0f)
    {
        UIBling bling = CreateNewBling(blingPrefab, startPos.GetScreenPosition(), endPos.GetScreenPosition(), moveDuration, delay, onReachEnd, zDepth);
        return bling;
    }

    public static UIBling CreateNewBling(UIBling blingPrefab, 
        Vector3 screenStartPos, Vector3 screenEndPos, 
        float moveDuration, 
        float delay = 0, OnReachEnd onReachEnd = null, float zDepth = 0f)
    {
        UIBling bling = PoolManager.generalPool.Spawn(blingPrefab.transform).GetComponent<UIBling>();
        bling.screenStartPos = screenStartPos.ThrowAwayZ() + Vector3.forward * zDepth;
        bling.screenEndPos = screenEndPos.ThrowAwayZ() + Vector3.forward * zDepth;
        bling.onReachEnd = onReachEnd;
        bling.moving.stateDuration = moveDuration;

        // A delay of 0 or less skips the delay state, and the move starts straight away.
        if (delay > 0)
        {
            bling.delay.stateDuration = delay;
            bling.ChangeState(bling.delay);
        }
        else
        {
            bling.ChangeState(bling.moving);
        }

        // A unit-length random direction plus a random point inside the unit sphere, scaled by a
        // fraction of the screen width. For example, at 0.05 on a 1000-pixel-wide screen the
        // length is at most 2 × 0.05 × 1000 = 100 pixels, before MultiplyZAxis(0).
        bling.explodeDir = (Random.onUnitSphere + Random.insideUnitSphere) * bling.explodeRadiusScreenWidth * Screen.width;
        bling.explodeDir = bling.explodeDir.MultiplyZAxis(0);
        
        return bling;
    }

    void DelayEnter()
    {
        //hide gfx
        gfx.SetActive(false);
    }

    void DelayExit()
    {
    }
    
    protected void MovingEnter()
    {
        gfx.SetActive(true);
        // Places the bling at the start point while keeping its current z.
        Vector3 pos = UIController.ScreenToUIWorld(screenStartPos);
        pos.Set(pos.x, pos.y, transform.position.z);
        transform.position = pos;
    }

    void MovingUpdate(float deltaTime)
    {
        // Both curves are evaluated at stateFraction. explodeCurve scales the random offset, and
        // toEndCurveCurve drives progress from start to end. A curve that rises and falls back to
        // zero therefore makes the bling burst outward and then home in on the end point.
        Vector3 dirVector = explodeDir * explodeCurve.Evaluate(stateFraction);
        Vector3 targetScreenPos = (Vector3.Lerp(screenStartPos, screenEndPos, toEndCurveCurve.Evaluate(stateFraction)) + dirVector);
        Vector3 targetPos = UIController.ScreenToUIWorld(targetScreenPos);
        targetPos.Set(targetPos.x, targetPos.y, targetPos.z);
        transform.position = targetPos;
    }

    protected void MovingExit()
    {

    }

    protected void EndingEnter()
    {
        // The callback is cleared after it runs, so it fires at most once per spawn.
        if (onReachEnd != null)
        {
            onReachEnd();
            onReachEnd = null;
        }
        gfx.SetActive(false);
    }

    protected void EndingUpdate(float deltaTime)
    {

    }

    protected void EndingExit()
    {

    }

    protected void DespawnEnter()
    {
        // Returns the object to the general pool it was spawned from.
        PoolManager.generalPool.Despawn(transform);
    }
}

/// <summary>
/// Serializable setup for firing a bling. The start comes from a direct reference or an ID, and the
/// end only from an ID.
/// </summary>
[System.Serializable]
public class UIBlingData
{
    public float duration = 0.5f;

    public UIBlingPosition startPositionReference;
    public UIBlingPosition.BlingPositionID startPositionID;   //some positions, like stats, aren't spawned until after the session ends, so we need to store the name of position, rather than a reference
    public UIBlingPosition.BlingPositionID endPositionID;
    public float effectLayerZDepth;
    public UIBling blingPrefab;
    
    public UIBling FireBling(UIBling.OnReachEnd onReachEnd, float delay = 0)
    {
        UIBlingPosition startPosition = startPositionReference;
        // A direct start reference takes precedence. Otherwise the start ID must be registered,
        // and the end ID must always be registered.
        if (startPosition != null || UIBlingPosition.blingPositions.TryGetValue(startPositionID, out startPosition))
        {
            UIBlingPosition endPosition;
            if (UIBlingPosition.blingPositions.TryGetValue(endPositionID, out endPosition))
            {
                return UIBling.CreateNewBling(blingPrefab, startPosition, endPosition, duration, delay, onReachEnd, effectLayerZDepth);
            }
        }
        // When a lookup fails, the error is logged and onReachEnd still runs, so whatever waits on
        // it continues. The caller gets null.
        Debug.LogError(string.Format("Trying to get blingPositionID {0} or {1}. The ID doesn't exist in the dictionary.", startPositionID, endPositionID));
        if (onReachEnd != null)
        {
            onReachEnd();
        }
        return null;
    }
}
