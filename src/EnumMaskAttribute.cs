using System;
using UnityEngine ;

/// <summary>
/// Restricted to enum types, marking them for flag-style editing in the inspector.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.Field)]
public class EnumMaskAttribute : PropertyAttribute
{
}
