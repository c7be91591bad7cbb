/*
 * Each LateUpdate, gives the renderer the material whose array index equals enabledGroup truncated
 * to an int.
 */
using UnityEngine;

public class ChangeMaterialController : MonoBehaviour {

	public float enabledGroup = 0f;
	public Material[] materials;
	public Renderer renderer;
	
	// Update is called once per frame
	void LateUpdate () {
		for(int i=0;i<materials.Length;i++) {
			// The cast truncates toward zero, so 1.7 selects index 1; a value outside the array's
			// range leaves the current material in place.
			if (i == (int)enabledGroup) {
				renderer.material = materials[i];
			}
		}
	}
}
