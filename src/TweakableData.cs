/*
 * Holds gameplay tuning values in a ScriptableObject asset, loaded from Resources on first access
 * to Instance and then cached in a static field. Most fields are plain numbers, curves, arrays and
 * nested settings classes. The localized and asset-referencing fields carry JsonIgnore, which
 * keeps them out of JsonFx JSON reading and writing. The constants at the top are physics layer
 * bit masks built by shifting 1 by a layer index.
 */
using JsonFx.Json;
using UnityEngine;

using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;

public class TweakableData : ScriptableObject {

	/// <summary>
	/// Each mask is 1 shifted by a layer index, so layer 8 gives 256, layer 9 gives 512 and layer
	/// 10 gives 1024.
	/// </summary>
	public const int tentacleConnectionLayerMask = 1 << 0;
	public const int tentacleBounceLayerMask = 1 << 8;
	public const int creatureLayerMask = 1 << 10;
	public const int lemmyLayerMask = 1 << 9;
	/// <summary>
	/// As sums, 1 + 256 = 257, and adding lemmyLayerMask's 512 gives 769. These literals do not
	/// follow changes to the shifted constants above, so they must be edited together.
	/// </summary>
	public const int allWalls = 257;  //1 << 0 | 1 << 8;
	public const int wallsAndLemmy = 769;  //1 << 0 | 1 << 8 | 1 << 9 ;

