/*
 * Draws one tier of a vertical progress bar and turns eyes into pixels of bar height. Assigning
 * SprintTier fills the labels and colour, resets progress and sets the pixels per eye.
 * ProgressInTier then takes eyes up to the tier's capacity and hands back the surplus, so a caller
 * can carry the surplus into NextTier.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class TierProgressWidget : MonoBehaviour 
	{
		[SerializeField] UILabel _tierName;
		[SerializeField] UILabel _tierScoreToComplete;
		[SerializeField] UISprite _tierSprite;
		[SerializeField] int _widgetHeight;
		SprintTier _sprintTier;
		
		public float ProgressIncrement { get; private set; }
		float Progress { get; set; }
		public TierProgressWidget NextTier { get; set; }
		
		public SprintTier SprintTier {
			get 
			{
				return _sprintTier;
			}
			set 
			{
				_sprintTier = value;
				_tierName.text = _sprintTier.Name;
				_tierScoreToComplete.text = _sprintTier.RequiredEyesToCompleteString;
				_tierSprite.color = _sprintTier.MainColor;
				// Example: a 200-pixel widget over 50 eyes gives 4 pixels per eye.
				ProgressIncrement = _widgetHeight / (float)SprintTier.EyesInTier;
				Progress = 0;
			}
		}
		
		public void ResetProgress()
		{
			Progress = 0;
		}
		
		
		// Return the number of pixels to add
		// sets remainder to the number of stripped eyes that end up in the next tier
		public float ProgressInTier(float eyeFraction, out float remainder)
		{
			// Example: with 50 eyes in the tier and Progress at 48, feeding 5 uses 2, returns 8
			// pixels at 4 per eye and leaves a remainder of 3.
			float eyesInTier = Mathf.Min(eyeFraction, (float)SprintTier.EyesInTier - Progress);
			Progress += eyesInTier;
			remainder = eyeFraction - eyesInTier;
			return eyesInTier * ProgressIncrement;
			
		}
		
		public float TotalProgressInTier()
		{
			return _widgetHeight;
		}
		
		public bool IsDone()
		{
			return Progress >= SprintTier.EyesInTier;
		}

		
		public string TierName
		{
			set
			{
				_tierName.text = value;
			}
		}
		public int TierScoreToComplete
		{
			set
			{
				_tierScoreToComplete.text = value.ToString();
			}
		}
		public Color TierColor
		{
			set
			{
				_tierSprite.color = value;
			}
		}
	}
}
