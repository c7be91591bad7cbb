/*
 * Describes one sprint tier's eye-score band and difficulty values; the fields marked JsonIgnore
 * are skipped by the JSON serializer. The static members look tiers up in
 * TweakableData.Instance.SprintTiers. A tier's lower bound is the RequiredEyesToComplete of the
 * previous tier, or 0 for the first tier, and a value of -1 marks a tier with no upper bound.
 * TierIndex is filled in for the whole array on first use. FreezeShownTier pins the tier that
 * CurrentTier reports until ReleaseShownTier clears it.
 */
using UnityEngine;
using ElvaRen.LevelSections;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

using JsonFx.Json;

namespace ElvaRen.Tentacles2Touch
{
	[System.Serializable]
	public class SprintTier
	{
		/// <summary>
		/// A value of -1 means nothing is frozen, so CurrentTier follows the save's ActiveTier.
		/// </summary>
		private static int _currentShownTier = -1;
		
		[JsonIgnore]
		public LevelSectionDatabaseEntry signatureSection;
		
		public int RequiredEyesToComplete;
		public int StartDifficulty;
		
		public int PerSprintAddedDifficulty;
		public int PerDeathAddedDifficulty;
		public int MaxDifficulty = int.MaxValue;
		
		public float PerSectionDifficultyModifier = 1f;
		public int MinimumDurationBetweenPitstops;
		
        [JsonIgnore]
		public BaseReward CompletionReward;
		
		[JsonIgnore]
		public Color MainColor;
		
		[JsonIgnore]
		public Color SecondaryColor;
		
		[JsonIgnore]
		public Color SliderColor;
		
		[JsonIgnore]
		public LocalizedString tierDescription;
	
		[JsonIgnore]
		public LocalizedString tierName;
		
		[JsonIgnore]
		public LocalizedString tierFeature;
		
		[JsonIgnore]
		public LocalizedString tierCompleted;
		
		public string Name
		{ 
			get { return tierName.Text; }
		}
		
		public bool IsInfinite
		{
			get {return (RequiredEyesToComplete == -1);}
		}
		
        public bool IsEndless
        {
            // This is true only for a tier whose index is still -1 after the lazy fill, which
            // means a tier that is not in SprintTiers.
            get { return this.TierIndex == -1; }
        }
		
		private int _tierIndex = -1;

		public string RequiredEyesToCompleteString
		{
			get
			{
				if(RequiredEyesToComplete == -1)
				{
					return GlobalLocalizationsManager.Instance.TierInfinifiteScore.Text;
				}else{
					return RequiredEyesToComplete.ToString();
				}
			}
		}
		
		public int TierIndex
		{
			get
			{
				// The first call on any tier writes every array entry's position at once. A tier
				// that is outside the array keeps -1 and rescans the array on every call.
				if( _tierIndex == -1 ) 
				{
					for( int i = 0 ; i < TweakableData.Instance.SprintTiers.Length; i++){
						TweakableData.Instance.SprintTiers[i]._tierIndex = i;
					}
				}
				return _tierIndex;
			}
		}
		
		public int TierNumber
		{
		    get { return TierIndex + 1; }
		}
		
        public static void FreezeShownTier()
        {
            _currentShownTier = SessionHandler.Instance.SaveGame.ActiveTier;
        }
        
        public static void ReleaseShownTier()
        {
            _currentShownTier = -1;
        }

        public static SprintTier CurrentTier
        {
			get {
			    //If we are in an endless run, we will always display the same tier for the endless run
			    if(SessionHandler.Instance.GameMode == GameMode.EndlessRunner)
			    {
			        return TweakableData.Instance.EndlessTier;
			    }
			    
                // With no save loaded, the first tier is returned.
                if (SessionHandler.Instance.SaveGame == null) { return TweakableData.Instance.SprintTiers[0]; }
                
                if(_currentShownTier >= 0)
                {
                    // The frozen index is clamped to the last tier. For example, a frozen value of
                    // 7 with 5 tiers yields index 4.
                    return TweakableData.Instance.SprintTiers[Mathf.Min(_currentShownTier, TweakableData.Instance.SprintTiers.Length-1)];
                }
				return TweakableData.Instance.SprintTiers[Mathf.Min(SessionHandler.Instance.SaveGame.ActiveTier,TweakableData.Instance.SprintTiers.Length-1)];
			}
		}
		
