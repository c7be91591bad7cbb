/*
 * Loads the scene with index sceneId when the on-screen button is clicked or the C key is
 * released.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour 
{
	public int sceneId;
	
	void OnGUI () 
	{
		if(GUILayout.Button("Continue to game"))
			Application.LoadLevel(sceneId);
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.C))
		{
			Application.LoadLevel(sceneId);
		}
	}
}
