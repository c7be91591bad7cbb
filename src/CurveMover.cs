/*
 * Moves a target along a CurveNode path, advanced by a batcher that calls BatchUpdate with the
 * frame delta. Initialize builds a traverser for the node's path and Restart sets the starting
 * position. BatchUpdate then advances by speed, by a looping or clamped period, or through an
 * animation curve. Every position change goes through UpdatePathPosition, which posts the path
 * fraction to audio and sets the target's pose.
 */
using UnityEngine;
using ElvaRen.Framework;

public class CurveMover : BatchedBehavior<CurveMoverBatcher, CurveMover> {

	public CurveNode nodeOnPath;
	
	private CurveNodePathTraverser traverser;

	// controls
	public float speed;
	public bool controlRotation = true;
	public bool loop = true;
	
	// period and animationcurve
	public float period;
	public AnimationCurve normalizedPathPositionOverTime;
	public FabricAudioEventTrigger CurvePositionAudioRTP;

	// speed
	public float startPosition;
	
	// period and animationcurve
	public float startPeriodFraction;
	public bool delayFirstPeriod;
	public float delayStart;
	public float time;
	
	public Transform target;
	public Vector3 offset;
	
	public enum MoverMode {
		speed,
		period,
		animationCurve,
	};
	
	public MoverMode moveMode;
	
	public  bool DoMove = true;

	protected override void OnEnable() {
		base.OnEnable();
	}
	
	protected override void OnDisable() {
		base.OnDisable();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
	}
	
	void Start () {
		Initialize();
	}
	
	public void Initialize() {
		// Without a node the traverser stays null, so Restart and BatchUpdate then do nothing.
		if(nodeOnPath == null) {
			Debug.LogWarning("CurveMover "+name+" is missing a CurveNode");
			return;
		}
		if(target == null) {
			target = transform;
		}
		traverser = new CurveNodePathTraverser(nodeOnPath.path);
		
		Restart();
	}
	
	public void Restart() {
		if(traverser == null) return;
		
		time = 0f;
		time -= delayStart;
		
		// Example: delayStart 1, period 4, startPeriodFraction 0.25 gives time 0; with
		// delayFirstPeriod time becomes -4 and the position clamps to 0.
		if(moveMode == MoverMode.period || moveMode == MoverMode.animationCurve) {
			time += startPeriodFraction * period;

			if(delayFirstPeriod) {
				time -= period;
				UpdatePathPosition(Mathf.Clamp(traverser.pathLength * (startPeriodFraction-1f), 0f, traverser.pathLength));
			} else {
				UpdatePathPosition(Mathf.Clamp(traverser.pathLength * startPeriodFraction, 0f, traverser.pathLength));
			}
		}
		
		if(moveMode == MoverMode.speed) {
			UpdatePathPosition(startPosition);
		}
	}
	
	public void BatchUpdate(float deltaTime) {
		// this == null uses Unity's overloaded check, which is true for a destroyed component
		// still held in the batch list.
		if(!DoMove || traverser == null || this == null) return;
		
		if(moveMode == MoverMode.speed) {
			float pathPositionNoLoop = traverser.pathPosition + deltaTime * speed;
			if(loop) {
				// Example: length 10, position 9, speed 2, deltaTime 1 gives 11, which wraps to 1.
				pathPositionNoLoop = pathPositionNoLoop % traverser.pathLength;
			} else {
				pathPositionNoLoop = Mathf.Clamp(pathPositionNoLoop, 0f, traverser.pathLength);
			}
			UpdatePathPosition(pathPositionNoLoop);
		} else if (moveMode == MoverMode.period) {
			time += deltaTime;
			if(loop) {
				// Negative time left by the start delay is neither wrapped nor clamped.
				if(time >= 0) time = MathUtils.PositiveModulo(time, period);
			} else {
				if(time >= 0) time = Mathf.Min(time, period);
			}
			UpdatePathPosition(traverser.pathLength * (time / period));
		} else if (moveMode == MoverMode.animationCurve) {
			time += deltaTime;
			UpdatePathPosition(traverser.pathLength * normalizedPathPositionOverTime.Evaluate(time / period));
		}
	}
	
	public void UpdatePathPositionFraction(float pathPositionFraction) {
		UpdatePathPosition(pathPositionFraction * traverser.pathLength);
	}
	
	public void UpdatePathPosition(float pathPosition) {
		traverser.pathPosition = pathPosition;
		
		// A zero-length path posts 0 rather than dividing by zero.
		if( traverser.pathLength != 0 )
			CurvePositionAudioRTP.PostRTP( pathPosition / traverser.pathLength, gameObject );
		else
			CurvePositionAudioRTP.PostRTP( 0, gameObject );
		
		if(controlRotation) {
			target.rotation = traverser.CurrentWorldRotation();
			target.position = traverser.CurrentWorldPosition() + target.rotation * offset;	
		} else {
			target.position = traverser.CurrentWorldPosition() + traverser.CurrentWorldRotation() * offset;
		}
	}

	void OnDrawGizmos() {
		if(nodeOnPath != null) {
			Gizmos.color = Color.gray;
			Gizmos.DrawLine(transform.position, nodeOnPath.transform.position);
		}
	}
	
	void OnSectionReset() {
		Restart();
	}
}
