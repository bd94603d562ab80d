/*
 * Looks up localized text and diary records in a SQLite database, selecting the language through a
 * two-letter code held in static state. ConfigureDb must run first: it opens the database and
 * resets the caches, and every query method returns an empty result while no database is open.
 * LoadLanguageSetting then picks a language from PlayerPrefs or the device and sets the code that
 * later queries use. LoadSqlText caches each token's text as a SqlString that records which
 * GameObjects asked for it, and each LateUpdate drops entries whose GameObjects are all gone. The
 * diary loaders read whole rows from the english, spanish, portuguese or german table and fall
 * back to english when the localized query returns nothing.
 */
using UnityEngine;
using LitJson;
using ObriTro;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;

/// <summary>
/// Holds one cached text together with the GameObjects that requested it. The length of that list
/// serves as a reference count, which lets the cache free text that no object uses any more.
/// </summary>
[System.Serializable]
public class SqlString
{
	[SerializeField]
	private string m_str;
	[SerializeField]
	private List<GameObject> m_refGoList = new List<GameObject>();

	/// <summary>
	/// The GameObject passed here counts as the first reference. A null refGo is stored as given
	/// and is pruned on the next count.
	/// </summary>
	public SqlString(string str, GameObject refGo)
	{
		m_str = str;
		m_refGoList.Add(refGo);
	}

	public string str
	{
		get
		{
			return m_str;
		}
		private set
		{
			m_str = value;
		}
	}

	/// <summary>
	/// Registers refGo as a user before returning the text. The Contains check keeps each
	/// GameObject listed only once, so repeated calls from the same object do not inflate the
	/// count.
	/// </summary>
	public string getStr(GameObject refGo)
	{
		if (!m_refGoList.Contains(refGo))
		{
			m_refGoList.Add(refGo);
		}
		return m_str;
	}

	/// <summary>
	/// Reading this property first prunes dead entries, so it changes the list as well as counting
	/// it.
	/// </summary>
	public int getRefCount
	{
		get
		{
			UpdateReferenceCount();

			return m_refGoList.Count;
		}
	}

	/// <summary>
	/// Unity's == null is also true for destroyed objects, so destroyed users are removed too.
	/// Stepping i back after RemoveAt keeps the element that shifted into slot i from being
	/// skipped. For example, [A, null, null, B] ends as [A, B].
	/// </summary>
	void UpdateReferenceCount()
	{
		for (int i = 0; i < m_refGoList.Count; i++)
		{
			if (m_refGoList[i] == null)
			{
				m_refGoList.RemoveAt(i);
				i--;
			}
		}
	}
}

public class SqlText : CSingleton
{
	[SerializeField]
	private static Dictionary<string, SqlString> s_currentText = new Dictionary<string, SqlString>();
	[SerializeField]
	private static Dictionary<string, Dictionary<string, SqlString>> s_allText = new Dictionary<string, Dictionary<string, SqlString>>();

	private static SqliteDatabase s_sqlDb;
	private static string s_dbName;
	/// <summary>
	/// Stays "ES" until LoadLanguageSetting or ChangeLanguage sets it. After that it is one of EN,
	/// PT, ES or DE, and it is used both as a column name and to choose a diary table.
	/// </summary>
	private static string s_langEnum = "ES";
	/// <summary>
	/// Numeric language id: 0 or 4 means EN, 1 ES, 2 PT and 3 DE. This is the value stored in
	/// PlayerPrefs.
	/// </summary>
	private static int s_languageID;
	private bool m_bInit = false;

	public SqlText()
	{
	}

	/// <summary>
	/// Sweeps the text cache on every call through CheckRefCount.
	/// </summary>
	void LateUpdate()
	{
		CheckRefCount();
	}
    public bool IsInit()
    {
        return m_bInit;
    }
    public string getDbName
	{
		get
		{
			return s_dbName;
		}
	}//end - getDbName


	/// <summary>
	/// Replaces both caches with new empty dictionaries and opens a new SqliteDatabase for dbName.
	/// </summary>
	public void ConfigureDb(string dbName)
	{
		s_dbName = dbName;
		s_currentText = new Dictionary<string, SqlString>();
		s_allText = new Dictionary<string, Dictionary<string, SqlString>>();
		s_sqlDb = new SqliteDatabase(dbName);
	}//end - ConfigureDB

