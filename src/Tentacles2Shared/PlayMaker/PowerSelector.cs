/*
 * Resolves a PlayMaker type, level and side selection to an upgrade item. It checks the integer
 * type and level against the enum ranges, maps the type to one of three upgrade categories in
 * ItemLibrary's upgradeTrees, and fetches the item at that level for the chosen side. An
 * out-of-range value logs an error and returns null, and a missing tree also returns null.
 */
using UnityEngine;

using HutongGames.PlayMaker;

using ElvaRen.Tentacles2Touch;

namespace Tentacles2Shared.PlayMaker {
	public class PowerSelector {
		[RequiredField]
		public FsmInt type;
		[RequiredField]
		public FsmInt level;
		[RequiredField]
		public PowerSide side;

		public enum PowerType : int
		{
			Claw, 
			Bomb, 
			Shield
		}
		public enum PowerLevel : int
		{
			Level1,
			Level2,
			Level3,
			Level4,
			Level5
		}
		public enum PowerSide : int
		{
			Left,
			Right
		}
		
		public ItemTypeUpgradePair GetPower() {
			// The bounds match PowerType (0 to 2) and PowerLevel (0 to 4). The values are checked
			// as raw ints because the fields are FsmInt.
			if( type.Value < 0 || type.Value > 2 ){
				Debug.LogError("PowerSelector: Invalid type, was: "+type.Value);
				return null;
			}
			if( level.Value < 0 || level.Value > 4 ){
				Debug.LogError("PowerSelector: Invalid level, was :"+level.Value);
				return null;
			}
			
			switch((PowerType) type.Value ){
				case PowerType.Claw:
					// Claw maps to BezerkUpgrade. GetItem receives the level index plus true for
					// the left side, so type 1, level 2, Right asks the BombUpgrade tree for
					// GetItem(2, false).
					if(  ItemLibrary.Instance.upgradeTrees.ContainsKey(ItemCategory.BezerkUpgrade) )
        				return ItemLibrary.Instance.upgradeTrees[ItemCategory.BezerkUpgrade].GetItem( level.Value, side == PowerSide.Left );
				// When the category has no tree, the break falls through to the final null return.
				break;
				
				case PowerType.Bomb:
					if(  ItemLibrary.Instance.upgradeTrees.ContainsKey(ItemCategory.BombUpgrade) )
        				return ItemLibrary.Instance.upgradeTrees[ItemCategory.BombUpgrade].GetItem( level.Value, side == PowerSide.Left );
				break;
					
				case PowerType.Shield:
					if(  ItemLibrary.Instance.upgradeTrees.ContainsKey(ItemCategory.ShieldUpgrade) )
        				return ItemLibrary.Instance.upgradeTrees[ItemCategory.ShieldUpgrade].GetItem( level.Value, side == PowerSide.Left );
				break;
				default:
					Debug.LogError("Invalid Powertype");
				break;	
			}
			
			return null;
		}
	}
}
