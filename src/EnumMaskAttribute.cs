using System;
using UnityEngine ;

/// <summary>
/// Restricted to fields, marking an enum field for flag-style editing in the inspector.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.Field)]
public class EnumMaskAttribute : PropertyAttribute
{
}
