/*
 * Combines this object's child meshes into a static batch once, at start.
 */
using UnityEngine;

public class StaticBatchOnStart : MonoBehaviour
{
	void Start()
	{
		StaticBatchingUtility.Combine(gameObject);
	}
}
