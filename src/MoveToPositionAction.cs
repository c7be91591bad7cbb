/*
 * Once activated, moves objectToMove in local space from startPosition to endPosition over
 * timeToMove. The progress comes from elapsed Time.time in UpdateAction, not from the deltaTime it
 * is passed.
 */
using UnityEngine;

public class MoveToPositionAction : BaseAction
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
            // Fraction of the move done: with timeToMove 2, one second in gives 0.5. Vector3.Lerp
            // clamps values above 1, so the final frame lands exactly on the end position.
            moveTime = ((Time.time - startTime) / timeToMove);

            objectToMove.localPosition = Vector3.Lerp(startPOS, endPOS, moveTime);

            if (moveTime >= 1)
            {
                
                move = false;
            }
        }
    }
}
