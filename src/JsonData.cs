/*
 * Field-only data classes for server replies and one request: configuration, login results with
 * nested player data, a social-account mapping, storage credentials and a live-service reply. They
 * hold no logic, and every field is public and mutable.
 */
using System.Collections.Generic;

public sealed class ConfigData
{
    public int _id;
    public string localization_file_name;
    public string dlc_base_url;
    public int game_state_upload_delta;
    public int logs_upload_delta;
    public string live_version;
    public string cognito_pool_id;
    public string languages;
}

/// <summary>
/// The lists and player_data stay null unless the reply fills them, so readers should check before
/// iterating.
/// </summary>
public sealed class LoginResponse
{
    public string server_identifier;
    public string player_key;
    public string player_token;
    public string session_token;

    public List<string> advert_data;
    public List<JsonForumListData> forum_data;
    public List<JsonCreditData> credit;

    public PlayerData player_data;
}

public sealed class PlayerData
{
    public string username;
    public string grouptitle;
    public int thread_count;
    public int post_count;
    public int credits;
    public string avatar_url;
    public int groupid;
    public int favorite_count;
}

public sealed class MapSocialRequest
{
    public string name;
    public string social_id;
    /// <summary>
    /// Uses the TYPE_SOCIAL enum rather than a string, so the value must be one of its members.
    /// </summary>
    public ObriTro.TYPE_SOCIAL social_type;
}

/// <summary>
/// Holds temporary storage access keys together with the session token and target bucket path.
/// </summary>
public sealed class S3CredentialsResponse
{
    public string access_key;
    public string secret_key;
    public string session_token;
    public string region;
    public string bucket_name;
    public string save_path;
    public long expire_time;
}

public sealed class BELRENEXLiveResponse
{
    public string status;
    public string info;
    public int status_no;
    public string token;
    public string game_user_id;
}
