/*
 * Defines the message payloads that feed the in-game info panels. Each nested struct implements
 * Message and carries only the object or item key its panel needs. The struct is built once by its
 * constructor and then sent through MessageSystem.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

/// <summary>
/// This test should only define messages and 
/// structures used by the messages required 
/// by HUD systems and Widgets.
/// </summary>
namespace ElvaRen.Messages.Tentacles2Touch
{
	/// <summary>
	/// InGameInfo holds no data of its own and only groups the message types. Listeners import it
	/// with using static so they can name the messages unqualified.
	/// </summary>
	public struct InGameInfo
	{
		public struct CurrentChallengeInfo : Message 
		{
			public BaseChallenge challenge;
			public CurrentChallengeInfo(BaseChallenge challenge)
			{
				this.challenge = challenge;
			}
		}
		
		public struct ChallengeCompletedInfo : Message 
		{
			public BaseChallenge challenge;
			public ChallengeCompletedInfo(BaseChallenge challenge)
			{
				this.challenge = challenge;
			}
		}
		
		public struct ChallengeStartedInfo : Message 
		{
			public BaseChallenge challenge;
			public ChallengeStartedInfo(BaseChallenge challenge)
			{
				this.challenge = challenge;
			}
		}
		
		public struct AllreadyOwnInfo : Message
		{
			/// <summary>
			/// Item keys are passed as strings, and the receiving widget resolves them.
			/// </summary>
			public string itemKey;
			public AllreadyOwnInfo(string itemKey)
			{
				this.itemKey = itemKey;
			}	
		}
		public struct EggHammerMatchInfo : Message
		{
			/// <summary>
			/// The egg and hammer are carried together so the match panel can show both items of a
			/// pair.
			/// </summary>
			public ItemTypeEgg eggItem;
			public ItemTypeHammer hammerItem;
			
			public EggHammerMatchInfo(ItemTypeEgg eggItem, ItemTypeHammer hammerItem)
			{
				this.eggItem = eggItem;
				this.hammerItem = hammerItem;
			}
		}
		public struct PickedUpItemInfo : Message
		{
			public string itemKey;
			public PickedUpItemInfo(string itemKey)
			{
				this.itemKey = itemKey;
			}	
		}
		public struct TombstoneInfo : Message
		{
			public Tombstone tombstone;
			public TombstoneInfo(Tombstone tombstone)
			{
				this.tombstone = tombstone;
			}
		}
	}
}
