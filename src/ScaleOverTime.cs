/*
 * Animates local scale by a curve relative to the scale at Awake, and sends the object back to the
 * general pool after twice the duration; OnSpawned restarts it for reuse.
 */
using UnityEngine;

public class ScaleOverTime : MonoBehaviour
{
	public AnimationCurve scaleOverTime;
	
	public float duration = 1;
	private float time = 0;
	
	public float scale = 1;
	
	public bool despawnAtEnd = true;
	public bool UseRealTime = false;

	private Vector3 startScale;
	private bool wasDespawned = false;
	
	// Use this for initialization
	void Awake()
	{
		startScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(UseRealTime)
			time += TimeUtils.deltaTimeIgnoreTimescale;
		else
			time += Time.deltaTime;
		
		UpdateScale();
		
		// wasDespawned stops Despawn being called again on later frames until OnSpawned clears it;
		// with duration 1, despawn happens on the first frame past 2 seconds.
		if(!wasDespawned && despawnAtEnd && time > duration*2.0f)
		{
			PoolManager.generalPool.Despawn(transform);
			wasDespawned = true;
		}
	}
	
	public void OnSpawned()
	{
		time = 0;
		wasDespawned = false;
		
		UpdateScale();
	}
	
	void UpdateScale()
	{
		// After duration, time/duration passes 1, so the curve's post-wrap setting decides the
		// scale until despawn.
		transform.localScale = scaleOverTime.Evaluate(time/duration) * scale * startScale;		
	}
}
