/// <summary>
/// Player status.
/// 	Store the static information and functionality
///		about the player
/// </summary>
public static class PlayerStatus
{
	/// <summary>
	/// Shared session state; SessionInvalid starts false and SessionId starts null.
	/// </summary>
	public static string SessionId { get; set; }
	public static bool SessionInvalid { get; set; }
}
