/*
 * Loads one asset bundle and collects the assets named in a key list into a dictionary, with the
 * same lifecycle as Asset: the constructor builds the URL and starts LoadAssetCoroutine, callers
 * yield UntilDone until the m_done flag is set, then read Values, and Unload releases the bundle
 * and empties the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObriTro;

/// <summary>
/// assets group that in the one file.
/// </summary>
public sealed class AssetGroup{
		private Dictionary<string,Object> m_assetsMap;
		private bool m_done;
		private WWW m_www;
		private string m_extension = ".assetbundle";
		public AssetGroup(AssetKey assetKey,List<string> keys,bool initialAsset = true,BELRENEXAction callback = null){
				string filePath = assetKey.FilePath;
				string fileName = assetKey.FileName;

				#region check assetPath.
				if(filePath != string.Empty && filePath[filePath.Length - 1] != '/'){
						filePath = filePath + "/";
				}
				#endregion
				#region check file extension.
				string url = string.Empty;
				// initialAsset picks the streaming-assets prefix and false picks the cache folder.
				if(initialAsset){
						url = GameUtility.StreamingAssetPath() + "/" + filePath;
				}else{
						url = CacheFolder + filePath;
				}	
				// The extension is appended unconditionally, so FileName must not already carry
				// it; "Theme_0" in "Theme" gives "Theme/Theme_0.assetbundle".
				string assetUrl = fileName + m_extension;
				#endregion

				Task.Create(LoadAssetCoroutine(url + assetUrl,keys));		
		}

		/// <summary>
		/// Gets the until done.It makes coroutine return until done that you can using WWW.
		/// </summary>
		/// <value>The until done.</value>
		public Coroutine UntilDone{
				get{
						return Task
								.Create(Loading()).UntilDone;//only waiting until asset done.
				}
		}

		/// <summary>
		/// Gets the assets map,it can get asset from specity key.
		/// </summary>
		/// <value>The assets map.</value>
		public Dictionary<string,Object> Values{
				get{
						return m_assetsMap;
				}
		}

		/// <summary>
		/// Gets the cache folder.
		/// </summary>
		/// <value>The cache folder.</value>
		private string CacheFolder{
				get{
						return "file:///" + LocalPath.TempPath;
				}
		}

		/// <summary>
		/// Unload this instance.
		/// </summary>
		public void Unload(){
				// Clear empties the same dictionary object that Values returned, so any caller
				// still holding that reference sees it emptied too.
				if(m_www != null ){
						m_www.assetBundle.Unload(false);
						m_www.Dispose();
						m_www = null;
				}
				if(m_assetsMap != null){
						m_assetsMap.Clear();
				}
				m_done = false;
		}
		
		/// <summary>
		/// Loads the asset number of coroutines until all coroutine run over.
		/// </summary>
		/// <returns>The asset.</returns>
		private IEnumerator Loading(){
				while(!m_done){
						yield return null;
				}
		}
		
		/// <summary>
		/// Loads the asset from asset bundle.
		/// </summary>
		/// <returns>The asset coroutine.</returns>
		/// <param name="url">URL.</param>
		private IEnumerator LoadAssetCoroutine(string url,List<string> keys){					
				m_www = new WWW(url);			
				yield return m_www;
				if (string.IsNullOrEmpty (m_www.error)) {
						D.Log ("Load asset successfully from " + url + "!");
						try{
								m_assetsMap = new Dictionary<string, Object>();
								// A null keys list or a repeated key throws inside the try and is
								// caught, leaving Values null; keys missing from the bundle are
								// only warned about.
								foreach(string key in keys){									
										if(m_www.assetBundle.Contains(key)){
												m_assetsMap.Add(key,m_www.assetBundle.LoadAsset(key));
										}else{
												D.Warn("You are trying to load assets that not in the bundle: "+key);
										}
								}
								// Empties the caller's own list after loading, so callers pass a
								// copy when the list must survive.
								keys.Clear();
						}catch(System.Exception e){
								D.Error("Load asset failed from " + url + "!" + e.Message);
								m_assetsMap = null;
								m_www.Dispose();
								m_www = null;
						}							
						// Set on every path, including the caught exception, so UntilDone waiters
						// resume once the request has finished.
						m_done = true;									 
				}else{
						m_done = true;	
						D.Error("Load asset failed from " + url + "!"+m_www.error);
						m_www.Dispose();
						m_www = null;
				}

		}
}
