/*
 * The game's callback type: any number of loosely typed arguments, invoked through InvokeEvent so that
 * an unset callback is skipped.
 */
public delegate void BELRENEXAction(params object[] param);

public static class BELRENEXActionExtensions
{
	/// <summary>
	/// Calls the action with the given arguments; does nothing when no handler is set.
	/// </summary>
	public static void InvokeEvent(this BELRENEXAction action, params object[] param)
	{
		if (action != null)
		{
			action(param);
		}
	}
}
