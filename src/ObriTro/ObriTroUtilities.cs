/*
 * Helpers shared by the server calls and the save code: the request bodies (game server: JSON;
 * account service: an escaped query string), time in Unix seconds, Base64, and local file checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using UnityEngine;
using BELRENEXMaha;

namespace ObriTro
{
    public static class ObriTroUtilities
    {
        private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string Platform
        {
            get
            {
#if UNITY_IPHONE
                return "ios";
#else
                return "android";
#endif
            }
        }

        public static string GameStateFileName()
        {
            return ObriTroConstants.GameStateFileName;
        }

        /// <summary>
        /// The folder ends with '/', as LocalPath's folders do.
        /// </summary>
        public static bool CheckForExists(string folderPath, string fileName)
        {
            return File.Exists(folderPath + fileName);
        }

        public static string EncodeBytesToBase64(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public static byte[] DecodeBase64String(string data)
        {
            return Convert.FromBase64String(data);
        }

        /// <summary>
        /// The JSON body of a game-server request: GB_DEFAULT's fields when addDefault (with
        /// game_configs "1" when addConfig, which asks for config_data in the reply), player_key
        /// when addPlayerKey and the player has one, then the call's own fields, which win on a
        /// clash.
        /// </summary>
        public static string GetPostData(Dictionary<string, object> data = null, bool addDefault = true, bool addPlayerKey = true, bool addConfig = false)
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            GB_DEFAULT gbDefault = Service.Get<GameStateManager>().m_GB_DEFAULT;
            if (addDefault)
            {
                foreach (KeyValuePair<string, object> pair in gbDefault.toDictionary(addConfig))
                {
                    body[pair.Key] = pair.Value;
                }
            }
            if (addPlayerKey && !string.IsNullOrEmpty(gbDefault.player_key))
            {
                body["player_key"] = gbDefault.player_key;
            }
            if (data != null)
            {
                foreach (KeyValuePair<string, object> pair in data)
                {
                    body[pair.Key] = pair.Value;
                }
            }
            return JsonWriter.Serialize(body);
        }

        /// <summary>
        /// Local time in Unix seconds, with fractions.
        /// </summary>
        public static double GetCurrentTime()
        {
            return (DateTime.UtcNow - s_epoch).TotalSeconds;
        }

        /// <summary>
        /// Local time in whole Unix seconds.
        /// </summary>
        public static long CurrentTimeStamp()
        {
            return (long)GetCurrentTime();
        }

        /// <summary>
        /// Server time minus local time in seconds, as the last GetTime reply gave it; 0 before any.
        /// </summary>
        public static int GetCurrentServerTimeDiff()
        {
            Player player = Service.Get<GameStateManager>().GamePlayer;
            return player == null ? 0 : player.server_time_difference;
        }

        public static DateTime ConvertFromUnixTimestamp(double timestamp)
        {
            return s_epoch.AddSeconds(timestamp);
        }

        public static bool IsNetworkNotAvailable()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Nothing reads the config back: GameLoader acts on the fields it needs itself.
        /// </summary>
        public static void setConfigData(ConfigData config)
        {
        }

        public static string GetNetwork(NetworkType network)
        {
            return network.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// The account-service token saved as JSON under the "BELRENEXAccessInfo" preference; empty
        /// when none is saved.
        /// </summary>
        public static Dictionary<string, object> GetBELRENEXAccessInfo()
        {
            string saved = PlayerPrefs.GetString("BELRENEXAccessInfo");
            if (string.IsNullOrEmpty(saved))
            {
                return new Dictionary<string, object>();
            }
            return JsonReader.Deserialize<Dictionary<string, object>>(saved);
        }

        /// <summary>
        /// A new dictionary on each call (callers add to it): the app key, the device, the platform
        /// and the saved access token when there is one.
        /// </summary>
        public static Dictionary<string, string> GetDeviceAndTokenParams()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("client_key", ObriTroDomain.ClientAppKey);
            args.Add("device_id", SystemInfo.deviceUniqueIdentifier);
            args.Add("platform", Platform);
            object token;
            if (GetBELRENEXAccessInfo().TryGetValue("BELRENEXAccessToken", out token) && token != null)
            {
                args.Add("access_token", token.ToString());
            }
            return args;
        }

        /// <summary>
        /// "a=1&b=x%20y": keys and values escaped, a null value sent as empty.
        /// </summary>
        public static string EscapeQueryStringFromDictionary(Dictionary<string, string> args)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in args)
            {
                pairs.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? string.Empty));
            }
            return string.Join("&", pairs.ToArray());
        }
    }
}
