/*
 * Loads one asset bundle file through WWW as soon as an instance is built, and keeps either the
 * bundle's main asset or a map of chosen named assets. The constructor turns the AssetKey into a
 * URL and starts LoadAssetCoroutine through Task. Callers yield UntilDone, which polls the m_done
 * flag each frame, then read Value or Values. Unload releases the bundle and resets the state the
 * coroutine filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObriTro;

/// <summary>
/// single or multi asset from bundle file.
/// </summary>
public sealed class Asset{		
		/// <summary>
		/// the asset that from bundle,also call main asset.
		/// </summary>
		private Object m_value;
		/// <summary>
		/// the asset map,when asset bundle have multi asset.
		/// </summary>
		private Dictionary<string,Object> m_values;
		/// <summary>
		/// Set true by LoadAssetCoroutine on success and on failure alike, so UntilDone waiters
		/// always resume once the request ends; Unload sets it back to false.
		/// </summary>
		private bool m_done;
		private WWW m_www;
		private string m_extension = ".assetbundle";

		/// <summary>
		/// initializes a new instance of the <see cref="Asset"/> class.
		/// </summary>
		/// <param name="assetKey">Asset Key</param>
		/// <param name="fromStreamingAsset">If set to <c>true</c> from streaming asset directory.Or from Persistent data Path.</param>
		/// <param name="specificAssets">If using asset map.Set the specific assets keys.</param>
		/// <param name="callback">Control the visual when on asset loading.</param>
		public Asset(AssetKey assetKey,bool fromStreamingAsset,List<string> specificAssets,BELRENEXAction callback = null){
				string filePath = assetKey.FilePath;
				string fileName = assetKey.FileName;
		
				#region check assetPath.
				// An empty path stays empty, so the URL becomes prefix plus file name; otherwise a
				// trailing slash is ensured, e.g. "Theme" becomes "Theme/".
				if(filePath != string.Empty && filePath[filePath.Length - 1] != '/'){
						filePath = filePath + "/";
				}
				#endregion
				#region check file extension.
				string url = string.Empty;
				if(fromStreamingAsset){
						url = GameUtility.StreamingAssetPath() + "/" + filePath;
				}else{
						url = CacheFolder + filePath;
				}			

				// Contains matches the extension anywhere in the name, so "Theme_0" becomes
				// "Theme_0.assetbundle" while "Theme_0.assetbundle" is left unchanged.
				if(!fileName.Contains(m_extension)){
						fileName += m_extension;
				}

				#endregion


				// Loading starts right away inside the constructor; Value and Values stay null
				// until the request completes.
				Task.Create(LoadAssetCoroutine(url + fileName,specificAssets));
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

		public Object Value{
				get{
						return m_value;
				}
		}

		public Dictionary<string,Object> Values{
				get{
						return m_values;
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
				// Unload(false) releases the bundle's data but leaves objects already loaded from
				// it alive, so references handed out through Value or Values remain usable.
				if(m_www != null && m_www.assetBundle != null){
						m_www.assetBundle.Unload(false);
						m_www.Dispose();
						m_www = null;
				}

				m_value = null;
				if(m_values != null){
						m_values.Clear();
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
		private IEnumerator LoadAssetCoroutine(string url,List<string> specificAssets){					
				m_www = new WWW(url);			
				yield return m_www;
				if (string.IsNullOrEmpty (m_www.error)) {
						D.Log ("Load asset successfully from " + url + "!");
						// A null list selects main-asset mode; otherwise only Values is filled and
						// Value stays null. Names missing from the bundle are warned about and
						// skipped, and each name must appear only once because Dictionary.Add
						// throws on a repeated key.
						if(specificAssets == null){
								m_value = m_www.assetBundle.mainAsset;
						}else{								
								m_values = new Dictionary<string, Object>();
								foreach(string spcAsset in specificAssets){
										if(m_www.assetBundle.Contains(spcAsset)){
												m_values.Add(spcAsset,m_www.assetBundle.LoadAsset(spcAsset));
										}else{
												D.Warn("You are trying to load assets that not in the bundle: " + spcAsset);
										}
								}
						}
					
				}else{
						D.Error("Load asset failed from " + url + "--->" + m_www.error);
						m_done = true;
						m_value = null;
						m_www.Dispose();
						m_www = null;								
				}
				m_done = true;	
		}


}
