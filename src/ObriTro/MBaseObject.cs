/*
 * Base for meta objects read from server tables. Each has a uint id and an optional asset map from
 * a key to an inner string dictionary. FromDict copies the asset map and turns each inner value
 * into its string form. The lookup helpers read names and versions from that map and return null
 * or 0 when a key is missing. Subclasses name their table; resource lists, sub-paths and child
 * objects default to null.
 */
using System;
using System.Collections.Generic;

namespace ObriTro {
	public abstract class MBaseObject {
		public uint _id;
		public Dictionary<string,Dictionary<string, string>> _assets;
		
		public MBaseObject () {
		}

		public MBaseObject (Dictionary<string, object> dictionary) : this (new DictionaryExtended (dictionary)) {		
		}

		public MBaseObject (DictionaryExtended info) {
			FromDict (info);
		}

		public virtual Dictionary<string, object> ToDict () {
			Dictionary <string, object> metaDict = new Dictionary<string, object> ();
			metaDict.Add ("_id", _id);
			if (_assets != null) {
				metaDict.Add ("_assets",_assets);
			}
			return metaDict;
		}

		public virtual void FromDict (DictionaryExtended info) {
			_id = Convert.ToUInt32 (info.Get<object> ("_id"));
			Dictionary<string,object> assets = info.Get<Dictionary<string,object>> ("_assets");
			if (assets != null) {
				_assets = new Dictionary<string, Dictionary<string, string>> ();
				foreach (KeyValuePair<string, object> objectDict in assets) {
					// A value that is not a dictionary throws InvalidCastException, and a null
					// value is skipped.
					Dictionary<string, object> innerDict = (Dictionary<string,object>)objectDict.Value;
					if (innerDict != null) {
						Dictionary<string,string> innerDictString =  new Dictionary<string, string>();
						foreach (KeyValuePair<string, object> innerDictItem in innerDict){
							innerDictString.Add(innerDictItem.Key, innerDictItem.Value.ToString ()); 
						}
						_assets.Add(objectDict.Key,innerDictString);
					}
				}
			}
		}

		public uint ID {
			get{ return _id;}
		}

		public Dictionary<string,string> GetDictionaryForKey(string key) {
				if (_assets != null && _assets.ContainsKey(key)) {
					return _assets[key];
				}
			return null;
		}

		public string GetAssetNameForKey (string key, string innerKey){
			Dictionary<string,string> assetDict = GetDictionaryForKey (key);
			if (assetDict != null) {
				string assetName = null;
				if (assetDict.TryGetValue (innerKey, out assetName)) {
					return assetName;
				}
			}
			return null;
		}

		/// <summary>
		/// Example: with _assets["icon"] = {"android": "3"}, GetAssetVersionForKey("icon",
		/// "android") returns 3, and any missing key returns 0. A value that is not a number makes
		/// Convert.ToInt32 throw FormatException.
		/// </summary>
		public int GetAssetVersionForKey (string key, string deviceKey){
			Dictionary<string,string> assetDict = GetDictionaryForKey (key);
			if (assetDict != null) {
				string versionVal = null;
				if(assetDict.TryGetValue(deviceKey, out versionVal)) {
					return Convert.ToInt32(versionVal);
				}
			}
			return 0;
		}

		public virtual Dictionary<string,Dictionary<string,int>>  GetResourceListAndVersions () {
			return null;
		}


		public virtual Dictionary<string,string> GetAssetSubPath () {
			return null;
		}

		public abstract string getTableName();

		public virtual List<MBaseObject> GetAllMetaObjects(){
			return null;
		}
	} 
	/// <summary>
	/// Holds a premium currency amount and a sync version as plain data.
	/// </summary>
	public class MPlayerSyncInfo {
		public int premium_currency;
		public uint sync_version;
	}
}
