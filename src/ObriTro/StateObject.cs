/*
 * Base for saved state objects that carry a uint id and a cached meta reference, which RefreshMeta
 * clears. The parameterless constructor subscribes to MetaManager.OnMetaReFetched so the cache is
 * dropped when meta is fetched again. The dictionary constructors read the id through FromDict and
 * do not subscribe.
 */
using System.Collections.Generic;
using System;

namespace ObriTro {
	
	public abstract class StateObject{
	
		public uint _id;
		protected MBaseObject _ref;
		
		public uint ID
		{
			get{return _id;}
			set{ _id = value; } 
		}
		public StateObject () {
			_ref = null;
			MetaManager.OnMetaReFetched += RefreshMeta;
		}	
	
		public StateObject (Dictionary<string, object> dictionary) : this (new DictionaryExtended (dictionary)) {
		}

		public StateObject (DictionaryExtended info) {
			FromDict(info);
		}

		public abstract String GetFileName();

		public virtual void RefreshMeta () {
			_ref = null;
		}
		public virtual Dictionary<string, object> ToDict () {
			return new Dictionary<string, object> () {
			["_id"] = _id
			};
		}

		public virtual void FromDict (DictionaryExtended info) {
			_id = Convert.ToUInt32 (info.Get<object> ("_id"));
		}
	}
}
