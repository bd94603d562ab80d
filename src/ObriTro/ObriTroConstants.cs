/*
 * Client-wide settings: the ones GameLoader.Configure copies from the IGameLoader delegate, and the
 * names of the files the client keeps under LocalPath.
 */
namespace ObriTro
{
    public static class ObriTroConstants
    {
        public static string GameServerClientId = string.Empty;
        public static string LogType = string.Empty;

        public const string VersionInfoFileName = "version_info";
        /// <summary>
        /// The slot id is appended to it: slot 99 is saved as "game_state99".
        /// </summary>
        public const string GameStateFileName = "game_state";
    }
}
