/*
 * The start-up contract: GameLoader reports its steps to an IGameLoader (SceneStarter), and loads
 * the player of a save slot through an IGameState (GamePlayerHandler).
 */
namespace ObriTro
{
    /// <summary>
    /// The start-up steps, in order; None (0) until the first step.
    /// </summary>
    public enum GameLoadingStatus
    {
        None,
        Configured,
        GetTime,
        Login,
        Connect,
        Connected_As_Guest,
        Connected_As_FB_User,
        Fetched_User_Data
    }

    public interface IGameLoader
    {
        string GetClientAppKey();
        string GetLogType();
        string GetGameServerBaseUrl();
        void GameInitializingProgress(GameLoadingStatus status, int completedCount, int totalCount);
        void CurrentProgress(GameLoadingStatus status);
        void LoadingFailed(GameLoadingStatus lastStatus, ResponseStatus status);
        void ShowPopup(StatusCode code);
    }

    public interface IGameState
    {
        /// <summary>
        /// The saved player of the slot, or a new one when the slot is empty.
        /// </summary>
        Player GetPlayer(int slotID);
    }

    /// <summary>
    /// How the player's account was made; saved with the player as a number and sent to the game
    /// server by name (GB_DEFAULT.account_type).
    /// </summary>
    public enum AccountType
    {
        Guest,
        Registered
    }

    /// <summary>
    /// The kind of error an error popup reports.
    /// </summary>
    public enum GameErrorType
    {
        None,
        Network
    }
}
