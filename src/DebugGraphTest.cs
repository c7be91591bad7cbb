/*
 * Demo component that feeds a sine wave into a DebugGraph every frame; the wave's -1 to 1 range
 * matches the graph's default limits.
 */
using UnityEngine;

public class DebugGraphTest : MonoBehaviour
{
	private DebugGraph graph;

	public DebugGraphTest()
	{
	}

	private void Start()
	{
		this.graph = new DebugGraph();
	}

	private void Update()
	{
		this.graph.AddValue(Mathf.Sin(Time.time * 5f));
	}
}
