/*
 * Fills a hammer reward panel and sends the hammer award message.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using System;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch {
    public class EggHatchHammerPanel : MonoBehaviour {
        public UISprite HammerSprite;
        public UILabel HammerLabel;

        public void SetHammer(ItemTypeHammer hammer, ItemTypeEgg egg, LocalizedString text)
        {
            // The atlas is assigned before the sprite name, so the name is looked up in the
            // hammer's own atlas.
            HammerSprite.atlas = hammer.icon.Atlas;
            HammerSprite.spriteName = hammer.icon.SpriteName;
            HammerSprite.color = hammer.icon.Color;
            // Example: "Use {Hammer} on {Egg}" becomes the text with both item names filled in; a
            // missing placeholder is simply left unchanged.
            HammerLabel.text = text.Text.Replace("{Hammer}", hammer.Name).Replace("{Egg}",egg.Name);
        }

        public void GiveHammerReward(ItemTypeHammer hammer)
        {
            // The message carries the object's name field, not the Name property used in the
            // label.
            MessageSystem.Send(new AwardHammer(hammer.name));
        }
    }
}
