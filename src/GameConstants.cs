/*
 * Holds the game's fixed settings and user-facing text: key and ad counts, dialog titles, messages
 * and button labels, limits, credit labels, the database file name and a palette of colour hex
 * strings. Callers read the members directly. The const values are compiled into each caller, so
 * changing one means rebuilding the callers, while the two static fields are read at run time.
 */
using System;

public static class GameConstants
{  
    public const int hour_release = 15;

    //unity ads
    public const int buy_numkeys = 20;

    public const int ads_num = 1;
    public const int lock_animation_loop_num = 3;

    /// <summary>
    /// Ends with a space because a value is appended after it; the same holds for season_title and
    /// VIDEO_COUNTDOWN.
    /// </summary>
    public const string next_entry = "Next Entry in: ";
    public const string stay_tuned = "Kindly wait for our next update.";

    // Network Error
    public const string network_error_title = "Network Error";
    public const string network_error_message = "Check your network connection and try again.";
    public const string network_error_message_dlc = "DLC needed to continue. Check your network connection.";
    public const string retry = "Retry";
    
    // Update Needed
    public const string update_title = "Update Needed";
    public const string update_message = "Please wait for our next update.";

	public const string okay = "Okay";  
    
	public const string confirm_title = "Confirm your request";
	public const string confirm_message = "Are you sure you want to buy this?";
	public const string yes = "Yes";
	public const string no = "No";

    public const string close = "Close";

    public const string season_title = "Season ";
    public const string season_description = "Description";

    public const string SECURITY_SALT = "<SECURITY_SALT>";

    public const string ENCRYPTION_SALT = "<ENCRYPTION_SALT>";

	public const string GOOGLE_LICENSE_KEY = "<GOOGLE_LICENSE_KEY>";

	public const string UNITY_ADS_KEY = "<UNITY_ADS_KEY>";

    public const int update_postLimit = 10;
    public const int thread_Limit = 10;
    public const int video_limit = 10;

    /// <summary>
    /// Chinese-language labels, one for each credit action.
    /// </summary>
    public const string CREDIT_SEARCH = "搜索";
    public const string CREDIT_REPLY = "回复帖子";
    public const string CREDIT_DAYLOGIN = "每日登入";
    public const string CREDIT_POST = "发表帖子";


	#region Ads
	public const string NO_VIDEO = "No More Video";
	public const string VIDEO_SUCCESS = "Video Finished";
	public const string VIDEO_CANCELLED = "Video Cancelled";
	public const string VIDEO_FAILED = "Video Failed";
	public const string VIDEO_COUNTDOWN = "Next video in: ";

    public const int CALENDAR_YEAR = 2016;
	public const string VIDEO_DESC = "Watch Video and Get 1 Free Key!";
	public const string KEYS_BOUGHT = "20 Keys bought!";
    public const string UNLI_KEYS_BOUGHT = "Thank you for supporting The Diary! Your unlimited keys have been added! Have fun reading!";
    #endregion

	#region InAppPurchase
	public  const string ENTRY_LOCKED = "Entry Locked";
	public  const string ENTRY_LOCKED_DESC = "This entry is locked. You need a key to read it.";
    public  const string INAPP_TITLE = "In App Purchase";
    public const string REWARDADS_TITLE = "REWARD ADS";
    public const string REWARDADS_TRYAGAIN = "TRY AGAIN LATER";
	#endregion

	#region Database
	/// <summary>
	/// Static but not readonly, so any code can reassign the file name at run time.
	/// </summary>
	public static String SQLITE_DB_FILE_NAME = "diary.sq";
	#endregion

    /// <summary>
    /// Five colours, each written as eight hex digits; the array reference is readonly but its
    /// elements are not, so callers can still overwrite entries.
    /// </summary>
    public static readonly string[] GAME_COLORS = new string[5]{
        /*PINK*/"F9806CFF",
        /*RED*/"E75278FF",
        /*DARK PINK*/"D93889FF",
        /*PURPLE*/"B37296FF",
        /*BLUE*/"5BC6B7FF"
    };
}
