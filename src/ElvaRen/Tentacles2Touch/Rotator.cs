/*
 * Spins a transform about one axis, one full turn per period, advanced by RotatorBatcher rather
 * than its own Update. Start records the starting local rotation, and Restart then picks the
 * direction and start time. Each BatchUpdate turns elapsed time into an absolute angle.
 * SetRotation applies only the difference from the last angle it set.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class Rotator : BatchedBehavior<RotatorBatcher, Rotator>
	{
		public enum RotationDir
		{
			Clockwise = 0,
			CounterClockwise = 1,
		}
		
		public bool DoRotation = true;
	    public Axis rotationAxis = Axis.Z;
	    public Space axisSpace = Space.Self;
	    public float period = 5.0f;
	    public bool loop = true;
	    public RotationDir rotationDir = RotationDir.Clockwise;
	    public bool randomDirection = false;
	    public bool randomizeStart = false;
	    public float startRotationFraction = 0f;
    	
	    private float time;
	    private float rotationDegrees;
		private Quaternion startRotation;
		
	    public bool useRealDeltaTime = false;
		
		// Cache the transform
		new private Transform transform;
		
		protected override void OnEnable()
		{
			base.OnEnable();
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public Vector3 axisVector {
	      get {
	        switch(rotationAxis){
	        case Axis.X:
	          return Vector3.right;
	        case Axis.Y:
	          return Vector3.up;
	        case Axis.Z:
	          return Vector3.forward;
	        default:
	          return Vector3.zero;
	        }
	      }
	    }

		void Awake()
		{
			// Fills the cached field that hides Component.transform; Start and SetRotation rely on
			// it being set first.
			transform = base.transform;
		}
		
	    void Start() 
	    {
			startRotation = transform.localRotation;
	      	Restart();
	    }
    
	    public void Restart() 
		{
	      	if (randomDirection == true) 
	        	rotationDir = (Random.Range(0, 2) == 0) ? RotationDir.Clockwise : RotationDir.CounterClockwise;
	      	// rotationDegrees is reset along with the pose, so SetRotation's next delta starts from
	      	// the start pose.
	      	transform.localRotation = startRotation;
	      	rotationDegrees = 0f;
	      	if (randomizeStart == true) 
	        	time = Random.Range(0f, period);
	      	else 
				time = startRotationFraction * period;;
	    }


		public void BatchUpdate(float deltaTime)
		{			
			// Unity's overloaded equality makes this true for a destroyed component still in the
			// list.
			if(this == null) return;
			
		    time += deltaTime; // Seconds

		    // Looping wraps time into [0, period); otherwise it stops at period and holds a full
		    // turn. E.g. period 5 and time 6.5 loop to 1.5, giving 108 degrees.
		    if (loop)
		      	time %= period;
		    else
		      	time = Mathf.Clamp(time, 0, period);

		    if(rotationDir == RotationDir.Clockwise)
		      	SetRotation(360 * (time/period));
		    else
		      	SetRotation(-360 * (time/period));
		}
	
		public void SetRotation(float degrees) {
			// Rotate takes a relative angle, so subtracting the previous angle turns the target
			// into a step; going from 350 to 10 degrees steps -340, which ends at the same pose as
			// +20.
			transform.Rotate(axisVector, degrees - rotationDegrees, axisSpace);
			rotationDegrees = degrees;
		}
	}
}
