/*
 * Moves objectToMove back and forth between startPosition and endPosition in local space, each leg
 * lasting timeToMove. Activation restarts the outward leg. UpdateAction runs the return leg
 * whenever move is false, and each finished leg resets startTime and flips the direction.
 */
using UnityEngine;

public class MoveToPositionAndReturn : BaseAction
{
    public float timeToMove = 1f;
    public Transform objectToMove;

    public Vector3 startPosition;
    public Vector3 endPosition;

    private Vector3 startPOS;
    private Vector3 endPOS;
    private bool move = false;

    private float moveTime;
    private float startTime;

    protected override void Start()
    {
        base.Start();
        startPOS = startPosition;
        endPOS = endPosition;
    }

    protected override void DoOnActivate()
    {
        base.DoOnActivate();
        startTime = Time.time;
        move = true;
    }

    protected override void UpdateAction(float deltaTime)
    {

        if (move == true)
        {
            moveTime = ((Time.time - startTime) / timeToMove);

            objectToMove.localPosition = Vector3.Lerp(startPOS, endPOS, moveTime);

            if (moveTime >= 1)
            {
                // Restarting the clock when a leg ends makes the next leg begin at fraction 0
                // instead of already being past 1.
                startTime = Time.time;
                move = false;
            }
        }
        else {
            // Same fraction as the outward leg; the Lerp arguments are swapped so that 0 is the
            // end position and 1 is the start.
            moveTime = ((Time.time - startTime) / timeToMove);

            objectToMove.localPosition = Vector3.Lerp(endPOS,startPOS, moveTime);

            if (moveTime >= 1)
            {
                startTime = Time.time;
                move = true;
            }
        }
    }
}
