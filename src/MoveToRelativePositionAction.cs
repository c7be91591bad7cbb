/*
 * Once activated, moves objectToMove in local space by relativeEndPosition over timeToMove, timed
 * by Time.time.
 */
using UnityEngine;

public class MoveToRelativePositionAction : BaseAction
{
	public float timeToMove = 1f;
	public Transform objectToMove;

	public Vector3 relativeEndPosition;

	private Vector3 startPOS;
	private Vector3 endPOS;
	private bool move = false;

	private float moveTime;
	private float startTime;

	protected override void Start() {
		base.Start ();
		// Both ends come from this component's own transform, not from objectToMove. For example,
		// at local (0,1,0) with offset (2,0,0) the object runs from (0,1,0) to (2,1,0).
		startPOS = transform.localPosition;
		endPOS = transform.localPosition + relativeEndPosition;
	}

	protected override void DoOnActivate(){
		base.DoOnActivate ();
		startTime = Time.time;
		move = true;
	}

	protected override void UpdateAction (float deltaTime)
	{
		if (move == true) {
			moveTime = ((Time.time - startTime)/timeToMove);

			objectToMove.localPosition = Vector3.Lerp (startPOS, endPOS, moveTime);

			if (moveTime >= 1) {
				
				move = false;
			}
		}
	}
}
