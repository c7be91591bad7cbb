/*
 * Message payloads about items that are sent through MessageSystem. BasePickup sends PickedUp
 * after a pickup lands, and GoldPickup answers CollectCoinsInRange by grabbing itself if it is
 * within MaxDistance.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct ItemMessages
	{
		public struct PickedUp : Message
		{
			public readonly BasePickup Pickup;

			public PickedUp(BasePickup pickup)
			{
				Pickup = pickup;
			}
		}
		
		public struct CollectCoinsInRange : Message
		{
			public readonly float MaxDistance;
			
			public CollectCoinsInRange(float maxDistance)
			{
				MaxDistance = maxDistance;
			}
		}
		
		public struct NewItemAquired : Message
		{
			public readonly ItemType ItemType;

			public NewItemAquired(ItemType itemType)
			{
				ItemType = itemType;
			}
		}
		
		public struct ShopSelectionCreated : Message
		{
			/// <summary>
			/// Holds the sender's array itself, not a copy.
			/// </summary>
			public ItemType[] ItemsForSale;

			public ShopSelectionCreated(ItemType[] itemsForSale)
			{
				ItemsForSale = itemsForSale;
			}
		}
	}
}
