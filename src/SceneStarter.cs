using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityExtensions;
using JsonFx.Json;
using ObriTro;

public class SceneStarter : MonoBehaviour, IGameLoader
{
	bool _showFBLogin;
	bool _userInitiatedSignIn;
	private float m_targetProgress;
	private bool m_downloadStarted;
	private MultiDownloader m_downloader;
	private int m_downloadTaskCnt;
	private int m_retryCount;
	bool m_isConnectSuccess = true;

	[SerializeField] TweenFade m_SplashFade;
	[SerializeField] GameObject m_openDiaryCanvas;
	[SerializeField] UIClaimScript m_claimCanvas;

	void OnEnable()
	{
		HttpTask.OnForceUpdateRequired += OnForceUpdateRequired;
	}

	void OnDisable()
	{
		HttpTask.OnForceUpdateRequired -= OnForceUpdateRequired;		
	}
	
	void Awake()
	{
		Service.Get<AdsScripts>().RequestCBInterstitial();

		GameUtility.InitializeGameServices();
		SetScreenOrientation();
		Debug.LogError("AWAKE");
		this.StartTask(InitGame());
	}

	void InitLocalizedText()
	{
		
	}

	public string GetGameServerBaseUrl()
	{
#if (UNITY_ANDROID || UNITY_IPHONE) && !UNITY_EDITOR
		return System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080/";
#else
		return System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080/";
#endif
	}
	
	IEnumerator InitGame()
	{
		Debug.LogError("jt 1");
		yield return new WaitForSeconds(0.35f);
		Debug.LogError("jt 2");
		if (!m_downloadStarted)
		{
			Debug.LogError("jt 3");
			m_downloadStarted = true;
			Configure();
		}
	}
	
	void StartGameAfterServerSuccess()
	{
			GamePlayer player = GameUtility.GetGamePlayer();
	}

	void Configure()
	{
		Debug.LogError("jt 4");
		
		Service.Get<SqlText>().LoadLanguageSetting();
		
		Debug.Log("StartScene Configure() called");
		Debug.LogError("jt 5");
		Debug.LogError(Application.persistentDataPath);
        Debug.Log("version not same");
        string fileName = Path.Combine(Application.persistentDataPath, GameConstants.SQLITE_DB_FILE_NAME);
        File.Delete(fileName);
        Service.Get<SqlText>().ConfigureDb(GameConstants.SQLITE_DB_FILE_NAME);
        LoadGame();
	}


	IEnumerator PlaySplashSound()
	{
		yield return new WaitForSeconds(4f);
		D.Warn("Playing splash sound", false);
		Service.Get<SoundService>().playBGM("BGM_SPLASH", 1f, 1f, 128);
	}

	void InitializeGame()
	{
		HttpTask.security_salt = "SECURITY_SALT_PLACEHOLDER";
		HttpTask.e_token = "E_TOKEN_PLACEHOLDER";
		GameLoader.Instance.Configure(this);

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        GameUtility.GetGameStateManager().m_GB_DEFAULT.publisher_id = "JP";
	}
	
	void LoadGame()
	{
		GameLoader.Instance.LoadGame(99);
		
		InitializeGame();
	}
	
	IEnumerator CheckAndDownloadPrerequiredAssetsCoroutine()
	{	
		InitializeGame();
		yield return null;
	}
	
