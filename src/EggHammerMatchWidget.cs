/*
 * Copies an egg's and a hammer's icon atlas, color and sprite name onto two sprites, resizes each
 * to pixel-perfect, and shows the egg's match text. Any unassigned target widget is skipped, but
 * egg and hammer must not be null.
 */
using UnityEngine;



public class EggHammerMatchWidget : MonoBehaviour
{
    public UISprite hammerIcon;
    public UISprite eggIcon;
    public UILabel matchLabel;

    public void UpdateWidget(ItemTypeEgg egg, ItemTypeHammer hammer)
    {
        if (eggIcon != null && egg.icon != null)
        {
            eggIcon.atlas = egg.icon.Atlas;
            eggIcon.color = egg.icon.Color;
            eggIcon.spriteName = egg.icon.SpriteName;
            eggIcon.MakePixelPerfect();
        }

        if (hammerIcon != null && hammer.icon != null)
        {
            hammerIcon.atlas = hammer.icon.Atlas;
            hammerIcon.color = hammer.icon.Color;
            hammerIcon.spriteName = hammer.icon.SpriteName;
            hammerIcon.MakePixelPerfect();
        }

        if (matchLabel != null)
        {
            matchLabel.text = egg.MatchText.Text;
        }
    }
}
