/*
 * Holds the local player's profile, forum stats, credits, social currency and resources, and
 * converts them to and from the short-keyed dictionary that GameStateManager saves. Server
 * responses are merged in through processServerResponse, which takes the player key, the forum
 * list and the player data. Setters for forum counts, credits and group title mark the player
 * dirty so the save loop picks up the change, and they refresh MainControl when it exists. Level,
 * social currency and the time difference are stored as SecureInt and exposed as plain ints.
 */
using System;
using System.Collections.Generic;
using ObriTro;
namespace ObriTro
{
	public class Player
	{
		public string game_user_id;
		public string name;
		public AccountType account_type;
		public bool tutorial_complete;
		public int increase_max_inventory;
		public uint max_id;
		/// <summary>
		/// Read by GameStateManager's save loop; IsDirty wraps this same field.
		/// </summary>
		public bool is_dirty;
		/// <summary>
		/// When true, the save loop skips its dirty-check save.
		/// </summary>
		public bool isSaveDisable = false;
		public string server_identifier;
		public string social_id;
		public TYPE_SOCIAL social_type;
		public List<JsonForumListData> forum_data;
		//for BELRENEXLive
		public string username;
		public string grouptitle;
		public int thread_count;
		public int post_count;
		public int credits;
		public int groupid;
		public int favorites_count;
		public bool is_logged_in;
		public bool has_profile_pic;
		public string avatar_url;
		/// <summary>
		/// These SecureInt fields are set and read only through the casts in the int properties
		/// below.
		/// </summary>
		private SecureInt _level;
		SecureInt _social_currency;
		SecureInt _server_time_difference;
		double _server_time;
		public Dictionary<string, uint> resources;
		
		public Player()
		{
			isSaveDisable = false;
		}
		
		public Player (Dictionary<string, object> dictionary) : this (new DictionaryExtended (dictionary)) {
		}
		
		public Player (DictionaryExtended info) {
			FromDict (info);
		}


		
		public int level {
			get{ return (int)_level; } 
			set {
				_level = (SecureInt)value;
			}
		}
		
		public int social_currency {
			get{ return (int)_social_currency; } 
			set { _social_currency = (SecureInt)value;}
		}
		
		public int server_time_difference {
			get{ return (int)_server_time_difference; } 
			set { _server_time_difference = (SecureInt)value;}
		}
		
		/// <summary>
		/// Setting it also records the gap from local time. Example: a server time of 1000 with a
		/// local time of 990 stores a server_time_difference of 10, and the double is cut to an
		/// int.
		/// </summary>
		public double server_time {
			get{ return _server_time; } 
			set { 
				_server_time = value;
				
				double curTime = ObriTroUtilities.GetCurrentTime ();
				
				server_time_difference = (int)(server_time - curTime);
			}
		}
		
		/// <summary>
		/// Keys must match the ones FromDict reads. forum_data, is_dirty and isSaveDisable are not
		/// written, so they are lost after a save and reload.
		/// </summary>
		public virtual Dictionary<string, object> ToDict () {
			return new Dictionary<string, object>() {
				["gui"] = game_user_id,
				["nm"] = name,
				["at"] = (int)account_type,
				["tc"] = tutorial_complete,
				["lvl"] = level,
				["sc"] = social_currency,
				["imi"] = increase_max_inventory,
				["mi"] = max_id,
				["res"] = resources,
				["social_type"] = (int)social_type,
				["social_id"] = social_id,
				["server_id"]=server_identifier,
				["is_logged_in"]=is_logged_in,
				["has_profile_pic"]=has_profile_pic,
				["username"]=username,
				["grouptitle"]=grouptitle,
				["thread_count"]=thread_count,
				["post_count"]=post_count,
				["credits"]=credits,
				["groupid"]=groupid,
				["favorites_count"]=favorites_count,
				["avatar_url"]=avatar_url
			};
		}
		
		
		/// <summary>
		/// These forum counts and credits read as 0 while the player is not logged in, whatever
		/// value is stored.
		/// </summary>
		public int getThreadCount ()
		{
			if (is_logged_in) {
				return thread_count;
			}
			return 0;
		}

