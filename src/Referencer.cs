using UnityEngine;

/// <summary>
/// Holds an array of object references assigned in the inspector.
/// </summary>
public class Referencer : MonoBehaviour {
	
	public UnityEngine.Object[] references;
	
}