	/// <summary>
	/// Runs the same token query as LoadSqlText and returns true whenever ExecuteQuery gives back a
	/// table, even an empty one. It therefore shows that the query ran, not that the key exists.
	/// </summary>
	public bool CheckDBConnection(string key)
	{
		if (s_sqlDb != null)
		{
			string langEnum = s_langEnum;
			// The Portuguese column is named PR while the language code is PT, so the code is
			// swapped only for this query.
			if (langEnum == "PT") langEnum = "PR";
			// EscapeSql doubles the quotes in key. langEnum goes in unquoted as a column name,
			// which works because it can only be one of the four fixed codes.
			string query = string.Format("select {0} from localized_texts Where TOKEN = '{1}'", langEnum, EscapeSql(key));
			DataTable result = s_sqlDb.ExecuteQuery(query);

			if (result != null)
			{
				return true;
			}

		}
		return false;
	}

	public void LoadLanguageSetting()
	{
		// A value of -1 means no language has been saved yet.
		int language = PlayerPrefs.GetInt("LOCALIZATION_KEY", 		- 1);
		Debug.LogError("LoadLanguageSetting");
		if (language == -1) //first time / cleared cache
		{
			D.Warn("Language is NOT set, using phone settings!");
			
			// Only Portuguese, Spanish and German device languages get their own code; every other
			// device language ends up as EN.
			string locale = "EN";
			
			if (Application.systemLanguage == SystemLanguage.Portuguese)
			{
				locale = "PT";
			}
			else if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				locale = "ES";
			}
			else if (Application.systemLanguage == SystemLanguage.German)
			{
				locale = "DE";
			}
			Debug.LogError("ALEX TEST LANG: " + locale);
			locale = locale.ToUpper();
			string supportedLanguages = "EN_ES_PT_DE";
			if ( !(supportedLanguages.Contains(locale.ToUpper()) ) )
			{
				locale = "EN";
			}
			
			s_langEnum = locale;
			
			// GetLanguageId turns the code into an id, for example "DE" gives 3. Saving that id
			// means later launches skip this branch.
			language = GetLanguageId(s_langEnum);
			
			ChangeLanguage(language);
			PlayerPrefs.SetInt("LOCALIZATION_KEY", 	language);
		}
		// Every path ends here, so the saved or newly chosen id sets s_langEnum and clears the
		// cache before m_bInit becomes true.
		ChangeLanguage(language);
		m_bInit = true;
	}//end - LoadLanguageSetting
	public int GetSelectedLanguage{
		get{
			return s_languageID;
		}
	}

	public string GetSelectedLanguageCode{
		get{
			return s_langEnum;
		}
	}

	/// <summary>
	/// On a cache hit, returns the stored text and registers refGo. On a miss, queries the current
	/// language's column for the token, caches the first row's value with refGo as its first user,
	/// and returns it. A token that is not in the table returns the key itself and is not cached,
	/// so the query runs again on the next request. With no database it returns an empty string.
	/// </summary>
	public string LoadSqlText(string key, GameObject refGo)
	{
		if (s_currentText.ContainsKey(key))
		{
			return s_currentText[key].getStr(refGo);
		}

		if (s_sqlDb == null)
		{
			D.Error("SQL DB IS NULL RETURNING EMPTY STRING");
			return string.Empty;
		}

		string langEnum = s_langEnum;

		if (langEnum == "PT")
			langEnum = "PR";

		string query = string.Format("select {0} from localized_texts Where TOKEN = '{1}'", langEnum, EscapeSql(key));
		DataTable result = s_sqlDb.ExecuteQuery(query);
		if (result != null && result.Rows != null && result.Rows.Count > 0)
		{
			
			DataRow row = result.Rows[0];
			string value = (string)row[result.Columns[0]];
			D.Warn("queried value for key " + key + " is " + value);

			s_currentText.Add(key, new SqlString(value, refGo));
			return s_currentText[key].getStr(refGo);
		}
		D.Warn(" the text that you are trying to load is not in SqlDB");
		return key; 

	}//end - LoadSqlText

	/// <summary>
	/// Splits the attachment column of every english row on spaces and keeps each URL that is not
	/// already in the list and whose file name is not yet in persistentDataPath. For example,
	/// "a/x.png b/y.png" with x.png already saved yields ["b/y.png"].
	/// </summary>
	public List<string> GetAttachmentList()
	{
		List<string> urlList = new List<string>();
		if (s_sqlDb == null)
		{
			D.Error("SQL DB IS NULL RETURNING EMPTY STRING");
			return urlList;
		}

		string query = string.Format("select attachment from english");
		DataTable result = s_sqlDb.ExecuteQuery(query);
		if (result != null && result.Rows != null && result.Rows.Count > 0)
		{
			for(int i=0; i<result.Rows.Count; i++){
				DataRow row = result.Rows[i];
				if(row[result.Columns[0]] != null){

					List<string> attachment = row[result.Columns[0]].ToString().Split(' ').ToList<string>();
					foreach(string attach in attachment){
						if(!urlList.Contains(attach) && !File.Exists(Application.persistentDataPath + "/" + GetFilename(attach))){
							urlList.Add(attach);
						}
					}
				}
			}
			return urlList;
		}
		D.Warn(" the text that you are trying to load is not in SqlDB");
		return urlList; 

	}//end - GetAttachmentList

	/// <summary>
	/// Returns the text after the last slash, so "a/b/img.png" gives "img.png". A URL ending in "/"
	/// gives an empty string, and a URL with no slash gives "ERROR".
	/// </summary>
	public string GetFilename(string url){
		string filename = string.Empty;
		if(url.Contains("/")){
			int index = url.LastIndexOf("/");
			for(int i=index+1; i<url.Length;i++){
				filename += url[i];
			}
		}
		else filename = "ERROR";
		return filename;
	}//end - GetFilename

	/// <summary>
	/// Returns the smallest did for the group in the english table, or 0 if there is no database or
	/// no matching row. Numeric ids are inserted bare and anything else is quoted and escaped, so
	/// "12" becomes groupid = 12 and "a'b" becomes groupid = 'a''b'.
	/// </summary>
	public int GetSeasonFirstDID(string groupid)
	{
		int did = 0;
		if (s_sqlDb == null)
		{
			D.Error("SQL DB IS NULL RETURNING EMPTY STRING");
			return did;
		}

		string groupValue = IsNumber(groupid) ? groupid : "'" + EscapeSql(groupid) + "'";
		string query = string.Format("select did from english Where groupid = {0} order by did asc", groupValue);
		DataTable result = s_sqlDb.ExecuteQuery(query);
		if (result != null && result.Rows != null && result.Rows.Count > 0)
		{	
			DataRow row = result.Rows[0];
			did = Convert.ToInt32(row[result.Columns[0]]);
			D.Warn("queried value for key " + groupid + " is " + did);
			return did;
		}
		D.Warn(" the text that you are trying to load is not in SqlDB");
		return did; 
		
	}//end - GetSeasonFirstDID
	/// <summary>
	/// Reads one row by did and returns a map of column name to text, with null cells stored as a
	/// single space. EN matches none of the branches below, so it keeps the english query. If no
	/// row is found, the method calls itself once with defaultLanguage set to true to read english;
	/// that flag stops further recursion.
	/// </summary>
	public Dictionary<string,string> LoadDiaryData(int did, bool defaultLanguage = false)
	{
		Debug.Log("did: " + did);
		Dictionary<string,string> returnDict = new Dictionary<string,string>();

		if (s_sqlDb == null)
		{
			D.Error("SQL DB IS NULL RETURNING EMPTY STRING");
			return returnDict;
		}
		string query = string.Empty;

		query = string.Format("select * from english Where did = {0} ", did);

		if(!defaultLanguage){
			if(s_langEnum == "PT") query = string.Format("select * from portuguese Where did = {0} ", did);
			else if(s_langEnum == "ES") query = string.Format("select * from spanish Where did = {0} ", did);
			else if(s_langEnum == "DE") query = string.Format("select * from german Where did = {0} ", did);
		}

		DataTable result = s_sqlDb.ExecuteQuery(query);

		if (result != null && result.Rows != null && result.Rows.Count > 0)
		{	
			DataRow row = result.Rows[0];
			for(int i=0; i<result.Columns.Count; i++){
				if(row[result.Columns[i] ] != null)
					returnDict.Add(result.Columns[i], row[result.Columns[i]].ToString());

				else 
					returnDict.Add(result.Columns[i], " ");
			}
			return returnDict;
		}
		if(!defaultLanguage){
			Debug.Log("Eyyy");
			returnDict = LoadDiaryData(did, true);
		}
		D.Warn(" the text that you are trying to load is not in SqlDB");
		return returnDict; 

	}//end - LoadDiaryData

	/// <summary>
	/// The range includes both ends, so (5, 7) returns dids 5, 6 and 7 keyed by did. The english
	/// fallback runs only when the localized result is completely empty. If spanish has dids 5 and
	/// 6 but not 7, the result holds only 5 and 6.
	/// </summary>
	public Dictionary<int, Dictionary<string,string> > LoadRangeDiaryData(int fromDid, int toDid)
	{
		Dictionary<int, Dictionary<string,string> > returnDict = new Dictionary<int, Dictionary<string,string> >();

		if (s_sqlDb == null)
		{
			D.Error("SQL DB IS NULL RETURNING EMPTY STRING");
			return returnDict;
		}

		string query = string.Empty;
		string backupQuery = string.Empty;
		backupQuery = string.Format("select * from english Where did >= {0} AND did <= {1}", fromDid, toDid);

		if(s_langEnum == "EN") query = backupQuery;
		else if(s_langEnum == "PT") query = string.Format("select * from portuguese Where did >= {0} AND did <= {1}", fromDid, toDid);
		else if(s_langEnum == "ES") query = string.Format("select * from spanish Where did >= {0} AND did <= {1}", fromDid, toDid);
		else if(s_langEnum == "DE") query = string.Format("select * from german Where did >= {0} AND did <= {1}", fromDid, toDid);

		returnDict = QueryCall(query);
		if(returnDict.Count == 0) returnDict = QueryCall(backupQuery);
		return returnDict;


	}//end - LoadRangeDiaryData

	/// <summary>
	/// Unlike GetSeasonFirstDID, the group id is always quoted here, even when it is numeric.
	/// </summary>
	public Dictionary<int, Dictionary<string,string> > LoadGroupDiaryData(string groupId)
	{
		Dictionary<int, Dictionary<string,string> > returnDict = new Dictionary<int, Dictionary<string,string> >();

		if (s_sqlDb == null)
		{
			D.Error("SQL DB IS NULL RETURNING EMPTY STRING");
			return returnDict;
		}

		groupId = EscapeSql(groupId);

		string query = string.Empty;
		string backupQuery = string.Empty;

		backupQuery = string.Format("select * from english Where groupid = '{0}'", groupId);

		if(s_langEnum == "EN") query = backupQuery;
		else if(s_langEnum == "PT") query = string.Format("select * from portuguese Where groupid = '{0}'", groupId);
		else if(s_langEnum == "ES") query = string.Format("select * from spanish Where groupid = '{0}'", groupId);
		else if(s_langEnum == "DE") query = string.Format("select * from german Where groupid = '{0}'", groupId);

		returnDict = QueryCall(query);
		if(returnDict.Count == 0) returnDict = QueryCall(backupQuery);
		return returnDict;
	}//end - LoadGroupDiaryData
	public Dictionary<int, Dictionary<string,string> > LoadListDiaryData(List <string> didList)
	{
		Dictionary<int, Dictionary<string,string> > returnDict = new Dictionary<int, Dictionary<string,string> >();

		if (s_sqlDb == null)
		{
			D.Error("SQL DB IS NULL RETURNING EMPTY STRING");
			return returnDict;
		}

		// Entries that fail IsNumber are dropped, so ["3", "x", "9"] becomes "3,9".
		string didListString = string.Join(",", didList.Where(IsNumber).ToArray());

		string query = string.Empty;
		string backupQuery = string.Empty;

		backupQuery = string.Format("select * from english Where did in ({0})", didListString);

		if(s_langEnum == "EN") query = backupQuery;
		else if(s_langEnum == "PT") query = string.Format("select * from portuguese Where did in ({0})", didListString);
		else if(s_langEnum == "ES") query = string.Format("select * from spanish Where did in ({0})", didListString);
		else if(s_langEnum == "DE") query = string.Format("select * from german Where did in ({0})", didListString);

		returnDict = QueryCall(query);
		if(returnDict.Count == 0) returnDict = QueryCall(backupQuery);
		return returnDict;
	}//end - LoadListDiaryData

	/// <summary>
	/// Converts each row into a map of column name to text and keys it by that row's did column.
	/// Rows without a did column get key 0. Dictionary.Add throws on a repeated key, so did values
	/// must be unique within one result. Callers check s_sqlDb before calling.
	/// </summary>
	private Dictionary<int, Dictionary<string,string> > QueryCall(string query){
		Dictionary<int, Dictionary<string,string> > returnDict = new Dictionary<int, Dictionary<string,string> >();

		DataTable result = s_sqlDb.ExecuteQuery(query);

		if (result != null && result.Rows != null && result.Rows.Count > 0)
		{
			for(int j=0; j<result.Rows.Count; j++){
				DataRow row = result.Rows[j];
				Dictionary<string,string> data = new Dictionary<string,string>();
				int did = 0;
				for(int i=0; i<result.Columns.Count; i++){
					if(result.Columns[i] == "did") did = (int)row[result.Columns[i]];
					if(row[result.Columns[i] ] != null)
						data.Add(result.Columns[i], row[result.Columns[i]].ToString());
					else 
						data.Add(result.Columns[i], " ");
				}
				returnDict.Add(did, data);

			}
			return returnDict;
		}
		D.Warn(" Failed calling the query");
		return returnDict;
	}

	/// <summary>
	/// Doubles single quotes so the value stays inside a quoted SQL literal, turning "it's" into
	/// "it''s". A null value is returned unchanged.
	/// </summary>
	private static string EscapeSql(string value)
	{
		return value == null ? value : value.Replace("'", "''");
	}

	/// <summary>
	/// Decides whether an id can be inserted into SQL bare: "42" and "-7" pass, "7a" does not.
	/// </summary>
	private static bool IsNumber(string value)
	{
		long number;
		return long.TryParse(value, out number);
	}

	/// <summary>
	/// Both 0 and 4 map to EN. Any other unlisted id is still stored in s_languageID but leaves
	/// s_langEnum unchanged.
	/// </summary>
	private void ChangeLanguage(int selectedLanguage)
	{
		s_languageID = selectedLanguage;
		// Text cached in the previous language is dropped.
		s_currentText.Clear();
		if(selectedLanguage == 0 || selectedLanguage == 4){
			s_langEnum = "EN";
		}
		else if(selectedLanguage == 2){
			s_langEnum = "PT";
		}
		else if(selectedLanguage == 1){
			s_langEnum = "ES";
		}
		else if(selectedLanguage == 3){
			s_langEnum = "DE";
		}

	}//end - ChangeLanguage

	/// <summary>
	/// Matches substrings in the order EN, PT, ES, DE, and anything else gives 0. Because of that
	/// order, a string containing two codes resolves to the first one checked, so "DEEN" gives 0.
	/// </summary>
	private int GetLanguageId(string locale)
	{
		locale = locale.ToUpper();
		Debug.LogError("LOCAL: " + locale);
		if( locale.Contains("EN") )	
			return 0;
		else if (locale.Contains("PT") )	
			return 2;
		else if (locale.Contains("ES") )	
			return 1;		
		else if (locale.Contains("DE") )	
			return 3;
		else
			return 0; 
	}
	// release cache if value doesnt get referenced by gameobject
	void CheckRefCount()
	{
		// Keys are collected first and removed after the loop, because removing from a Dictionary
		// while enumerating its Keys throws.
		List<string> removeKeyList = new List<string>();

		foreach (string key in s_currentText.Keys)
		{
			if (s_currentText[key].getRefCount == 0)
			{
				removeKeyList.Add(key);
			}
		}

		foreach (string key in removeKeyList)
		{
			s_currentText.Remove(key);
		}
		removeKeyList.Clear();

	}

}//end - SqlText