		public int getPostCount ()
		{
			if (is_logged_in) {
				return post_count;
			}
			return 0;
		}
		
		public int getCreditsCount ()
		{
			if (is_logged_in) {
				return credits;
			}
			return 0;
		}
		
		public int getFavoritesCount ()
		{
			if (is_logged_in) {
				return favorites_count;
			}
			return 0;
		}
		public void setFavoritesCount(int count)
		{
			favorites_count = count;
			IsDirty = true;
			if (MainControl.Instance != null) {
				MainControl.Instance.Init();
			}
		}
		public void setCreditsCount(int count)
		{
			credits = count;
			IsDirty = true;
			if (MainControl.Instance != null) {
				MainControl.Instance.Init();
			}
		}
		
		/// <summary>
		/// Uses only the first entry: its amount is shown in a toast, added to credits and saved,
		/// and then its promotion text is applied. An empty list does nothing, and a null list
		/// throws on Count.
		/// </summary>
		public void manageMissionCredit(List<JsonCreditData> jsonMissionData,int taskID)
		{
			if(jsonMissionData.Count != 0)
			{
				Service.Get<PopupService> ().ShowMissionToast (jsonMissionData[0].amount,taskID);
				
				setCreditsCount(credits + jsonMissionData[0].amount);
				RankChange(jsonMissionData[0].userpromoted);
				
			}
		}
		
		public void manageRegularCredit(List<JsonCreditData> jsonCreditData)
		{
			if(jsonCreditData.Count != 0)
			{
				Service.Get<PopupService> ().ShowCreditToast(jsonCreditData[0].amount,jsonCreditData[0].reason);
				
				setCreditsCount(credits + jsonCreditData[0].amount);
				RankChange(jsonCreditData[0].userpromoted);
				
			}
		}

		/// <summary>
		/// Empty text means no promotion; any other text is shown as a toast and becomes the group
		/// title.
		/// </summary>
		private void RankChange(string rankStatus) {
			if(rankStatus!=string.Empty)
			{
				Service.Get<PopupService> ().ShowToast (rankStatus);
				setGroupTitle(rankStatus);
			}
		}
		
		public void setPostCount(int count)
		{
			post_count = count;
			IsDirty = true;
			if (MainControl.Instance != null) {
				MainControl.Instance.Init();
			}
		}
		
		public void setThreadCount(int count)
		{
			thread_count = count;
			IsDirty = true;
			if (MainControl.Instance != null) {
				MainControl.Instance.Init();
			}
		}
		
		public void setGroupTitle(string usergrouptitle)
		{
			grouptitle = usergrouptitle;
			IsDirty = true;
			if (MainControl.Instance != null) {
				MainControl.Instance.Init();
			}
		}
		
        
		
		public virtual void FromDict (DictionaryExtended info) {
			game_user_id = info.Get<string>("gui");
			name = info.Get<string>("nm");
			account_type = (AccountType)info.Get<int>("at");
			tutorial_complete = info.Get<bool>("tc");
			level = info.Get<int> ("lvl");
			social_currency = info.Get<int> ("sc");
			increase_max_inventory = info.Get<int> ("imi");
			// Convert.ToUInt32 accepts whatever numeric type the dictionary holds for this value.
			max_id = Convert.ToUInt32 (info.Get<System.Object> ("mi"));
			
			Dictionary<string, object> metaResources = info.Get<Dictionary<string, object>> ("res");
			if (metaResources != null) {
				resources = new Dictionary<string, uint> ();
				foreach (KeyValuePair <string, object> item in metaResources) {
					// A null resource value is stored as 0.
					resources.Add (item.Key, item.Value == null ? 0 : Convert.ToUInt32 (item.Value));
				}
			}
			social_type = (TYPE_SOCIAL)info.Get<int>("social_type");
			social_id = info.Get<string>("social_id");
			server_identifier = info.Get<string>("server_id");

			is_logged_in = info.Get<bool>("is_logged_in");
			has_profile_pic = info.Get<bool>("has_profile_pic");
			username = info.Get<string>("username");
			grouptitle = info.Get<string>("grouptitle");
			thread_count = info.Get<int>("thread_count");
			post_count = info.Get<int>("post_count");
			credits = info.Get<int>("credits");
			groupid = info.Get<int>("groupid");
			favorites_count = info.Get<int>("favorites_count");
			avatar_url = info.Get<string>("avatar_url");
		}

