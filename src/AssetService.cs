/*
 * Singleton that caches single-bundle Asset loads by key, loads the current game's theme bundle as
 * an AssetGroup, and loads plain files from Resources. Every cached bundle asset is unloaded after
 * each scene load through the SceneService event. Per-game extra keys come from
 * LoadSoundDLCListMapping, which must run before LoadGameAssets because that coroutine reads the
 * map it builds. The UnLoad methods release each group of assets, and
 * UnloadUnusedAssetsFromResource frees what nothing references any more.
 */
using UnityEngine;
using System.Collections.Generic;
using ObriTro;
using System.Collections;
using System.Linq;
using UnityExtensions;

/// <summary>
/// Asset service.
/// </summary>
public class AssetService : CSingleton{
		/// <summary>
		/// Game id to extra asset names for that game's theme bundle; null until
		/// LoadSoundDLCListMapping runs.
		/// </summary>
		private Dictionary<int, List<string>> m_gameSpecificKeyMap;
		/// <summary>
		/// Cache keyed by AssetKey.GetKey(), so each bundle file is requested once until it is
		/// unloaded.
		/// </summary>
		private Dictionary<string,Asset> m_assetsMap = new Dictionary<string,Asset>();
		
		/// <summary>
		/// lobby thumbnail asset map.
		/// </summary>
		/// <value>The thumbnail asset.</value>
		public Dictionary<int,Dictionary<string,Object>> LobbyAssets{
				get;		
				private set;
		}
		
		/// <summary>
		/// current game asset map.
		/// </summary>
		/// <value>The asset map.</value>
		public Dictionary<string,Object> GameAssets{
				get;		
				private set;
		}

		public Dictionary<string,Object> PaytableAssets{
				get;		
				private set;
		}			
		public Dictionary<string,Object> AchievementAsset{
				get;		
				private set;
		}
		private AssetGroup m_gameGroup;

		/// <summary>
		/// asset map keys that lobby need.
		/// </summary>
		private List<string> m_lobbyKeys = new List<string>(){
				"bonus_icon",
				"doublepay_icon",
				"freespin_icon",
				"wild_icon",
				"win_icon",
				"scatter_icon",
				"game_poster",
				"game_title"
		};

		private List<string> m_AchievementKeys = new List<string>(){
			"ThemeAtlas"
		};

		/// <summary>
		/// asset map keys that pay table need.
		/// </summary>
		private List<string> m_payTableKeys = new List<string>(){
				"paytable_header",
				"paytable1","paytable2","paytable3","paytable4","paytable5","paytable6"							
		};

		/// <summary>
		/// asset map keys that game logic need. 
		/// </summary>
		private List<string> m_gameKeys = new List<string>(){
				  "reel_bg","Theme_Atlas",										
				  "background1","background2","background3","MiniGame","Transition","header_image","tutorial","tutorial_addition","result",
				  "MiniGame1","Transition1","header_image1","tutorial1","tutorial_addition1","result1",
				  "FreeSpin_01","FreeSpin_02","FreeSpin_03","FreeSpin_04","FreeSpin_05","FreeSpin_Strike","Intro",
				  "Wheels_Stop","Win_Big","Win_Medium","Win_Small","winanimation","winanimation_FX","Reel_Animation","Reel_AnimationFX"					
		};

		/// <summary>
		/// AchievementAsset is not created here and stays null, which is why
		/// UnLoadAchievementAssets checks for null.
		/// </summary>
		void Awake(){
				LobbyAssets = new Dictionary<int,Dictionary<string,Object>>();
				GameAssets = new Dictionary<string, Object>();
				PaytableAssets = new Dictionary<string, Object>();
				
		}

		void OnEnable(){
				// Subscribed only while enabled; each scene load then unloads all cached
				// single-bundle assets, while the game group and the asset dictionaries are left
				// untouched by that handler.
				SceneService.OnPostSceneLoaded += UnLoadAllAssets;
		}

		void OnDisable(){
				SceneService.OnPostSceneLoaded -= UnLoadAllAssets;
		}

		void Update(){
				if(Time.frameCount %30 == 0){
				}
		}

		public Object LoadFromResource(string filePath,string fileName){
				if(filePath != string.Empty && filePath[filePath.Length - 1] != '/'){
						filePath = filePath + "/";
				}	
				return Resources.Load(filePath + fileName);
		}

		/// <summary>
		/// Loads from bundle.
		/// </summary>
		/// <returns>The from bundle.</returns>
		/// <param name="filePath">File path.</param>
		/// <param name="fileName">File name.</param>
		/// <param name="fromStreamingAsset">If set to <c>true</c> from streaming asset.</param>
		/// <param name="specificAssets">Specific assets.</param>
		public Asset LoadFromBundle(string filePath,string fileName,bool fromStreamingAsset = false,List<string> specificAssets = null){
				AssetKey assetKey = new AssetKey(filePath,fileName);
				return LoadFromBundle(assetKey,fromStreamingAsset,specificAssets);
		}

