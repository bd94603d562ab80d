/*
 * Holds the device and session fields sent with server requests and flattens them into a
 * string-keyed dictionary on each call. The constructor takes the device token from Unity's device
 * identifier, and SetClientValues copies client identity from another instance.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class GB_DEFAULT
{
    public byte device_type;
    public byte language;
    public string player_key;
    public string server_identifier;

    public string publisher_id;
    public string account_type;
    public string client_version;

    private string device_token;
    private double client_time;

    public GB_DEFAULT()
    {
        //基本訊息
        device_token = SystemInfo.deviceUniqueIdentifier;
        device_type = 2;
    }

    /// <summary>
    /// client_time is stamped fresh from CurrentTimeStamp on each call. player_key is never sent,
    /// server_identifier only when non-null, and config adds game_configs.
    /// </summary>
    public Dictionary<string, object> toDictionary(bool config)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("device_type", device_type);
        dictionary.Add("language", language);
        dictionary.Add("device_token", device_token);
        dictionary.Add("client_time", ObriTro.ObriTroUtilities.CurrentTimeStamp());

        dictionary.Add("publisher_id", publisher_id);
        dictionary.Add("account_type", account_type);
        dictionary.Add("client_version", client_version);

        if (server_identifier != null)
        {
            dictionary.Add("server_identifier", server_identifier);
        }

        if (config)
        {
            dictionary.Add("game_configs", "1");
        }

        return dictionary;
    }

    /// <summary>
    /// Language, account type, player key and server identifier are left as they were.
    /// </summary>
    public void SetClientValues(GB_DEFAULT gbDefault)
    {
        device_token = gbDefault.device_token;
        device_type = gbDefault.device_type;

        publisher_id = gbDefault.publisher_id;
        client_version = gbDefault.client_version;
    }
}