	void SetScreenOrientation()
	{
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToLandscapeLeft = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
	
	
	public void CurrentProgress(GameLoadingStatus status)
	{
			Debug.Log("Start Scene........ CurrentProgress called for status code " + status);
		if (status == GameLoadingStatus.Connected_As_Guest)
		{
		}
		else if (status == GameLoadingStatus.Connect)
		{
		}
		else if (status == GameLoadingStatus.Fetched_User_Data)
		{
		    if (m_isConnectSuccess)
		        D.Warn(" ============== Connect Success =================");
		}
	}
	
	
	public void LoadingFailed(GameLoadingStatus lastStatus,ResponseStatus status)
	{
	    StatusCode errorCode = status.status_no;
	    D.Error("Loading Failed Error code = " + errorCode);
	    switch (errorCode)
	    {
	        case StatusCode.CONNECTION_PROBLEM:
	            Debug.Log("popup needed");

                string errorTitle = Service.Get<LocalizationService>().GetLocalizedText("NO_NET", null);
                string errorMsg = Service.Get<LocalizationService>().GetLocalizedText("NONET_DESC", null);
                string btnName = Service.Get<LocalizationService>().GetLocalizedText("RETRY", null);
                Service.Get<PopupService>().ShowErrorPopup(errorTitle, errorMsg, btnName, (action) =>
                {
	                GameLoader.Instance.retry();
                });
                break;
			case StatusCode.GAME_STATE_NOT_LOADED:
			case StatusCode.META_DATA_NOT_LOADED:
			case StatusCode.UNKNOWN:
			case StatusCode.UNKNOW_ERROR:
                Service.Get<PopupService>().ShowErrorPopup("网路出错", "网路出现不明错误，请稍后重试。", "重试", (action) =>
                {
                    GameLoader.Instance.retry();
                });
			    break;
			case StatusCode.FORCE_UPDATE:
			    Debug.LogError("Force udpate");
				break;
			case StatusCode.MAINTANCE_MODE:
    			break;
		}


        if ((lastStatus == GameLoadingStatus.Connect))
        {
	        m_isConnectSuccess = false;
        }
	}
	
	public IGameState GetGamePlayerHandler()
	{
		Debug.LogError("TEST");
		GamePlayerHandler handler = new GamePlayerHandler();
		return handler;
	}
	
	public string GetClientAppKey()
	{
		return "FACEBOOK_APP_ID_PLACEHOLDER";
	}
	
	public string GetLogType()
	{
		return "test-log";
	}
	
	public Type GetGameMetaManager()
	{
		return typeof(MetaManager);
	}

	public void StartGame()
	{
		Service.Get<SceneService>().VNSceneScreen(true);
	}

	public void ShowPopup(StatusCode code)
	{
		Debug.Log("StartScene ShowPopup called and Error code is " + code);
		switch (code)
		{
			case StatusCode.PLAYING_FROM_OTHER_DEVICE:
				break;
			case StatusCode.SOCIAL_ALREADY_BOUND:
				break;

			case StatusCode.FORCE_UPDATE:
				break;
			case StatusCode.GAME_STATE_RESET:
				break;
		}
	}

	public void GameInitializingProgress(GameLoadingStatus status, int completedCount, int totalCount)
	{
		Debug.Log("Start Scene GameInitializingProgress Current Count = " + completedCount + " Total Count = " + totalCount);
		if (status == GameLoadingStatus.None && completedCount == totalCount)
		{
			GameLoader.Instance.LoadGame(99);
			GameLoader.Instance.Connect();
		}

		switch (status)
		{
			case GameLoadingStatus.Configured:
			    break;
			
			case GameLoadingStatus.GetTime:
			case GameLoadingStatus.Login:
				break;
				
			case GameLoadingStatus.Connect:
				break;
			case GameLoadingStatus.Fetched_User_Data:
				m_SplashFade.enabled = true;
				break;
		}
	}
	
	public void EnterMainScene()
	{
		Debug.LogError("enter main");
		m_openDiaryCanvas.SetActive(true);
		m_openDiaryCanvas.GetComponent<UIDiaryStart>().Init();

		UniversalTimeController.m_TimeController.InitiateTime();
		Service.Get<IAPService>().Initialize();
	}

	public void onFadeOutDone()
	{
		EnterMainScene();
		Destroy(gameObject);
	}
	
	public void OnRetryNetPressed(object[] param)
	{
	}

	void OnDestroy()
	{
		
	}
	
	public void RestoreMetaFiles()
	{
		GameLoader.Instance.retry();
	}

	public void OnForceUpdateRequired(object[] param)
	{
		Debug.LogError(  "FORCE UPDATE REQUIRED" );
	}

	public void OnAndroidBackClicked()
	{
	}
}

public class GamePlayerHandler : IGameState
{
	public ObriTro.Player GetPlayer(int slotID)
	{
		string folderPath = LocalPath.GameStatePath;
		string filePath = folderPath + ObriTroUtilities.GameStateFileName () + slotID;
		if(!ObriTroUtilities.CheckForExists(folderPath, ObriTroUtilities.GameStateFileName() + slotID))
		{
			GamePlayer p = new GamePlayer();
			p.RunDefaultStateScript();
			return p;
		}
		try
		{
			byte[] bytes = File.ReadAllBytes(filePath);

			if (bytes != null && bytes.Length > 0)
			{
				string s = Encoding.UTF8.GetString(bytes);
				string decryptedStr = s.Decrypt();
				byte[] compressedBytes = ObriTroUtilities.DecodeBase64String(decryptedStr);
				string plain = global::Ionic.Zlib.GZipStream.UncompressString(compressedBytes);
				var jsonData = JsonReader.Deserialize<Dictionary<string, object>>(plain);
				GamePlayer p = new GamePlayer();
				p.FromDict(new DictionaryExtended (jsonData));
				return p;
			}
		}
		catch (global::Ionic.Zlib.ZlibException) {
			throw new SystemException("Invalid Data compression");
		}
		return null;
	}
}
