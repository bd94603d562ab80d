/*
 * Declares the byte-sized device and social-login kinds and the StatusCode result codes.
 * StatusCode is grouped by ranges: general and request-validation codes below 100, player and
 * handler codes from 100, feature ranges at 500, 600, 700 and 800, and game-state codes from 9100.
 * The enums hold no logic, so their numbers are their whole meaning and must stay stable.
 */
using UnityEngine;
using JsonFx;
using JsonFx.Json;

namespace ObriTro
{
	/// <summary>
	/// Members have no explicit numbers, so UNKNOWN is 0 and EMULATOR is 3. Inserting or reordering
	/// a member shifts every value after it.
	/// </summary>
	public enum TYPE_DEVICE : byte
	{
		UNKNOWN,
		IOS , 
		ANDROID ,
		EMULATOR
	}

	/// <summary>
	/// The numbering is implicit here too: UNKNOWN 0, FACEBOOK 1, GAMECENTER 2, and UNKNOWN is also
	/// the default value.
	/// </summary>
	public enum TYPE_SOCIAL : byte 
	{
		UNKNOWN , 
		FACEBOOK , 
		GAMECENTER 
	}

	public enum StatusCode
	{
		// General codes.
		UNKNOWN							 = -1,
		/// <summary>
		/// SUCCESS is 0, so a default StatusCode reads as success rather than as UNKNOWN (-1).
		/// </summary>
		SUCCESS                          = 0,
		/// <summary>
		/// Forbidden is listed with the general codes, but its value of 403 falls between
		/// FRIEND_NOT_EXIST at 200 and the 500 range.
		/// </summary>
		Forbidden                = 403,

		MAINTANCE_MODE                   = 5,
		ARENA_MAINTENANCE_MODE			 = 6,

		BAD_PARAMETER                    = 10,		

		BAD_INPUT                        = 11,
		MISSING_OR_WRONG_DEFAULT_DATA    = 12,
		MISSING_CHECKSUM                 = 13,
		MISSING_OR_WRONG_FILES_VERSIONS  = 14,
		CHECKSUM_MISSMATCH               = 15,
        WRONG_BODY                       = 16,

		MISSING_TOKEN					= 20,
        MISSING_PLAYER_KEY               = 21,
        MISSING_CLIENT_VERSION           = 22,
        MISSING_DEVICE_TYPE              = 23,
        MISSING_CLIENT_TIME              = 24,
        MISSING_SERVER_IDENTIFIER        = 25,
        MISSING_PUBLISHER_ID             = 26,
        MISSING_SESSION_TOKEN             = 27,    
        INVALID_SESSION_TOKEN             = 28,   

        /// SYSTEM ERRORS
        REDIS_CONNECTION_ERROR           = 50,

		// Handler codes.
		INVALID_GAME_USER                = 100,
		BELRENEX_LIVE_NOT_AVAILABLE           = 101,
		LOGIN_FAIL                       = 102,

        //00103 - Player table.
        PLAYER_NOT_FOUND                 = 103,
        MISSING_PLAYER_EXP               = 104,
        MISSING_PLAYER_LEVEL             = 105,
        MISSING_PLAYER_PRIMARY_CURRENCY  = 106,
        MISSING_PLAYER_RESOURCES         = 107,
        INVALID_PLAYER_KEY               = 108,
        MISSING_PLAYER_SOCIAL_TYPE       = 109,
        MISSING_PLAYER_SOCIAL_ID         = 110,
        MISSING_NAME                     = 111,

        //00121 - Achievement Table
     
         ACHIEVEMENT_ALREADY_CLAIMED = 121,


        PLAYING_FROM_OTHER_DEVICE           = 150,
        SOCIAL_MAPPING_NOT_FOUND            = 151,
        SOCIAL_ALREADY_BOUND                = 152,
        PLAYER_IS_BLOCKED                   = 153,


        //00200 - Friends
        FRIEND_NOT_EXIST                 = 200,
        
        //00500-599 - Gamehandler
        
        INVALID_FORMATION                = 500,
        NO_MASTER_DATA_FOUND             = 501,
        USER_PASSWORD_MISMATCH           = 510,
        USERNAME_ALREADY_EXISTS          = 511,
        ALREADY_LIKED_POST               = 512,
        DEVICE_ALREADY_REGISTERED        = 513,

        //00600- 699
        INVALID_ARENA_ENERGY             = 600,
        INVALID_ARENA_BATTLE             = 601,
        ARENA_ENERGY_REFILL_LIMIT_REACHED= 602,
        QUEST_ENERGY_REFILL_LIMIT_REACHED= 675,

        //000700 - 800 GACHA
        EVENT_EXPIRED                   = 700,
        EVENT_RETRY_LIMIT_REACHED       = 702,

    
		// Payment codes.
        NOT_ENOUGH_GEMS					= 800,

        INBOX_MSG_ALREADY_CLAIMED       = 904,

        /// codes supplied by GameState
           
        // 09100 errors - GameLoader.
        GAME_LOADER_NOT_CONFIGURED= 9100,

        // 09101 errors - GameState.
        GAME_STATE_NOT_LOADED          = 9101,
        META_DATA_NOT_LOADED           = 9102,
        FORCE_UPDATE                   = 9103,
        PROMPT_UPDATE                  = 9104,
        CONNECTION_PROBLEM             = 9105,
        GAME_STATE_PLAYER_KEY_MISMATCH = 9106,
        GAME_STATE_RESET               = 9107,

        //others
        UNKNOW_ERROR                 =  9999
	}
}
