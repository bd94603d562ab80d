/*
 * Exposes analytics entry points Init and trackInstall, whose bodies do nothing.
 */
using UnityEngine;

using ObriTro;

public static class AnalyticsManager 
{
	public static void Init ()  
	{
	}

    public static void trackInstall()
    {
    }
}
