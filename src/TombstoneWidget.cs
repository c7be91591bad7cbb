/*
 * Shows a tombstone person's name in upper case and loads that person's picture into the face icon
 * asynchronously.
 */
using UnityEngine;
using ElvaRen.Tentacles2Touch;

public class TombstoneWidget : MonoBehaviour
{
	public UILabel nameLabel;
	public UITexture faceIcon;
	private Tombstone _tombstone;
	
	public void UpdateWidget(Tombstone tombstone)
	{
        // The tombstone is stored before the null check. A later call with null or with another
        // tombstone then makes image callbacks from earlier calls drop their result.
        _tombstone = tombstone;
        if (tombstone == null)
        {
            return;
        }
        
        if (nameLabel != null && tombstone.Person != null)
        {
            nameLabel.text = tombstone.Person.Name.ToUpper();

            // The callback also checks that this component still exists and has a face icon.
            tombstone.Person.GetImageTexture(t => { if (this != null && faceIcon != null && _tombstone == tombstone) FacebookImageReceived(t); });
        }

	}

    void FacebookImageReceived(Texture facebookImage)
    {
        if (facebookImage == null)
        {
            return;
        }

        faceIcon.mainTexture = facebookImage;
    }
}
