/*
 * Maps readable C# identifiers to the sound cue name strings used across the game: lobby and menu
 * UI, slot spins and wins, purchases, and one group of cues per themed minigame. Nothing here
 * plays audio or loads assets. Callers read a field instead of repeating a literal, so a cue name
 * lives in one place. The fields are plain public static strings, not const or readonly, so
 * assigning one at runtime changes the value every later reader sees.
 */
using UnityEngine;

/// <summary>
/// Because the class is static it cannot be instantiated, and its fields are set by their
/// initializers before first use. They then hold those values for the life of the app domain unless
/// code reassigns them.
/// </summary>
public static class Sound
{
	//
	// Game
	//
	public static string ButtonClick = "ui_click01";
	public static string ButtonPress = "ui_press";							//pressed effect
	public static string ButtonRelease = "ui_release";						//released effect
	public static string ButtonSwoosh = "ui_swoosh";						//releasedfrom top bar
    
	/// <summary>
	/// The seven button and layer values are the only ones that start with ui_; every value from
	/// LobbyAmbient on uses a different style.
	/// </summary>
	public static string LayerSlide = "ui_slide";							//slide effect
	public static string LayerOpen = "ui_open";								//open effect
	public static string LayerClose = "ui_close";							//close effect

	public static string LobbyAmbient = "Lobby_Ambient_Sound";				//bg music
	public static string MachineSlide = "Machine_Slide";					//machine lobby enter play
	public static string LobbyToGame = "Click_Play_Button";					//game lobby → result machine

	public static string AdjustBetDown = "Adjust_Bet_Down";
	public static string AdjustBetUp = "Adjust_Bet_Up";
	public static string AdjustLinesDown = "Adjust_Lines_Down";
	public static string AdjustLinesUp = "Adjust_Lines_Up";

	public static string ConfirmLine = "Confirm_Line";						//Sets
	public static string ConfirmBet = "Confirm_Bet";						//Sets

	public static string Levelup = "Player_Level_Up";						//Player Level
	public static string LevelupBGM = "Player_Level_Up_ambience_Lp";		//Player Level
	public static string LevelupUnlockLine = "Player_Level_Up_Lines";		//Player Level
	public static string JackPotBGM = "Jackpot_sfx";						//JackPot

	public static string StartScene = "Jingle_Intro";							//start scene

	public static string PurchaseBoost = "Purchase_of_Boost";				//Buy window
	public static string PurchaseDiamond = "Purchase_of_Boost";				//Shop window
	public static string PurchaseGold = "Purchase_of_gold_coins";			//Shop window
	public static string SendGift = "Send_Gift";							//Friend Gifts
	public static string CollectGift = "Collect_Gift";						//Friend Gifts
	public static string PlayerProfile = "Player_Profile_Opens";			//Player Profile

	public static string SurpriseBox = "Surprise_Box";						//Surprise Box1
	public static string SurpriseBoxRattle = "Surprise_Box_rattle";			//Surprise Box2

	public static string PressSpinButton = "Press_Spin";					//Spin botton
	public static string StripStop = "Wheels_Stop";							//Wheels Stop,per SpinStopEach30ms
	/// <summary>
	/// The three win fields step up one size from the wording of their values. NormalWin holds
	/// "Win_Small", BigWin holds "Win_Medium" and SuperWin holds "Win_Big", so match on the value,
	/// not the field name, when pairing a field with a cue.
	/// </summary>
	public static string NormalWin = "Win_Small";							//Win win10 to win2 and free spin win10 to win2 
	public static string BigWin = "Win_Medium";								//win3 and free spin win3
	public static string SuperWin = "Win_Big";								//win1 and free spin win1
	/// <summary>
	/// FreeSpin is a composite format string, not a finished cue name, and must go through
	/// string.Format first. For example, string.Format(Sound.FreeSpin, 3) gives "FreeSpin_03". The
	/// 0 before the placeholder is literal, so an argument of 12 gives "FreeSpin_012".
	/// </summary>
	public static string FreeSpin = "FreeSpin_0{0}";						//per FreeSpin per game 
	public static string MachineIntro = "Intro";							//result machine Intro
	public static string RunningWon = "Coins_counting_up"; 					//win state 3, running up coins value
	/// <summary>
	/// The spaces and parentheses in this value are part of the cue name itself.
	/// </summary>
	public static string FlyWon = "Coins_fly_up_(play once)";				//win state 3, fly coins to value

