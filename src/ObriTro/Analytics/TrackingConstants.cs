/*
 * Declares the fixed values used for analytics tracking. Four numbered enums classify the area,
 * the item kind, how a resource was earned or spent, and which resource moved. String constants
 * name the tracked events. The code holds no state or logic.
 */
namespace ObriTro.Analytics
{
    /// <summary>
    /// All constants used for tracking should be written here
    /// </summary>
    public static class TrackingConstants
    {
          /// <summary>
          /// Every member has an explicit number starting at 1, so reordering members keeps their
          /// values, and the default value 0 has no name.
          /// </summary>
          public enum AREA
        {
          	DAILY_LOGIN = 1,
            MISSION = 2,
            GACHA = 3,
            DUNGEON = 4,
            INBOX = 5,
            BUNDLE = 6,
            UNITS = 7,
            VILLAGE = 8,
            ACHIEVEMENT = 9,
            ARENA = 10
      }

      public enum ITEM_TYPE
    {
      CONSUMABLE = 1, 
      WEAPON = 2,
      ARMOUR = 3,
      ACCESSORIES = 4,
      MATERIAL = 5
     }

      /// <summary>
      /// EARN_EVENT.INBOX and AREA.INBOX are both 5. They belong to separate enum types, so they
      /// cannot be compared directly without a cast.
      /// </summary>
      public enum EARN_EVENT
        {
          PURCHASE_PRISMS = 1,
          BATTLE = 2, 
          EVENT_BATTLE = 3,
          MISSION_LOG = 4, 
          INBOX = 5,
          BUNDLE = 6,
          UNIT_SALE = 7, 
          TUTORIAL = 8,
          CODE_REDEMPTION = 9,
          BUILDING_TAPPED = 10,
          ACHIEVEMENTS = 11,
          GACHA = 12
        }

      public enum SPEND_EVENT
        {
          EXTEND_FRIEND_LIST = 1, 
          EXTEND_UNIT_INVENTORY = 2,
          RETRY_BATTLE = 3,
          HERO_POWER_UP_PURCHASE = 4,
          RESTORE_STAMINA=5,
          EXPAND_INVENTORY_SLOTS =6,
          ENHANCE_UNIT = 7,
          EVOLVE_UNIT = 8, 
          SOCIAL_GACHA = 9,
          PREMIUM_GACHA = 10,
          BUNDLE = 11,
          RESTORE_ENERGY = 12,
          SHOP_PURCHASE = 13,
          SHOP_REFRESH = 14,
          CRAFT = 15,
          GACHA_NORMAL = 16 ,
		  GACHA_PREMIUM = 17 ,
	      GACHA_VIP = 18,
	      UNIT_SKILL = 19,
	      UNIT_PROMO = 20,
	      UNIT_EVOLVE = 21,
	      UNIT_SHARD_SUMMON = 22,
          STAMINA = 23,
          GOLD = 24,
          /// <summary>
          /// A new member added after EVENTS without a number would get 26.
          /// </summary>
          EVENTS = 25
        }

          public enum RESOURCE_TYPE
        {
          PREMIUM_CURRENCY = 1,
          GOLD = 2, 
          SOCIAL_POINTS = 3, 
          ARENA_POINTS = 4,
          SHARD = 5,
	      PASS = 6
        }
        /// <summary>
        /// These are C# const strings, so their text is copied into each calling assembly at build
        /// time. A changed value only takes effect in assemblies that are rebuilt.
        /// </summary>
        public const string INSTALL = "new_install";
        public const string LOGIN = "login"; 
        public const string TUTORIAL = "tutorial"; 

		public const string PLAYER_LEVEL  = "player_level_ups";
        public const string SPENDING = "spendings";
        public const string UNITS = "units";
	    public const string UNIT_EVOLUTION = "units_evolution";
		public const string UNIT_FUSION = "units_fusion";
		
        public const string MISSION_ENTER = "mission_enter";
        public const string MISSION_EXIT = "mission_exit";
	    public const string ITEMS = "items";
        public const string VIEW_COUNT = "clicks_count";
        public const string CRAFTING = "crafting";
        public const string UNIT_EQUIPMENT  = "equ_unit_attach";
        public const string BUILDING_UPGRADE  = "building_upgrades";
        public const string PAYMENT  = "payment";
	}
}
