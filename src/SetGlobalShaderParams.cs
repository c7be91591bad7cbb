/*
 * Copies this camera's background colour to the global shader colour _BackgroundColor every frame,
 * also in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SetGlobalShaderParams : MonoBehaviour
{
	void Update()
	{
		Shader.SetGlobalColor("_BackgroundColor", this.GetComponent<Camera>().backgroundColor);
	}
}
