/*
 * Field-only classes for the data part of the game server's replies (HttpResponse.GetDecodedResponse),
 * read with JsonReader.Deserialize. Each M* class is one reply; its lists hold the Json* rows. The
 * field names are the JSON keys. Times are Unix seconds. Lists are sent empty, never left out, and
 * texts the callers compare with "" (avatar_url, quote) are sent as "" rather than null.
 */
using System.Collections.Generic;

/// <summary>
/// A page of threads (thread lists, search, my threads); credit is what the request earned.
/// </summary>
public sealed class MThreadData
{
    public List<JsonThreadDataDecoder> thread_data;
    public List<JsonThreadDataDecoder> pinned_data;
    public List<JsonCreditData> credit;
}

public sealed class JsonThreadDataDecoder
{
    public int tid;
    public string subject;
    public string message;
    /// <summary>
    /// URL of the thread's picture.
    /// </summary>
    public string image;
    public int views;
}

/// <summary>
/// A page of a thread's posts, or of the player's own posts.
/// </summary>
public sealed class MThreadCommentsData
{
    public List<JsonThreadCommentsData> post_data;
}

public sealed class JsonThreadCommentsData
{
    public int pid;
    public int tid;
    public int authorid;
    public string author;
    public string avatar_url;
    /// <summary>
    /// BBCode; an [attach]aid[/attach] tag points into attachment_data.
    /// </summary>
    public string message;
    public long date;
    public int likes;
    public List<JsonAttachmentData> attachment_data;
}

public sealed class JsonAttachmentData
{
    public int aid;
    /// <summary>
    /// URL of the attached picture.
    /// </summary>
    public string attachment;
}

/// <summary>
/// What a reply earned: regular credit and mission credit.
/// </summary>
public sealed class MCreditData
{
    public List<JsonCreditData> credit;
    public List<JsonCreditData> mission;
}

public sealed class JsonCreditData
{
    public int amount;
    public string reason;
    /// <summary>
    /// The new group title when the credit promoted the user, otherwise "".
    /// </summary>
    public string userpromoted;
}

public sealed class JsonForumListData
{
    public int fid;
    public string name;
}

/// <summary>
/// The missions the player has completed.
/// </summary>
public sealed class MMissionData
{
    public List<JsonMissionData> mytask_data;
}

public sealed class JsonMissionData
{
    public int taskid;
}

public sealed class MFavoriteData
{
    public List<JsonFavoriteData> favorite_data;
}

/// <summary>
/// One favourite; thread_data holds the favourite thread.
/// </summary>
public sealed class JsonFavoriteData
{
    public int favid;
    public List<JsonThreadDataDecoder> thread_data;
}

/// <summary>
/// A page of a message board.
/// </summary>
public sealed class MCommentURLData
{
    public List<JsonCommentData> comment_data;
}

public sealed class JsonCommentData
{
    public int cid;
    public int authorid;
    public string author;
    public string avatar_url;
    public string message;
    /// <summary>
    /// The text this comment answers, shown above it; "" when none.
    /// </summary>
    public string quote;
    public int date;
}

/// <summary>
/// A page of a mood wall.
/// </summary>
public sealed class MDoURLData
{
    public List<JsonDoData> do_data;
}

public sealed class JsonDoData
{
    public int doid;
    public string username;
    public string avatar_url;
    public string message;
    public int dateline;
}

public sealed class MVideoData
{
    public List<JsonVideoData> videocache_data;
}

public sealed class JsonVideoData
{
    public int vid;
    public int tid;
    public string author;
    public string subject;
    public string video_url;
    public string image_url;
}

/// <summary>
/// Another user's profile: one row, or none when the user is unknown.
/// </summary>
public sealed class MUserData
{
    public List<PlayerData> user_data;
}

public sealed class MMatchMakingData
{
    public List<JsonMatchMakingData> match_making_data;
}

public sealed class JsonMatchMakingData
{
    public int uid;
    public string username;
    public string avatar_url;
}

/// <summary>
/// The free key's state: one row.
/// </summary>
public sealed class MClaimKeyData
{
    public List<JsonClaimKeyData> claim_data;
}

public sealed class JsonClaimKeyData
{
    /// <summary>
    /// Check: a free key can be claimed now (24 hours after the last claim); claim: one was given.
    /// </summary>
    public bool If_Applicable;
    /// <summary>
    /// Server time; current_timestamp and CurrTimeStamp hold the same value.
    /// </summary>
    public int current_timestamp;
    public int CurrTimeStamp;
    /// <summary>
    /// Time of the last claim.
    /// </summary>
    public int ClaimTimeStamp;
}

/// <summary>
/// The newest diary content: one row, with version_timestamp 0 when the client is up to date.
/// </summary>
public sealed class MCheckUpdateData
{
    public List<JsonUpdateData> diary_update_data;
}

public sealed class JsonUpdateData
{
    public int version_timestamp;
    /// <summary>
    /// URL of the new diary database.
    /// </summary>
    public string file_link;
    public int server_timestamp;
}

namespace ObriTro.UI
{
    /// <summary>
    /// Which key request failed, for the retry popup.
    /// </summary>
    public enum AddKeyReponse
    {
        CLAIM_KEY_RESPONSE,
        CHECK_CLAIM_KEY_RESPONSE
    }
}