		public static SprintTier HighestTierReached
		{
			get
			{
				if (SessionHandler.Instance.SaveGame == null) { return TweakableData.Instance.SprintTiers[0]; }
				return TweakableData.Instance.SprintTiers[Mathf.Min(SessionHandler.Instance.SaveGame.HighestTierReached,TweakableData.Instance.SprintTiers.Length-1)];
			}
		}
		
		public static SprintTier  GetTierFromIndex(int index)
		{
		    // An index of -1 maps to the endless tier, and any other index is used unchecked.
		    if(index == -1) { return TweakableData.Instance.EndlessTier; }
			return TweakableData.Instance.SprintTiers[index];
		}
		
        public static SprintTier GetTierFromScore(long score)
        {
            // The search runs from the highest tier down and returns the highest tier whose lower
            // bound is at or below the score. For example, with bounds 0, 100 and 250, a score of
            // 120 gives the second tier. Since the first tier's bound is 0, null comes back only
            // for a negative score.
            for(int i = TweakableData.Instance.SprintTiers.Length-1; i >=0; i--)
            {
                if(score >= TweakableData.Instance.SprintTiers[i].EyesRequiredToGetToThisTier)
                {
                    return TweakableData.Instance.SprintTiers[i];
                }
            }
            return null;
        }
        
		public int GetStartEyes()
		{
            SprintTier prevTier = PreviousTier();
            return prevTier == null ? 0 : prevTier.RequiredEyesToComplete;
		}
        
        public SprintTier PreviousTier()
        {
            // The first tier has no predecessor, which gives it a lower bound of 0.
            if((TierIndex - 1) < 0) { return null; }
            return TweakableData.Instance.SprintTiers[TierIndex-1];
        }
        
		public SprintTier NextTier()
		{
            // A next tier exists only in Normal mode and only before the last array entry; in
            // every other case the result is null.
            if (SessionHandler.Instance.GameMode == GameMode.Normal && TierIndex + 1 < TweakableData.Instance.SprintTiers.Length)
            {	
                return TweakableData.Instance.SprintTiers[TierIndex + 1];
            }
            return null;
		}
		
		public bool IsInTier(int score)
		{
			// The tier covers a half-open range. With a lower bound of 100 and
			// RequiredEyesToComplete of 250, scores 100 to 249 are in the tier and 250 is not. An
			// uncapped tier accepts any score from 100 up.
			if(score >= EyesRequiredToGetToThisTier)
			{
				if(score < RequiredEyesToComplete || RequiredEyesToComplete == -1)
				{
					return true;
				}
			}
			return false;
		}
		
		public int EyesRequiredToGetToThisTier
		{
			get
			{
                SprintTier prevTier = PreviousTier();
                return prevTier == null ? 0 : prevTier.RequiredEyesToComplete;
			}
		}
		
		public int EyesInTier
		{
			get
			{
				// This is the width of the band; for example, 250 minus 100 gives 150.
				return RequiredEyesToComplete - EyesRequiredToGetToThisTier;
			}
		}
		
		public int EyesGottenInTier
		{
			get
			{
			    // Progress is measured from the running session's RippedEyes, so it is negative
			    // while the count is still below this tier.
			    return SessionHandler.GameSession.RippedEyes - EyesRequiredToGetToThisTier;
			}
		}
		
		public int EyesLeftInTier
		{
			get
			{
				return RequiredEyesToComplete - SessionHandler.GameSession.RippedEyes;
			}
		}
		
		public float TierProgress
		{
			get
			{
				// The guard makes uncapped tiers report 0. For example, 175 eyes in a band from
				// 100 to 250 gives 75/150, which is 0.5.
				if(RequiredEyesToComplete > 0)
				{
					return (float) EyesGottenInTier/EyesInTier;
				}
				return 0f;
			}
		}
		
		public static int NumberOfTiers { get { return TweakableData.Instance.SprintTiers.Length; } }
		
		public string TierNameAndNumber
		{
			get
			{
				// The localized tier label is followed by a space and the one-based tier number.
				return GlobalLocalizationsManager.Instance.TierName.Text + ' ' + TierNumber; 
			}
		}
	

        public static SprintTier ReachedTier
        {
            get
            {
                // Same as HighestTierReached: clamped to the last tier, and the first tier when no save is loaded.
                return HighestTierReached;

            }
        }
	}
}
