/*
 * Holds one bomb visual tier: its ripple effect, the highest range it covers and its expansion
 * curve.
 */
using System;
using UnityEngine;

[Serializable]
public class BombGFXSettings
{
    public BombRippleEffect RippleEffect;
    public float MaxRange = 25f;
    public AnimationCurve ExpansionCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
}
