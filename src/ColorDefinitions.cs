/*
 * Shared UI colors given as RGB fractions with full alpha. Colors[0] holds a copy of PrimaryColor
 * taken at type initialisation, so reassigning PrimaryColor later leaves the array unchanged.
 */
using UnityEngine;

public static class ColorDefinitions 
{
	public static Color PrimaryColor	= new Color(0.917f, 0.255f, 0.235f);
	public static Color[] Colors 		= new Color[]{ PrimaryColor };
}