	public static string BonusTrigger = "Bonus_game_Trigger";				//bonus trigger
	public static string FreeSpinResult = "FREESPIN_RESULT";				//freespin result

	public static string FreeSpinTrigger = "Free_Spin_Trigger";				//freespin trigger
	public static string FreeSpinTriggerAlarm = "Free_Spin_Trigger_Alarm";	//freespin trigger alarm

	public static string DailySpinSpinning = "SpinWheel_Spin_single_click"; //daily spin wheel
	public static string DailySpinCeleberation = "Wheel_of_wealth_Jingle";  //daily spin wheel
	public static string GeneralSparkle = "Generic_Sparkle"; 				//daily spin wheel
	public static string FreeSpinJingle = "FREE_SPIN_Jingle"; 				//free spin jingle

    public static string BonusGameJingle = "BONUS_GAME_Jingle";             //bonus game jingle

    public static string DrumRoll = "Drum_roll"; 							//Drum_roll
	public static string FiveOfAKind = "5_of_a_kind";						//sfx audio

	/// <summary>
	/// From here on, each block shares a short prefix that appears in both the field names and the
	/// values (WK11_, GG_, FJ_, DS_ and so on). Many of these values mention a minigame. A new cue
	/// for an existing block should keep that block's prefix in both places.
	/// </summary>
	public static string WK11_TextIn = "WK11-minigame_text_slide-in";
	public static string WK11_MultiplierIn = "WK11-minigame_mulitplier_fly-in";
	public static string WK11_NextRound = "WK11-minigame_next_round_progress";
	public static string WK11_BonusResultTitle = "WK11_Bonus_Game_result_1";
	public static string WK11_BonusResultRound = "WK11_Bonus_Game_result_2";
	public static string WK11_BonusResultNumber = "WK11_Bonus_Game_result_3";

	/// <summary>
	/// Some GG_ cues come in numbered pairs (Ambience1/2, Result1/2) whose values differ only in
	/// the trailing number. The field number and the value number agree for each pair.
	/// </summary>
	public static string GG_DiceRoll = "GG_Dice_roll";
	public static string GG_Earthquake = "GG_Earthquake_rumble";
	public static string GG_Ambience1 = "GG_Minigame_Background_ambience_01_Lp";
	public static string GG_Ambience2 = "GG_Minigame_Background_ambience_02_Lp";
	public static string GG_Result1 = "GG_Minigame_final_result_1";
	public static string GG_Result2 = "GG_Minigame_final_result_2";
	public static string GG_Intro1 = "GG_Minigame_Intro_animation_1";
	public static string GG_Instruction = "GG_Minigame_Play_Instruction";
	public static string GG_DiceResult = "GG_Minigame_roll_dice_result";
	public static string GG_Lightning = "GG_Minigame_roll_lightning";
	public static string GG_PairMatch = "GG_Pair_match";
	public static string GG_EruptsInBG = "GG_Volcano_erupts_in_background";

	public static string FJ_TouchMeTrigger = "FJ_TOUCH_ME_trigger";
	public static string FJ_RevealMultiplier = "FJ_REVEAL_MULTIPLIER";
	public static string FJ_GameStart = "FJ_BONUS_GAME_Start";

