/*
 * Publishes the global vector _WorldWarp every frame, also in edit mode. x is the wave curve,
 * times waveHeight, at a phase that cycles from 0 to 1 at speed cycles per second. y is range, z
 * is Time.time when allowed and otherwise 0, and w is sin2Spd.
 */
using UnityEngine;


[ExecuteInEditMode]
public class WorldVertexMotion : MonoBehaviour
{
	public bool showInEditmode = false;
	public bool shaderTimeInEditmode = false;
	public float _time = 0;
	
	public AnimationCurve waveMotion = AnimationCurve.Linear(0, 0, 1, 0);
	
	public float waveHeight = 10;
	public float range = 100;
	public float speed = 1;
	public float sin2Spd = 4;

	void OnEnable()
	{
		_time = 0.0f;
	}

	public void Update()
	{  		
		// In edit mode the phase only advances when showInEditmode is set, so otherwise the shader
		// sees a frozen wave; OnEnable resets the phase to 0.
		if (Application.isPlaying || showInEditmode)
		{
 			_time += Time.deltaTime * speed;
            _time %= 1.0f;
		}
		
		Vector4 data = Vector4.zero;
		data[0] = waveMotion.Evaluate(_time) * waveHeight;
		
		data[1] = range; // WaveLength
		data[2] = 0.0f;
		data[3] = sin2Spd;
		if(Application.isPlaying || shaderTimeInEditmode)
			data[2] = Time.time;
			
		Shader.SetGlobalVector("_WorldWarp", data);
	}
}
