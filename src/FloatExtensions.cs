/*
 * Float extension helpers for squaring, for parsing strings with a fallback to 0, and for
 * comparisons that treat values within epsilon as equal.
 */
using UnityEngine;

public static class FloatExtensions
{
    /// <summary>
    /// Shortcut to floating pont squaring, might prove useful for distances sometimes...
    /// </summary>
    public static float Squared(this float value)
    {
        return value * value;
    }
	
    public static float SafeParseFloat(this string value) 
    {
        float result;
        // A failed parse gives 0, so null, "" and "abc" all return the same value as "0".
        return float.TryParse(value, out result) ? result : 0f;
    }
    
	public static float SafeParseFloat( this string value, System.Globalization.CultureInfo cultureInfo )
    {
	    float result;
	    // NumberStyles.Number allows a sign, a decimal point and thousands separators but not an
	    // exponent, so "1e3" returns 0.
	    return float.TryParse(value, System.Globalization.NumberStyles.Number, cultureInfo, out result) ? result : 0f;
	}
	
	public static bool EqualsWithEpsilon(this float value, float otherValue, float epsilon)
	{
		return ((Mathf.Abs(value - otherValue)) < epsilon);
	}
	
	public static bool GreaterThanWithEpsilon(this float value, float otherValue, float epsilon)
	{
		// The difference must be strictly greater than epsilon. Values exactly epsilon apart, such
		// as 2 and 1 with epsilon 1, are not equal, greater or less by these three methods.
		return ((Mathf.Abs(value - otherValue) > epsilon) && (value > otherValue));
	}
	
	public static bool LessThanWithEpsilon(this float value, float otherValue, float epsilon)
	{
		return ((Mathf.Abs(value - otherValue) > epsilon) && (value < otherValue));
	}
}
