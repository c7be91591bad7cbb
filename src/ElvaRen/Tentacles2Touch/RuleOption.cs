/*
 * A serializable named option with a chance and two numeric values, holding data only.
 */
using System;
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    [Serializable]
    public class RuleOption
    {
        public string Name;
        public float Chance;
        public float Value1;
        public float Value2;
    }
}