		/// <summary>
		/// Loads from bundle.
		/// </summary>
		/// <returns>The from bundle.</returns>
		/// <param name="assetKey">Asset key.</param>
		/// <param name="fromStreamingAsset">If set to <c>true</c>.</param>
		/// <param name="specificAssets">Specific assets.</param>
		public Asset LoadFromBundle(AssetKey assetKey, bool fromStreamingAsset = false, List<string> specificAssets = null){
				// A repeated key returns the cached Asset as is, even if fromStreamingAsset or
				// specificAssets differ from the first call.
				if(m_assetsMap.ContainsKey(assetKey.GetKey())){
						return m_assetsMap[assetKey.GetKey()];
				}
				Asset asset = new Asset(assetKey,fromStreamingAsset,specificAssets);
				m_assetsMap.Add(assetKey.GetKey(),asset);
				return asset;
		}

		public Texture GetAchievementGeneralTheme(){
			return LoadFromResource("Achievement","general_poster") as Texture;
		}
		/// <summary>
		/// Must run as a coroutine; it yields until the group finishes, then exposes the group's
		/// map as GameAssets, which is null if loading threw.
		/// </summary>
		public IEnumerator LoadGameAssets(){
			
			int assetId = 0;
			bool loadFromStreaming = false;

			// Copies the base keys because AssetGroup clears the list it is given; the per-game
			// keys for assetId are appended when the map has an entry.
			List<string> keys = new List<string>(m_gameKeys);
			if(m_gameSpecificKeyMap.ContainsKey(assetId)){
				keys.AddRange(m_gameSpecificKeyMap[assetId]);
			}

			// With assetId 0 this resolves to file "Theme_0" in folder "Theme", read from the
			// cache folder since loadFromStreaming is false.
			m_gameGroup = new AssetGroup(new AssetKey("Theme", string.Format("Theme_{0}",assetId)),					                            
					                            keys,
					                            loadFromStreaming);
			yield return m_gameGroup.UntilDone;
			GameAssets = m_gameGroup.Values;  
			D.Log("Finish loading game assets");						
		}
	
		public void UnLoadLobbyAssets(){
				LobbyAssets.Clear();
				D.Log("Finish unloading lobby assets");
		}

		/// <summary>
		/// Unloading the group also clears the dictionary GameAssets points to, since both are the
		/// same object.
		/// </summary>
		public void UnLoadGameAssets(){
				if(m_gameGroup != null){
						m_gameGroup.Unload();
				}
				m_gameGroup = null;		
				D.Log("Finish unloading game assets");
		}

		public void UnLoadAchievementAssets(){
			if(AchievementAsset != null){
					AchievementAsset.Clear();	
					D.Log("Finish unloading achievement assets");
			}
		}

		public void UnLoadPayTableAssets(){
				PaytableAssets.Clear();		
				D.Log("Finish unloading paytable assets");
		}

		/// <summary>
		/// Unload from bundle.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="fileName">File name.</param>
		public void UnLoadFromBundle(string filePath,string fileName){
				AssetKey assetKey = new AssetKey(filePath,fileName);
				UnLoadFromBundle(assetKey);
		}

		/// <summary>
		/// Unload from bundle.
		/// </summary>
		/// <param name="assetKey">Asset key.</param>
		public void UnLoadFromBundle(AssetKey assetKey){
				if(m_assetsMap.ContainsKey(assetKey.GetKey())){
						Asset asset = m_assetsMap[assetKey.GetKey()];
						asset.Unload();
						m_assetsMap.Remove(assetKey.GetKey());
				}else{
						D.Warn("You try unload an asset that doesn\'t exist or has been unloaded already!");
				}
		}

		/// <summary>
		/// The second collection after WaitForPendingFinalizers reclaims objects that only became
		/// unreachable once their finalizers ran.
		/// </summary>
		public void UnloadUnusedAssetsFromResource(){
				Resources.UnloadUnusedAssets();
				System.GC.Collect();	
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
		}

		/// <summary>
		/// Rebuilds the map from scratch on every call. The first parsed row is skipped, and each
		/// later row needs at least two cells: cell 0 is the asset name and cell 1 the game id.
		/// Rows whose id is 0 or does not parse as an int (TryParse leaves 0) are ignored. Example:
		/// rows ["SoundA","12"] and ["SoundB","12"] give map[12] = ["SoundA","SoundB"].
		/// </summary>
		public void LoadSoundDLCListMapping(TextAsset dlcSoundList){
			m_gameSpecificKeyMap = new Dictionary<int, List<string>>();
			List<List<string>> rows = dlcSoundList.text.Parse();
			for(int i = 1; i < rows.Count; i++){
				int tempGameID = 0;
				string tempAssetKey = rows[i][0];
				int.TryParse(rows[i][1], out tempGameID);
				if(tempGameID != 0){
					if(m_gameSpecificKeyMap.ContainsKey(tempGameID)){
						m_gameSpecificKeyMap[tempGameID].Add(tempAssetKey);
					}else{
						List<string> temp = new List<string>();
						temp.Add(tempAssetKey);
						m_gameSpecificKeyMap.Add(tempGameID, temp);
					}
				}
			}
		}
		private void UnLoadAllAssets(object[] param){			
				// Iterates over a copy of the keys because removing entries while enumerating the
				// dictionary's own Keys would throw.
				List<string> keys = m_assetsMap.Keys.ToList();
				foreach(string eachKey in keys){
						m_assetsMap[eachKey].Unload();						
						m_assetsMap.Remove(eachKey);
				}
		}


}
