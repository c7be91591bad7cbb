/*
 * Serializable data for one shopkeeper line: localized text, reaction name, optional UI highlight
 * reference and display flags.
 */
using UnityEngine;
using ElvaRen.Framework.Localization;

[System.Serializable]
public class ShopkeeperMessage 
{
    public bool PopImmediatly;

    public UnityEngine.Object HighlightUIReference;
    public LocalizedString Message;
    public string ShopkeeperReaction;
    public bool ShowInShop = true;
}
