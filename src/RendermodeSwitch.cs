using UnityEngine;

[RequireComponent(typeof(Camera))]
public class RendermodeSwitch : MonoBehaviour
{
	private float accum = 0; // FPS accumulated over the interval
	private float  frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private float fps;
	
	private float updateInterval = 0.5f;
	
	public float FPS
	{
		get{return fps;}
	}
	
	// Use this for initialization
	void Start ()
	{
		timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its own frame rate scaled by timeScale; the average over the interval
		// gives the value shown.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		if (timeleft <= 0.0f)
		{
			// Reported value is the mean per-frame rate over roughly half a second.
			fps = (accum/frames);
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
}