		/// <summary>
		/// Sets the logged-in flag before merging the response. processServerResponse alone leaves
		/// is_logged_in unchanged, so the forum getters keep returning 0 until this method or a
		/// loaded save sets it.
		/// </summary>
		public virtual void processServerResponseLogin(LoginResponse res)
		{
			is_logged_in = true;
			IsDirty = true;
			
			processServerResponse(res);
		}
		public virtual void processServerResponse(LoginResponse res) {   
			game_user_id = res.player_key;
			is_dirty = true;

			// A missing or empty forum list keeps the previous one.
			if(res.forum_data!=null &&res.forum_data.Count>0)
			{
				forum_data = res.forum_data;
            }


			processPlayerData(res.player_data);

			IsDirty = true;


		}
		
		private void processPlayerData(PlayerData data)
		{
			username = data.username;
			grouptitle=  data.grouptitle;
			thread_count = data.thread_count;
			post_count = data.post_count;
			credits = data.credits;
			groupid = data.groupid;
			avatar_url = data.avatar_url;
			favorites_count = data.favorite_count;
		}
		
		public virtual Dictionary<string, object> GetCustomData () {
			return new Dictionary<string, object> () {
				["level"] = level,
				["resources"] = resources,
				["name"] = name
			};
		}
		
		/// <summary>
		/// Each read increments max_id and returns it, so the first read on a new player gives 1;
		/// reading it does not mark the player dirty.
		/// </summary>
		public UInt32 GetUniqueID {
			get {
				max_id++;
				return max_id;
			}
		}
		
		public bool IsDirty {
			get { return is_dirty; }
			set { is_dirty = value; }
		}

		public  bool isEnoughSocialCurrency(int currency) {

			if (social_currency >= currency) {
				return true;
			}
			return false;
		}

		public void AddSocialCurrency(int amount) {
			
			social_currency += amount;
			IsDirty = true;
		}


		/// <summary>
		/// Returns false and changes nothing when the balance is too low. Example: with a balance
		/// of 50, deducting 80 returns false, and deducting 30 leaves 20.
		/// </summary>
		public bool DeductSocialCurrency(int currency) {	
			if(isEnoughSocialCurrency(currency)){
				social_currency -= currency;
				IsDirty = true;
				return true;
			}
			return false;
		}


		/// <summary>
		/// A missing key or a too-small balance returns false with no change; resources must be
		/// non-null.
		/// </summary>
		protected bool DeductResource(string key, uint valToDeduct) {
			if (resources.ContainsKey(key)) {
				uint currval = resources[key];
				if (currval >= valToDeduct) {
					currval -= valToDeduct;
				
					resources[key] = currval;
					IsDirty = true;
					
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Caps the value at 999999999. Example: 999999990 plus 20 stores 999999999. IsDirty is set
		/// to save, so save=false also clears an earlier dirty flag.
		/// </summary>
		protected bool AddResource(String key, uint valToAdd, bool save = true) {
			if (resources.ContainsKey(key)) {
				uint currval = resources[key];
				if(currval + valToAdd  <= 999999999u) {
					currval += valToAdd;
				} else {
					currval = 999999999u;
				}
				resources[key] = currval;
				IsDirty = save;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// A missing key reads as 0, the same as an empty stock.
		/// </summary>
		protected uint GetResource(string key) {
			if (resources.ContainsKey(key)) {
				uint currval = resources[key];
				return currval;
			}
			return 0;
		}

		
	}
}
