/*
 * Tints two groups of sprites with a tier's main and secondary colors. With UseCurrentTier set, it
 * follows the current tier: a NewTierReached message recolors it, and each enable reapplies
 * SprintTier.CurrentTier.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class SprintTierColorize : MonoBehaviour
	{
	    public UISprite[] MainColorSprites;
	    public UISprite[] SecondaryColorSprites;

        public bool UseCurrentTier = true;

	    void Awake()
	    {
	        // The flag is read only here for the subscription. Clearing it later stops OnEnable
	        // from recoloring, but NewTierReached messages still arrive.
	        if (UseCurrentTier)
	        {
	            this.Register<NewTierReached>(this.OnNewTier);
	        }
	    }

        /// <summary>
        /// A new tier goes through UpdateWidget, so the object is also toggled off and on.
        /// </summary>
        private void OnNewTier(NewTierReached message)
        {
            this.UpdateWidget(message.Tier);
        }
        

        void OnEnable()
        {
            if (this.UseCurrentTier)
                this.UpdateWidgetInternal(SprintTier.CurrentTier);
        }

	    public void UpdateWidget(SprintTier tier)
	    {
            this.UpdateWidgetInternal(tier);
            //This is really gross but we have to do for force Postion and text refresh
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }

	    /// <summary>
	    /// A null tier leaves the sprites as they are. Every entry of both arrays must be non-null.
	    /// </summary>
	    private void UpdateWidgetInternal(SprintTier tier)
	    {
	        if (tier == null)
	            return;

	        for (int i = 0; i < this.MainColorSprites.Length; i++)
	        {
	            this.MainColorSprites[i].color = tier.MainColor;
	        }

	        for (int i = 0; i < this.SecondaryColorSprites.Length; i++)
	        {
	            this.SecondaryColorSprites[i].color = tier.SecondaryColor;
            }
	    }
	} 
}
