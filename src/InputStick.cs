using UnityEngine;

/// <summary>
/// Helper class for handling and storing user input
/// </summary>
public class InputStick
{
	
  /// <summary>
  /// Each axis applies its own dead zone, so the stick forms a square dead zone rather than a round
  /// one.
  /// </summary>
  private InputAxis xAxis;
  private InputAxis yAxis;

  private Vector2 _stickPosition = Vector2.zero;
  public Vector2 stickPosition
  {
    get { return _stickPosition; }
    private set { _stickPosition = value; }
  }

	/// <summary>
	/// Create a new input stick mapping. 
	/// </summary>
	/// <param name="xAxisKey"> the unity horizontal axis name. </param>
	/// <param name="yAxisKey"> the unity vertical axis name. </param>
	public InputStick(string xAxisKey, string yAxisKey) {
	  xAxis = new InputAxis(xAxisKey);
	  yAxis = new InputAxis(yAxisKey);
	}
  
	/// <summary>
	/// Updates the available input state. The update is needed due to the
	/// way unity polls for input state.
	/// </summary>
	public void Update() {
	  xAxis.Update();
	  yAxis.Update();
	  // Read only after both axes update so the vector holds values from the same frame.
	  stickPosition = new Vector2(xAxis.axisValue, yAxis.axisValue);
	}
}
