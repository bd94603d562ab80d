/*
 * Base for the meta data manager and the table types it holds. MetaManager's virtual members are
 * empty defaults for subclasses to fill in. Its two static events let other objects react to
 * changes: InformMetaFetched raises OnMetaReFetched, which StateObject uses to drop cached meta,
 * and InformMetaUpdated raises OnMetaUpdated. MetaTable<T> maps string ids to T objects that it
 * builds with new T() and fills through FromDict. It writes them back with ToDict and finds an
 * object by turning its numeric id into the string key.
 */
using System.Collections.Generic;

namespace ObriTro {
	public class MetaManager {
		//events
		public delegate void MetaUpdated();
		public delegate void RefreshMeta ();
		public static event RefreshMeta OnMetaReFetched;
		public static event MetaUpdated OnMetaUpdated;

		public MetaManager () {
		}

		public virtual bool UpdateData (MetaManager mgr) {
			return false;
		}

		public virtual Task LoadFromDisk(){
			return null;
		}

		public virtual void FromDict(DictionaryExtended info) {
		}

		public virtual Dictionary<string, string> GetLocalMetaHash () {
			return null;
		}

		public virtual MBaseObject GetMetaObject (long objId, string tableName) {
			return null;
		}

		/// <summary>
		/// Defaults to true, so a subclass without its own check counts as loaded.
		/// </summary>
		public virtual bool IsMetaDataLoaded () {
			return true;
		}

		public void InformMetaFetched () {
			if (OnMetaReFetched != null) {
				OnMetaReFetched ();
			}
		}
		
		public void InformMetaUpdated () {
			if (OnMetaUpdated != null) {
				OnMetaUpdated ();	
			}
		}
	}

	/// <summary>
	/// Lets tables of different object types be held and searched through one untyped base.
	/// </summary>
	public abstract class MTable {
		public string key;
		
		protected MTable () {
		}

		public abstract MBaseObject getObject(long objId);
		public abstract void FromDict (DictionaryExtended info);
		public abstract Dictionary<string, object> ToDict ();
	}
	
	public class MetaTable <T> : MTable where T : MBaseObject, new() {
		public Dictionary<string, T> data;
		
		public MetaTable () {
		}

		public MetaTable (Dictionary<string, object> dictionary) : this (new DictionaryExtended (dictionary)) {
		}

		public MetaTable (DictionaryExtended info) {
			FromDict (info);
		}

		public override void FromDict (DictionaryExtended info) {
			Dictionary<string, object> metaData = info.Get<Dictionary<string, object>> ("data");
			if (metaData != null) {
				data = new Dictionary <string, T> ();
				foreach (KeyValuePair <string, object> item in metaData) {
					T newObj = new T();
					newObj.FromDict (new DictionaryExtended (item.Value as Dictionary <string, object>)); 
					// Keys come from one source dictionary and are therefore unique, so Add cannot
					// hit a duplicate here.
					data.Add (item.Key, newObj );
				}
			}
			// The key is read even when there is no data entry, which leaves data null.
			key = info.Get <string> ("key");
		}

		public override Dictionary<string, object> ToDict () {
			Dictionary <string, object> dicttable = new Dictionary<string, object>();
			if (data != null) {
				Dictionary <string, object> metaData = new Dictionary <string, object> ();
				foreach (KeyValuePair <string, T> item in data) {	//Adding back
					metaData.Add (item.Key, item.Value.ToDict ());
				}
				dicttable.Add ("data", metaData);
			}
			dicttable.Add ("key", key);
			return dicttable;
		}

		/// <summary>
		/// Example: getObject(42) looks up the key "42". The table must have been read with a data
		/// entry, because ContainsKey is called on data directly.
		/// </summary>
		public override MBaseObject getObject (long objId) {
			string dictkey = objId.ToString();
			if (data.ContainsKey(dictkey)) {
				return data[dictkey];
			}
			return null;
		}

		public void print () {
			foreach(KeyValuePair<string, T> kvp in data) {
			}
		}
	}
}
