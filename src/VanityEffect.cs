/*
 * The abstract base for vanity effects, which report a VanityType, apply themselves through the
 * handler and keep their references.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[Category("Vanity")]
public abstract class VanityEffect : ScriptableObject
{
    public abstract VanityType VanityType { get; }

    public abstract void ApplyEffect(LemmyVanityItemsHandler handler);
    public abstract void KeepReferences();
}
