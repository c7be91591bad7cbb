/*
 * Picks a random tile-aligned main texture offset once at start; e.g. with tiling 0.5, each axis
 * gets 0 or 0.5, as the int Range excludes 1/tiling.
 */
using UnityEngine;

public class TextureOffsetRandomizer : MonoBehaviour {

	public float horizontalTiling = 0.5f;
	public float verticalTiling = 0.5f;
	
	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Random.Range(0,(int)(1.0f/horizontalTiling)) * horizontalTiling,Random.Range(0,(int)(1.0f/verticalTiling)) * verticalTiling);
	}
}
