/*
 * Publishes this object's up direction as the global shader vector _LemmyUp every frame, including
 * in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class LemmyUpManual : MonoBehaviour
{
	void Update()
	{
		Shader.SetGlobalVector("_LemmyUp", transform.up);
	}
}
