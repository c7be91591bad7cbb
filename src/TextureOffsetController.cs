/*
 * Scrolls a texture offset on the object's own material instance, either continuously from elapsed
 * time or in quarter steps at fixed intervals. Start disables the component when the shared
 * material has a _Scroll property, leaving the scrolling to the material.
 */
using UnityEngine;

public class TextureOffsetController : MonoBehaviour
{
	private float lastHorizontalUpdateTime = 0;
	private float lastVerticalUpdateTime = 0;
	
	public float horizontalCounter = 0;
	public float verticalCounter = 0;
	
	public string propertyName = "_MainTex";
	
	public float horizontalScrollSpeed = 0.5f;
	public float verticalScrollSpeed = 0.5f;
	public bool continous = true;
	
	// Use this for initialization
	void Start ()
	{
		if(GetComponent<Renderer>().sharedMaterial.HasProperty("_Scroll"))
		{
			enabled = false;
			Debug.LogError("You should remove " + GetType().ToString() + " from object " + gameObject.name + " and adjust material instead!", gameObject);
			return;
		}
		
		// Backdating the last update times by one interval makes the first stepped update happen
		// on the first frame whose time is later than the start.
		lastHorizontalUpdateTime = Time.time - horizontalScrollSpeed;
		lastVerticalUpdateTime = Time.time - verticalScrollSpeed;	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(propertyName.Equals(string.Empty))
			propertyName = "_MainTex";
		
		if(continous)
		{
			// limited value precision is an issue for long playing games, so always set offset based
			// on elapsed time.
			GetComponent<Renderer>().material.SetTextureOffset(propertyName, new Vector2(horizontalScrollSpeed * Time.time,
				verticalScrollSpeed * Time.time));
		}
		else
		{
			// segmented updates.
			Vector2 currentOffset = GetComponent<Renderer>().material.GetTextureOffset(propertyName);
			
			// In stepped mode, the speed fields are the seconds between steps; each step adds 0.25
			// to the counter and the modulo wraps it to [0,4), e.g. counter 4.25 sets offset 0.25.
			if (Time.time > lastHorizontalUpdateTime + horizontalScrollSpeed)
			{
				currentOffset.x = (horizontalCounter % 4);
				lastHorizontalUpdateTime = Time.time;
				horizontalCounter += 0.25f;
			}
			if (Time.time > lastVerticalUpdateTime+verticalScrollSpeed)
			{
				currentOffset.y = (verticalCounter  % 4);
				lastVerticalUpdateTime = Time.time;  
				verticalCounter += 0.25f;
			}
			
			// Renderer.material makes a per-renderer copy of the material on first access, so
			// other objects keep their offset.
			GetComponent<Renderer>().material.SetTextureOffset(propertyName, currentOffset);
		}
	}
}
