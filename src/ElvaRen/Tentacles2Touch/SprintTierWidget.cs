/*
 * Fills a set of optional labels from a tier's texts, its number and its required-eyes string,
 * then passes the same tier to a linked colorizer. With setFromCurrentTier set, Update repeats
 * this every frame using SprintTier.CurrentTier.
 */
using System.CodeDom;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class SprintTierWidget : MonoBehaviour
	{
        public UILabel tierNameLabel;
        public UILabel tierDescriptionLabel;
        public UILabel tierNumberLabel;
        public UILabel tierGoalValueLabel;
        public UILabel tierGoalValueLabel2;
        public UILabel tierFeatureLabel;
        public UILabel tierCompletedLabel;

        /// <summary>
        /// When true, Update rewrites the labels each frame from SprintTier.CurrentTier, which
        /// overrides any tier passed in from elsewhere.
        /// </summary>
        public bool setFromCurrentTier = false;

        [SerializeField] private SprintTierColorize _connectedColorizer;
        

        public void UpdateWidget(SprintTier tier)
	    {
	        // A null tier changes nothing, not even the colorizer.
	        if (tier == null)
	            return;

	        // Each label is optional. A missing label, or a missing text object on the tier,
	        // leaves that label's text unchanged.
	        if (this.tierDescriptionLabel != null && tier.tierDescription != null)
	        {
	            this.tierDescriptionLabel.text = tier.tierDescription.Text;
	        }

            if (this.tierNameLabel != null && tier.tierName != null)
            {
                this.tierNameLabel.text = tier.tierName.Text;
            }

            if (this.tierNumberLabel != null)
	        {
	            this.tierNumberLabel.text = tier.TierNumber.ToString();
	        }

            // Both goal labels show the same string.
            if (this.tierGoalValueLabel != null)
            {
                this.tierGoalValueLabel.text = tier.RequiredEyesToCompleteString;
            }

            if (this.tierGoalValueLabel2 != null)
            {
                this.tierGoalValueLabel2.text = tier.RequiredEyesToCompleteString;
            }

            if (this.tierFeatureLabel != null && tier.tierFeature != null)
            {
                this.tierFeatureLabel.text = tier.tierFeature.Text;
            }

	        if (this.tierCompletedLabel != null && tier.tierCompleted != null)
	        {
	            this.tierCompletedLabel.text = this.tierCompletedLabel.text = tier.tierCompleted.Text;
	        }


            // UseCurrentTier is cleared first because the colorizer's UpdateWidget toggles its
            // object off and on, which fires its OnEnable. With the flag still set, that OnEnable
            // would repaint the current tier over the one given here.
            if (_connectedColorizer != null)
	        {
	            _connectedColorizer.UseCurrentTier = false;
	            _connectedColorizer.UpdateWidget(tier);
            }
	    }

        private void Update()
        {
            if (setFromCurrentTier)
            {
                this.UpdateWidget(SprintTier.CurrentTier);
            }
        }
	}
}