	private static TweakableData _instance;
	public static TweakableData Instance
	{
		get 
		{
			if(_instance == null)
			{
				// If the asset is missing or of another type, Load returns null. Nothing is cached
				// in that case, so each later access tries Resources again.
				_instance = Load();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Each call goes to Resources directly and does not update the cached _instance. The path is
	/// relative to a Resources folder and has no extension.
	/// </summary>
	public static TweakableData Load()
	{
		return Resources.Load("Gameplay/RSC_TweakableData", typeof(TweakableData)) as TweakableData;
	}



	// PREFAB
	public AnimationCurve tentacleDragForceCurve;
	public float connectionDragDistance;
	public float connectionDragForce;
	public float connectionMaxDistance = 100f;

	public AnimationCurve yankCurve;

	public float emphasizeLastShotTentacle = 3f;
	public float emphasizeFirstShotTentacle = 0.3f;
		
	public float ledgeClimbHelpForce_AngleBased = 3000f;
	public float ledgeClimbHelpDistance_AngleBased = 15f;
	public float ledgeClimbHelpForce_RaycastBased = 3000f;
	public float ledgeClimbHelpDistance_RaycastBased = 15f;

	public float yankDuration = 0.4f;
	public float yankForce = 9000f;

	public AnimationCurve shootSpeedDistanceCurve;
	public float shootDistance;
	public float shootSpeed;
	public float shootDuration = 1.5f;

	public AnimationCurve tentacleWallSearchForceCurve;
	public float tentacleWallSearchForce 		= 9000f;
	public float tentacleWallSearchSphereRadius	= 0f;
	public AnimationCurve tentacleWallSearchSphereRadiusCurve;
	public bool useFlatTouchInput = true;

	// TAPPING
	public float ripDistance					= 35f;		// Minimum distance between start and end point of a drag before the tentacle is released.
	public float shootAtTargetDuration 			= 0.15f;	// Duration of tentacle being shot when player shoots specificTarget			
	public float ripPullBackDuration 			= 0.15f;	// Duration of tentacle retracting after release while you are dragging.

	public AnimationCurve 	ScreenInchesTargetSizeMultiplier;
	public float 			targetRadiusInchesClose 			= 0.5f;	//Maximum radius (in inches) around target when it is close to the path cam
	public float 			targetRadiusInchesFar 				= 0.15f;
	public float 			targetFarDistance					= 200f;
	public float			targetCloseDistance					= 50f;
	public float 			screenSpaceCollisionCheckRadius 	= 50f;		//Radius of sphere used to check Target Array collision in screenspace
	public int 					screenSpaceCollisionCheckCount 		= 10;
	public int 					screenSpaceCollisionCheckOnionLayers = 4;
	public float 			screenSpaceCollisionCheckDistance 	= 200f;
	
	public float swipeFingerDistanceInches 			 			= 1f;
	public float swipeDeltaHorizontal 							= 1.2f;
	public float swipeDeltaVertical 							= 1.2f;
	public float swipeStartTimeDistance							= 0.3f;
	public float swipeStartThressholdInches						= 0.1f;

	/// <summary>
	/// Each tier is 1.5 times the previous one (1000, 1500, 2250, 3375), and the last is 5000
	/// rather than 5062.5.
	/// </summary>
	public int[] healHeartPriceTiers 			= new int[] { 1000, 1500, 2250, 3375, 5000 };
		
	public float whenIsItemRare = 2f;
	

	public float[] healthFromEyes = { 0.2f, 0.1f, 0.06667f, 0.05f };

	public int pitstopDurrationDecrease = 25;

	public float spawnEggBetweenPitstopsWeight = 1.0f;
	public float spawnHammerBetweenPitstopsWeight = 1.0f;
	public float spawnReviveTokenBetweenPistopsWeight = 1.0f;
	public float spawnNothingBetweenPistopsWeight = 1.0f;
	
	public AnimationCurve spawnReviveTokenStockpileModifier;
	public int initialReviveTokens = 3;

	public float DegenerationPerSecond = 0.3f;
	public float SafeTimeAfterIncrease = 2.4f;

	public BacktrackingSettings Backtracking;

	public SprintTier[] SprintTiers;
	public SprintTier EndlessTier;
	
	public float DailyMultiplier = 2;
	public float MuliplierAmountPerCoin = 0.1f;
	public float[] MultiplierTiers;
	public int EyesBeforeRateRequest = 5;
	public int EyesBeforeFacebookRequest = 7;
    public int EyesBeforeXboxrequest = 7;
	public float DaysBeforeToastMessage = 7;

	public float forwardShootFraction = 0.35f;
	public AnimationCurve pathCamForwardDotToForwardShootFraction;
	
	public int endlessModeMaxSprintLength = 350;
	public int endlessModeMinSprintLength = 100;
	public int endlessModeSprintLengthIncrement = 40;

	public float PercentageChanceForSponsoredRun = 50;
	
    public string[] DisallowedLevels;
    public int MinimumGoldToWatchAd = 500;

    public bool IAP_Disallowed = false;

    public int[] DailyReturnBonus = new int[] { 100, 200, 300, 400, 500 };

    //LOCALIZED STRINGS
    //EPITAPH
    [JsonIgnore]
    public LocalizedString[] epitaphsOwnStone;
    /// <summary>
    /// Like the other JsonIgnore fields below, these references are left out of JsonFx
    /// serialization, so they come only from the asset itself.
    /// </summary>
    [JsonIgnore]
    public LocalizedString[] epitaphs;
    //TUTORIAL
    [JsonIgnore]
    public LocalizedString[] tutorialMessages;

    //AD INCENTIVE
    [JsonIgnore]
    public LocalizedString watchAdToDoubleEarningsMessage;
    //LOADING SCREEN
    [JsonIgnore]
    public LocalizedString[] loadingFlavourTexts;
    //PITSTOP
    [JsonIgnore]
    public ShopkeeperMessage[] inPitstopTipsInOrderMessages;
    [JsonIgnore]
    public ShopkeeperMessage[] inPitstopRandomBanter;

    //TUTORIAL
    [JsonIgnore]
    public BaseChallenge tutorialChallenge;

    /// <summary>
    /// Unlike its neighbours, this has no JsonIgnore, so its three values take part in JSON
    /// serialization.
    /// </summary>
    public PitstopSpecialMessageRules SpecialMessageRules;

    [JsonIgnore]
    public Texture2D GuestImage;
    [JsonIgnore]
    public LocalizedString GuestName;

    /// <summary>
    /// Marked Serializable so these camera settings nest in the asset and show as a group, with the
    /// tooltips below, in the inspector.
    /// </summary>
    [System.Serializable]
    public class BacktrackingSettings
    {
        [Tooltip("This value is multiplied on the path distance delta between the tentacle connection point and lemmys position.Higher values will result in the camera moving further back")]
        public float BacktrackScale;

        [Tooltip("Controls how fast the camera adjusts to the desired offset position. (Lower values are faster)")]
        public float DampenTime;

        [Tooltip("Controls how fast the offset will be reduced to 0. (The actual offset depends on the dampening time")]
        public float ReductionSpeed;

        [Tooltip("Scales the offset when it is first calculated, use this to set a maximum value ease into it (Ask Sam)")]
        public ScaledAnimationCurve DistanceScale;
    }

    [System.Serializable]
    public class PitstopSpecialMessageRules
    {
        public int HealthItemPistopsToShow = 0;
        public float HealthItemDiscountSize = 0.5f;
        public int HealthItemDeathsRequired = 1;
    }
}
