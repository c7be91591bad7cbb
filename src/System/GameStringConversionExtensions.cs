/*
 * Wraps Convert to turn byte arrays into Base64 text and Base64 text back into bytes.
 */
using System;

namespace System
{
	public static class GameStringConversionExtensions
	{
		public static string ToBase64(this byte[] bytes)
		{
			return Convert.ToBase64String(bytes);
		}
		
		public static byte[] FromBase64(this string text)
		{
			return Convert.FromBase64String(text);
		}
	}
}