	/// <summary>
	/// DS_ cues are split into rounds 1 to 3. The fields named ...Fail hold values ending in
	/// "Result_Small", not in a word for failure. Round 2 values use spaces where rounds 1 and 3
	/// use underscores, so the three rounds cannot be built from one template.
	/// </summary>
	public static string DS_Transition = "DS_Minigame_Transition";
	public static string DS_Round1RadarPing = "DS_Round_1_Radar_Ping";
	public static string DS_Round1NextRound = "DS_Round_1_Result_Next_Round_Success";
	public static string DS_Round1Fail = "DS_Round_1_Result_Small";
	public static string DS_Round1Ambient = "DS_Round_1_Ambient_BG_sound";
	public static string DS_Round2TapDiver = "DS_Round_2_Diver_Selection";
	public static string DS_Round2DiverGoDown = "DS_Round_2_Diver_goes_down";
	public static string DS_Round2NextRound = "DS_Round_2_Result Next Round Success";
	public static string DS_Round2Fail = "DS_Round_2_Result Small";
	public static string DS_Round2Ambient = "DS_Round_2_Ambient_BG_sound";
	public static string DS_Round3OpenChest = "DS_Round_3_Chest_Opening";
	public static string DS_Round3Result = "DS_Round_3_Result_Finish";
	public static string DS_Round3Fail = "DS_Round_3_Result_Small";
	public static string DS_Round3Ambient = "DS_Round_3_Ambient_BG_sound";

	public static string OG_Transition = "OG_Minigame_Transition";
	public static string OG_TileBounce = "OG_Mahjong_Tile_Bounce";
	public static string OG_ResultRevelation = "OG_Result_Revelation";
	public static string OG_Shuffle = "OG_Mahjong_Shuffle";
	public static string OG_RevealAll = "OG_Reveal_all_Mahjong_Tiles";
	public static string OG_SelectedMahjong = "OG_Selected_Mahjong";

	public static string S7_Transition = "S7_Minigame_Transition";
	public static string S7_RoundIntro = "S7_Minigame_Round_Intro";
	public static string S7_CardReveal = "S7_Minigame_Card_Reveal";
	public static string S7_CardShuffle = "S7_Minigame_card_shuffle_sound";

	public static string MF_IntroRopesFlying = "MF_Minigame_Intro_Ropes_flying_in";
	public static string MF_IntroPinatasFlying = "MF_Minigame_Intro_Pinatas_flying in";
	public static string MF_PinataSelection = "MF_Pinata_Selection";
	public static string MF_Whack = "MF_Whack_1";
	public static string MF_Breaking = "MF_Pinata_breaking";

	/// <summary>
	/// Three SS_ values differ only in their trailing number, "soundfx_01" to "soundfx_03". Only
	/// the field names tell them apart, so keep each field paired with its number.
	/// </summary>
	public static string SS_Belt = "SS_Conveyor_Belt";
	public static string SS_StompingFeet = "SS_Sumo_wrestler_soundfx_01";
	public static string SS_Punches = "SS_Sumo_wrestler_soundfx_02";
	public static string SS_Removing = "SS_Sumo_wrestler_soundfx_03";
	public static string SS_EbiDancing = "SS_Referee_Dancing";
	public static string SS_Result = "SS_Mini_Game_Result";

	public static string HF_SheepScuffle = "HF_Sheep_Scuffle";
	public static string HF_SheepStrip = "HF_Sheep_strip_sound";
	public static string HF_Yelp = "HF_Sheep_yelp";

	/// <summary>
	/// WOTW_ follows the same per-round layout as DS_, with Fail fields holding "Result_Small"
	/// values. It has an ambient cue only for round 2, and its round 2 success value has a space
	/// after "Round_2".
	/// </summary>
	public static string WOTW_Transition = "WOTW_Minigame_Transition";
	public static string WOTW_Round1Select = "WOTW_Round_1_Select_Destination";
	public static string WOTW_Round1NextRound = "WOTW_Round_1_Result_Next_Round_Success";
	public static string WOTW_Round1Fail = "WOTW_Round_1_Result_Small";
	public static string WOTW_Round2Flipping = "WOTW_Round_2_Departure_Chart_Selection";
	public static string WOTW_Round2NextRound = "WOTW_Round_2 Result_Next_Round_Success";
	public static string WOTW_Round2Fail = "WOTW_Round_2_Result_Small";
	public static string WOTW_Round2Ambient = "WOTW_Round_2_Ambient_BG_sound";
	public static string WOTW_Round3Stamp = "WOTW_Round_3_Passport_Stamp";
	public static string WOTW_Round3Result = "WOTW_Round_3_Result_Finish";

