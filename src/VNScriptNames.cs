/*
 * Maps each speaker name that VNUIManager.ChangeName accepts to an integer id.
 */
using System.Collections.Generic;

public static class VNScriptNames
{
	public static Dictionary<string, int> names = new Dictionary<string, int>()
	{
		{ "Jonathan", 0 },
		{ "Alex", 1 },
		{ "Lilian", 2 },
		{ "Jorang", 3 },
		{ "Jojo", 4 },
        { "None", 5 },
	};
}
