/*
 * Drives client start-up as a lazily created singleton. Configure copies server settings from an
 * IGameLoader delegate, LoadGame loads the saved player for a slot, and the server callbacks then
 * step through time, login and session. The current step is kept in m_loadingStatus, and each step
 * reports to the delegate through GameInitializingProgress, CurrentProgress or LoadingFailed.
 * GetTimeCompleted sends a login when the player has no game_user_id and goes straight to the
 * session request otherwise; both paths end in ConnectCompleted. The status is set before each
 * request is sent, so retry can resend the request that matches it.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace ObriTro {
	public class GameLoader {
		private static GameLoader s_instance;
		/// <summary>
		/// Set only by InternalLoadingProgress while the status is still None and the two counts
		/// match, which Configure triggers by reporting (1, 1); LoadGame refuses to run until it is
		/// true.
		/// </summary>
		private bool m_isConfigured;
		/// <summary>
		/// Receives progress and failure reports; stays null until Configure, and most calls check
		/// for null before using it.
		/// </summary>
		private IGameLoader m_gameLoader;
		/// <summary>
		/// Current start-up step; retry switches on it, and InternalLoadingProgress marks the
		/// loader configured only while it is None.
		/// </summary>
		private GameLoadingStatus m_loadingStatus;
		private GameStateManager m_gamestate;
		private MetaManager m_metaManager;
		private MapSocialRequest _currentSocialRequestData;
		/// <summary>
		/// Filled from the login response's advert_data, so it stays null when the login step is
		/// skipped because the player already has a game_user_id.
		/// </summary>
		private List<string> m_advertImageData;

		public List<string> AdvertData {
			get {
				return m_advertImageData;
			}
		}
		
		public IGameLoader GameLoaderDelegate {
			get {
				return m_gameLoader;
			}
		}
		public MapSocialRequest CurrentSocialRequestData {
			get {
				return _currentSocialRequestData;
			}
		}
		
		public GameLoadingStatus CurrentLoadingStatus {
			get {
				return m_loadingStatus;
			}
		}

		/// <summary>
		/// Takes the GameStateManager from Service on the first read of Instance, so that service
		/// must be registered before then.
		/// </summary>
		private GameLoader () {
			m_isConfigured = false;
			m_gameLoader = null;
			m_metaManager = null;
			m_gamestate = Service.Get<GameStateManager> ();
			m_loadingStatus = GameLoadingStatus.None;
		}

		
		
		public static GameLoader Instance {
			get {
				if (s_instance == null) {
					s_instance = new GameLoader ();
				}
				return s_instance;
			}
		}

		public MetaManager MetaDataManager {
			get{ return m_metaManager;}
			set{ m_metaManager = value;}
		}

		public  GameStateManager GameStateManager {
			get{return m_gamestate;  }
		}


		/// <summary>
		/// Passing null leaves the loader unconfigured and reports nothing. A non-null delegate
		/// supplies the app key, log type and server base URL to the static domain and constants,
		/// the server client id is cleared, and then 1 of 1 is reported so the loader counts as
		/// configured.
		/// </summary>
		public void Configure (IGameLoader p_delegate) {
			m_gameLoader = p_delegate;
			if (m_gameLoader != null) {

                ObriTroDomain.ClientAppKey = m_gameLoader.GetClientAppKey();

				ObriTroConstants.GameServerClientId = String.Empty;
                ObriTroConstants.LogType = m_gameLoader.GetLogType();
				ObriTroDomain.GameServerBaseUrl = m_gameLoader.GetGameServerBaseUrl ();	

				InternalLoadingProgress (1, 1);
			}
		}

		/// <summary>
		/// Forwards the counts with the current status to the delegate. Example: Configure reports
		/// (1, 1) while the status is None, so m_isConfigured becomes true; the later (2, 3) and
		/// (3, 3) calls only report progress.
		/// </summary>
		public void InternalLoadingProgress (int completedCount, int totalCount) {
			if (m_loadingStatus == GameLoadingStatus.None && completedCount == totalCount) {
				m_isConfigured = true;
			}
			if (m_gameLoader != null) {
				m_gameLoader.GameInitializingProgress (m_loadingStatus, completedCount, totalCount);
			}
		}



		/// <summary>
		/// Without configuration it reports GAME_LOADER_NOT_CONFIGURED through LoadingFailed.
		/// Otherwise it loads the slot's player into the state manager and reports
		/// Fetched_User_Data.
		/// </summary>
		public void LoadGame (int slotID) {
			if (!m_isConfigured) {
				Debug.Log ("Game Loader is not configured. Please configure it first");
				if (m_gameLoader != null) {
					ResponseStatus responseStatus = new ResponseStatus (StatusCode.GAME_LOADER_NOT_CONFIGURED, String.Empty);
					m_gameLoader.LoadingFailed (m_loadingStatus, responseStatus);
				}
			} else {
				IGameState gameState = new GamePlayerHandler();
				if (gameState != null) {
					// Assigning GamePlayer also starts the state manager's save loop while
					// autosave is on.
					m_gamestate.GamePlayer = gameState.GetPlayer(slotID);
				}
					m_loadingStatus = GameLoadingStatus.Fetched_User_Data;
					m_gameLoader.CurrentProgress(m_loadingStatus);
					InternalLoadingProgress(1, 1);
			}
		}

		/// <summary>
		/// Starts the server handshake (time, then login or session); the start-up calls it once.
		/// </summary>
		public void Connect () {
			m_loadingStatus = GameLoadingStatus.GetTime;
			Service.Get<ServerService> ().GetTime (0, GetTimeCompleted);
		}

		/// <summary>
		/// Expects param[0] to be an HttpResponse whose body is JSON with a numeric time field; a
		/// missing body or a missing key fails loading with the response's status data.
		/// </summary>
		private void GetTimeCompleted (object[] param) {
			HttpResponse httpResponse = param [0] as HttpResponse;
			object value = null;
			if (httpResponse.ResponseData != null) {
				Dictionary <string, object> dict = JsonReader.Deserialize<Dictionary <string, object>> (httpResponse.ResponseData);
				dict.TryGetValue ("time", out value);
			}
			if (value != null) {
				long time = Convert.ToInt64 (value);
				// The player's setter also stores the gap between server time and local time in
				// server_time_difference.
				m_gamestate.GamePlayer.server_time = time;

				// A null game_user_id means no login has been done, so a login is sent and
				// reported as step 1 of 3. Otherwise the saved ids go into m_GB_DEFAULT and the
				// session request is sent as step 2 of 3.
				if (m_gamestate.GamePlayer.game_user_id == null) {
					m_loadingStatus = GameLoadingStatus.Login;
					Service.Get<ServerService> ().Login (1, time, LoginCompleted);
					InternalLoadingProgress (1, 3);
				} else {
					m_gamestate.m_GB_DEFAULT.player_key = m_gamestate.GamePlayer.game_user_id;
					m_gamestate.m_GB_DEFAULT.server_identifier = m_gamestate.GamePlayer.server_identifier;
					m_gamestate.m_GB_DEFAULT.account_type = m_gamestate.GamePlayer.account_type.ToString();
                    m_loadingStatus = GameLoadingStatus.Connect;
					
					Service.Get<ServerService> ().Session (1, ConnectCompleted);
					InternalLoadingProgress (2, 3);
					
				}
			} else if (m_gameLoader != null) {
				m_gameLoader.LoadingFailed (m_loadingStatus, httpResponse.status_data);
			}
		}

		/// <summary>
		/// On success it copies the key and server identifier into m_GB_DEFAULT, also sets the
		/// server identifier on the player, merges the response into the player, keeps the advert
		/// data and opens the session as step 2 of 3.
		/// </summary>
		private void LoginCompleted (object[] param) {
			HttpResponse httpResponse = param [0] as HttpResponse;
			if (httpResponse.IsSuccess ()) {
				LoginResponse response = JsonReader.Deserialize<LoginResponse> (httpResponse.GetDecodedResponse ());
				m_gamestate.m_GB_DEFAULT.player_key = response.player_key;
				m_gamestate.m_GB_DEFAULT.server_identifier = response.server_identifier;
				m_gamestate.GamePlayer.server_identifier = response.server_identifier;
				m_gamestate.GamePlayer.processServerResponse (response);
				m_advertImageData = response.advert_data;
				m_loadingStatus = GameLoadingStatus.Connect;
				Service.Get<ServerService> ().Session (1, ConnectCompleted);
				InternalLoadingProgress (2, 3);
				if (m_gameLoader != null) {
					m_gameLoader.CurrentProgress (m_loadingStatus);
				}
			} else if (m_gameLoader != null) {
				m_gameLoader.LoadingFailed (m_loadingStatus, httpResponse.status_data);
			}
		}

		/// <summary>
		/// Merges the session response into the player, applies its config data and loads language
		/// settings when languages are listed. It then confirms a player exists before reporting
		/// Fetched_User_Data as step 3 of 3.
		/// </summary>
		private void ConnectCompleted (object[] param) {
			HttpResponse httpResponse = param [0] as HttpResponse;
			if (httpResponse.IsSuccess ()) {
				LoginResponse response = JsonReader.Deserialize<LoginResponse> (httpResponse.GetDecodedResponse ());
				m_gamestate.GamePlayer.processServerResponse (response);
				
				ObriTroUtilities.setConfigData(httpResponse.config_data);
				if (!String.IsNullOrEmpty(httpResponse.config_data.live_version))
				{
				}
				if (!String.IsNullOrEmpty(httpResponse.config_data.languages))
				{
					
					// IsInit stops a repeated session from loading the language settings again.
					if(!Service.Get<SqlText>().IsInit())
					{
						Service.Get<SqlText>().LoadLanguageSetting();
						
					}
				}
				StatusCode status = CheckGameLoaded ();
				if (status == StatusCode.SUCCESS) {
					m_loadingStatus = GameLoadingStatus.Fetched_User_Data;
					InternalLoadingProgress (3, 3);
					if (m_gameLoader != null) {
						m_gameLoader.CurrentProgress (m_loadingStatus);
					}
				} else if (m_gameLoader != null) {
					ResponseStatus responseStatus = new ResponseStatus (status, String.Empty);
					m_gameLoader.LoadingFailed (m_loadingStatus, responseStatus);
				}

			} else {
				// A session that is refused because the account is in use on another device shows
				// a popup instead of failing the loading.
				if (httpResponse.Status == StatusCode.PLAYING_FROM_OTHER_DEVICE) {
					m_gameLoader.ShowPopup (httpResponse.Status);
				} else {
                    if (m_gameLoader != null)
                    {
                        m_gameLoader.LoadingFailed(m_loadingStatus, httpResponse.status_data);
                    }
				}
				
			}
		}

		/// <summary>
		/// Resends the request for the current status: None reloads slot 99, GetTime and Login both
		/// restart from the time request, Connect reopens the session, and the finished states do
		/// nothing.
		/// </summary>
		public void retry () {
			switch (m_loadingStatus) {
			case GameLoadingStatus.None:
				LoadGame (99);
				break;
			case GameLoadingStatus.GetTime:
			case GameLoadingStatus.Login:
				Service.Get<ServerService> ().GetTime (0, GetTimeCompleted);
				break;
			case GameLoadingStatus.Connect:
				Service.Get<ServerService> ().Session (1, ConnectCompleted);
				break;
			case GameLoadingStatus.Connected_As_Guest:
			case GameLoadingStatus.Connected_As_FB_User:
			case GameLoadingStatus.Fetched_User_Data:
				break;
			}
		}

		private void LoginToBELRENEXLiveRequestCompleted (object[] param) {
			HttpResponse httpResponse = param [0] as HttpResponse;
            Debug.Log ("loginToBELRENEXLiveRequestCompleted Response =  " + httpResponse.ResponseData);
			if (httpResponse.IsSuccess ()) {
			} else if (m_gameLoader != null) {
				m_gameLoader.LoadingFailed (m_loadingStatus, httpResponse.status_data);
			}
		}
		
		private void UserInfoRequestCompleted (object[] param) {
		}

		/// <summary>
		/// Only checks that a player object exists and returns GAME_STATE_NOT_LOADED when it does
		/// not.
		/// </summary>
		private StatusCode CheckGameLoaded () {
			StatusCode status = StatusCode.SUCCESS;
			if (m_gamestate.GamePlayer == null) {
				status = StatusCode.GAME_STATE_NOT_LOADED;
			}
			return status;	
		}
	}
}
