using UnityEngine;

public class HighScoreToLabel : MonoBehaviour {
	
	public UILabel namesAndDates;
	public UILabel scores;

    /// <summary>
    /// Both labels are simply cleared; no scores are filled in.
    /// </summary>
    void OnPanelUpdate()
    {
        //not being looked up atm lets just do this so its not confusing.
        namesAndDates.text = string.Empty; 
        scores.text = string.Empty;
    }
}
