/*
 * Formats a colour as six lowercase hex digits: red 1, green 0.5 and blue 0 give ff7f00.
 */
using UnityEngine;

public static class ColorExtension
{
	public static string ToHexStringRGB(this Color c)
	{
		return ((int)(c.r * 255)).ToString("x2") + ((int)(c.g * 255)).ToString("x2") + ((int)(c.b * 255)).ToString("x2");
	}
}