	public static string D_Transition = "D_Minigame_Transition";
	public static string D_OviraptorScreech = "D_Oviraptor_screech";
	public static string D_EggCrack = "D_Egg_crack";
	public static string D_DinosaurBabyScreech = "D_Dinosaur_baby_screech";
	public static string D_Ambient = "D_ambient_jungle_waterfall";

	public static string FG_Ambient = "FG_Garden ambient sound";
	public static string FG_MultiplierShow = "FG_Mulitplier_received";
	public static string FG_PlantBloom = "FG_plant_bloom";
	public static string FG_SelectPot = "FG_Select_pot";
	public static string FG_WaterFX = "FG_water_sfx";

	public static string HSD_BettingSlipSlider = "HSD_Betting_Slip_slide";
	public static string HSD_GatesOpen = "HSD_Gates_Open";
	public static string HSD_HorsesGallop = "HSD_Horse_Gallop";
	public static string HSD_Intro = "HSD_mini-game_intro_song";
	public static string HSD_PickHorse = "HSD_Pick_Horse";
	public static string HSD_RaceEndLose = "HSD_Race_End_Lose";
	public static string HSD_RaceEndWin = "HSD_Race_End_Win";
	public static string HSD_RaceStart = "HSD_Race_Start";
	public static string HSD_CrowdCheer = "HSD_Crowd_Cheer";
	public static string HSD_RaceEndBigWin = "HSD_Race_End_BIG_WIN";
	public static string HSD_Umpire = "HSD_Umpire";											//voice

	/// <summary>
	/// Each H_ and H2_ field name repeats its value exactly, with one exception: H2_Trick_or_treat
	/// holds a value with spaces instead of underscores.
	/// </summary>
	public static string H_Ambiant_Sound = "H_Ambiant_Sound";
	public static string H_Bonus_Game_Transition = "H_Bonus_Game_Transition";
	public static string H_Bubbly_Spell = "H_Bubbly_Spell";
	public static string H_Cauldron_Splash = "H_Cauldron_Splash";
	public static string H_Selecting_Ingredient_01 = "H_Selecting_Ingredient_01";
	public static string H_Selecting_Ingredient_02 = "H_Selecting_Ingredient_02";
	public static string H_Wsh_Bonus_Smoke = "H_Wsh_Bonus_Smoke";
	public static string H_Wsh_Multipliers = "H_Wsh_Multipliers";							//Witch on Hire

	public static string H2_Ambient_Sound = "H2_Ambient_Sound";
	public static string H2_Bonus_Game_Transition = "H2_Bonus_Game_Transition";
	public static string H2_Candy_Pourring_Forth = "H2_Candy_Pourring_Forth";
	public static string H2_Dice_Roll = "H2_Dice_Roll";
	public static string H2_Game_Over = "H2_Game_Over";
	public static string H2_Ghost_Show_Up = "H2_Ghost_Show_Up";
	public static string H2_Spooky_Celebration_Sound = "H2_Spooky_Celebration_Sound";
	public static string H2_Sumbie_Footsteps = "H2_Sumbie_Footsteps";
	public static string H2_Trick_or_treat = "H2_Trick or treat";							//Trick or treat voice

	/// <summary>
	/// CNY_ field names match their values except CNY_Bonus_Revealed, whose value has a lowercase
	/// "revealed".
	/// </summary>
	public static string CNY_Bonus_Revealed = "CNY_Bonus_revealed";
	public static string CNY_Game_Appears = "CNY_Game_Appears";

	public static string CNY_Game_End = "CNY_Game_End";
	public static string CNY_Packets_Appears = "CNY_Packets_Appears";
	public static string CNY_Packets_Selection = "CNY_Packets_Selection";

	public static string CNY_Fuse = "CNY_Fuse";
	public static string CNY_Firecrackers = "CNY_Firecrackers";
}
