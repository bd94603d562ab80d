/*
 * Extends the base Player with the game's saved state: key counts, recorded choices, season
 * progress, unlocked and locked entries, timestamps and a two-level store of extra info. ToDict
 * and FromDict map these fields to fixed string keys for saving and loading, so each key must be
 * spelled the same in both methods. Each setter method changes one field and sets IsDirty to mark
 * the change; writing the public fields directly skips that flag.
 */
using ObriTro;
using System;
using System.Collections.Generic;

public class GamePlayer : Player
{
    public bool m_TimeStamped;
    public string m_DateToCheck;

    public int numofKeys = 1;
    public Dictionary<string, object> m_choiceAns = new Dictionary<string, object>();
    public bool advertisementsOn = true;


    private Dictionary<string, object> other_data;
    private Dictionary<string, object> player_extra_info;

    public int lastFinishedSeason;
    public Dictionary<string, System.Object> unlockedDID = new Dictionary<string, System.Object>();
    public int lockedDID;


    public int version_timestamp;
    public int server_timestamp;
    public int unlimitedKeys;
    public bool lastMessageShown;

	//to check if game is loaded saved or no save data
	public bool isLoadGame;

    public override Dictionary<string, object> ToDict()
    {
        // Dictionary.Add throws on a duplicate key, so none of the keys below may match one the
        // base class already wrote.
        Dictionary<string, object> data = base.ToDict();

        // Written only once extra info exists, so a save may lack this key.
        if (player_extra_info != null)
        {
            data.Add("player_extra_info", player_extra_info);
        }
            
        data.Add("numofKeys", numofKeys);
        data.Add("DIDAns", m_choiceAns);
        data.Add("FinishedSeason", lastFinishedSeason);
        data.Add("UnlockedDID", unlockedDID);
        data.Add("lockedDID", lockedDID);

        data.Add("version", version_timestamp);
        data.Add("server_time", server_timestamp);
        data.Add("unlimitedKeys", unlimitedKeys);
        data.Add("LastPopupShown", lastMessageShown);

        data.Add("TimeStamped", m_TimeStamped);
        data.Add("TimeToCheck", m_DateToCheck);
        return data;
    }

    public override void FromDict(DictionaryExtended info)
    {
        base.FromDict(info);
        // Every field here is replaced by what the saved data holds, including the dictionaries
        // that were set up at declaration.
        player_extra_info = info.Get<Dictionary<string, object>>("player_extra_info");
        numofKeys = info.Get<int>("numofKeys");
        m_choiceAns = info.Get<Dictionary<string, object>>("DIDAns");
        lastFinishedSeason = info.Get<int>("FinishedSeason");
        unlockedDID = info.Get<Dictionary<string, object>>("UnlockedDID");
        lockedDID = info.Get<int>("lockedDID");
        version_timestamp = info.Get<int>("version");
        server_timestamp = info.Get<int>("server_time");
        unlimitedKeys = info.Get<int>("unlimitedKeys");
        lastMessageShown = info.Get<bool>("LastPopupShown");
        m_TimeStamped = info.Get<bool>("TimeStamped");
        m_DateToCheck = info.Get<string>("TimeToCheck");
    }

    /// <summary>
    /// Stores data under mainKey and then subKey, creating the outer store and the group on first
    /// use and replacing any earlier entry. For example, saving ("quest", "a", d1) and then
    /// ("quest", "a", d2) leaves only d2.
    /// </summary>
    public void SaveExtraInfo(string mainKey, string subKey, Dictionary<string, object> data)
    {
        if (player_extra_info == null)
        {
            player_extra_info = new Dictionary<string, object>();
        }

        Dictionary<string, object> mainData = null;
        if (!player_extra_info.ContainsKey(mainKey))
        {
            mainData = new Dictionary<string, object>();
            player_extra_info.Add(mainKey, mainData);

        }
        else
        {
            mainData = player_extra_info[mainKey] as Dictionary<string, object>;
        }

        if (mainData.ContainsKey(subKey))
        {
            mainData[subKey] = data;
        }
        else
        {
            mainData.Add(subKey, data);
        }

        IsDirty = true;
    }

    /// <summary>
    /// Returns null when there is no extra info, no such group or subkey, or when the stored value
    /// is not a dictionary.
    /// </summary>
    public Dictionary<string, object> GetExtraInfo(string mainKey, string subKey)
    {
        if (player_extra_info != null &&
            player_extra_info.ContainsKey(mainKey))
        {
            var data = player_extra_info[mainKey] as Dictionary<string, object>;
            if (data != null &&
                data.ContainsKey(subKey))
            {
                return data[subKey] as Dictionary<string, object>;
            }
        }

        return null;
    }

    /// <summary>
    /// With no subKey the whole group is removed; with one, only that entry is removed. Returns
    /// true only when something was removed, so clearing a missing group or subkey returns false.
    /// </summary>
    public bool ClearExtraInfo(string mainKey, string subKey = null)
    {
        if (player_extra_info != null &&
            player_extra_info.ContainsKey(mainKey))
        {
            if (subKey == null)
            {
                player_extra_info.Remove(mainKey);
                return true;
            }

            var data = player_extra_info[mainKey] as Dictionary<string, object>;
            if (data.ContainsKey(subKey))
            {
                data.Remove(subKey);
                return true;
            }
        }

        return false;
    }

    public void RunDefaultStateScript()
    {
    }

	#region GamePlayer internal function
    /// <summary>
    /// Sets the key count to an absolute value rather than adding to it.
    /// </summary>
    public void num_Keys( int keys)
    {
        numofKeys = keys;
        IsDirty = true;
    }

    public void DIDAnswer(string did, object choice)
    {
        // Dictionary.Add throws if this did already has an answer, so each did can be answered
        // only once per save.
        m_choiceAns.Add(did, choice);
        IsDirty = true;
    }

    public void FinishedSeason(int season)
    {
        lastFinishedSeason = season;
        IsDirty = true;
    }

    public void SaveUnlockedDID(string seasonNumber, List<string> didList)
    {
        // Replaces the whole list for the season rather than merging it with the old one.
        if (unlockedDID.ContainsKey(seasonNumber))
            unlockedDID[seasonNumber] = didList;
        else
            unlockedDID.Add(seasonNumber, didList);

        IsDirty = true;
    }

    public void SaveLockedDID(int did)
    {
        lockedDID = did;
        IsDirty = true;
    }

    public void UpdateVersion(int timestamp)
    {
        version_timestamp = timestamp;
        IsDirty = true;
    }

    public void SaveServerTime(int timestamp)
    {
        server_timestamp = timestamp;
        IsDirty = true;
    }

    public void ActivateUnlimitedKeys()
    {
        // Stored as an int flag where 1 means active; nothing here sets it back to 0.
        unlimitedKeys = 1;
        IsDirty = true;
    }
	#endregion
}
