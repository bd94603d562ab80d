/*
 * Opens, orders and closes the app's UI popups, and keeps a few reusable overlays (toasts, fade,
 * blocking, polling). Each Show method calls CreateUiLayer, which instantiates a prefab from the
 * "UiLayers" resource folder, activates it, gives its canvas a sorting order and pushes it on
 * m_popupStack. It then calls Init on the prefab's script. CloseTopestPopup and CloseAllPopups pop
 * and destroy stacked popups and lower m_currentLayer in step, so new popups stack above the ones
 * still open. The overlay properties instantiate their "Persistent" prefab on first access and
 * reuse that one instance afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObriTro; 

public class PopupService : ObriTro.CSingleton {
	GameObject m_pollingObject = null;
	GameObject m_blockingObject = null;
	GameObject m_fadeObject = null;
	GameObject m_registerObject = null;
	TweenFade m_fadeComponent;

	GameObject m_mainTabsObject = null;
	GameObject m_toastObject = null;
	GameObject m_creditToastObject = null;
	GameObject m_missionToastObject = null;

	/// <summary>
	/// Counts ShowPolling calls not yet matched by HidePolling; the polling overlay stays visible
	/// while it is above zero, so nested show/hide pairs can overlap.
	/// </summary>
	int ShowPollingCount = 0;

	// Layer Related
	Stack<GameObject> m_popupStack = new Stack<GameObject>();
	/// <summary>
	/// Used only by the targetLayer overload of CreateUiLayer, which keeps at most one live
	/// instance per prefab name.
	/// </summary>
	Dictionary<string, GameObject> m_layerMap = new Dictionary<string, GameObject>();
	/// <summary>
	/// Raised by each stacked CreateUiLayer call and lowered by each closed stacked popup; a normal
	/// popup sorts at 10 plus this value.
	/// </summary>
	int m_currentLayer = 0;
	/// <summary>
	/// Starts at 91, so the first above-everything popup sorts at 92, the next at 93, and so on.
	/// </summary>
	int m_currentAboveEverythingDepth = 91;

/// Properties
	public GameObject MainTabsObject {
		set {
			m_mainTabsObject = value;
		}
		get {
			return m_mainTabsObject;
		}
	}

	public GameObject ToastObject {
		get {
			// Unity's overloaded null comparison is also true for a destroyed object, so a
			// destroyed toast is instantiated again on the next access; the other lazy properties
			// behave the same.
			if (m_toastObject==null){
				m_toastObject = (GameObject)GameObject.Instantiate (Service.Get<AssetService> ().LoadFromResource ("Persistent", "UIToastPopup"));
			}
			return m_toastObject;
		}
	}

	public GameObject CreditToastObject {
		get {
			if (m_creditToastObject==null){
				m_creditToastObject = (GameObject)GameObject.Instantiate (Service.Get<AssetService> ().LoadFromResource ("Persistent", "UICreditToastPopup"));
			}
			return m_creditToastObject;
		}
	}

	public GameObject MissionToastObject {
		get {
			if (m_missionToastObject==null){
				m_missionToastObject = (GameObject)GameObject.Instantiate (Service.Get<AssetService> ().LoadFromResource ("Persistent", "UIMissionToastPopup"));
			}
			return m_missionToastObject;
		}
	}


	public GameObject FadeObject {
		get { 
			if (m_fadeObject == null) {
				m_fadeObject = (GameObject)GameObject.Instantiate (Service.Get<AssetService> ().LoadFromResource ("Persistent", "Fade"));
			}
			return m_fadeObject; 
		}
	}

	public TweenFade FadeComponent {
		get{ 
			// The component lookup is cached; the first access also instantiates the fade prefab
			// through FadeObject.
			if (m_fadeComponent == null) {
				m_fadeComponent = this.FadeObject.GetComponent<TweenFade> ();
			}
			return m_fadeComponent; 
		}
	}

	public GameObject Blocking {
		get { 
			if (m_blockingObject == null) {
				m_blockingObject = (GameObject)GameObject.Instantiate (Service.Get<AssetService> ().LoadFromResource ("Persistent", "Blocking"));
			}
			return m_blockingObject; 
		}
	}

	public bool IsBlocking {
		get { 
			// Reads the field, not Blocking, so querying never instantiates the prefab; it stays
			// false until Blocking or ActiveBlocking has created it.
			if (m_blockingObject != null) {
				return m_blockingObject.activeSelf;
			}
			return false;
		}
	}

	public GameObject Polling {
		get { 
			// Null until the first ShowPolling call creates the overlay.
			return m_pollingObject; 
		}
	}

	public bool IsPolling {
		get { 
			return ShowPollingCount > 0;
		}
	}




	/////////////////////////////////////////// Popup by name
	public GameObject ShowGeneralInfoPopup(string title, string message, string buttonLabelName = "", bool aboveEverything = false, BELRENEXAction action = null, bool useLabelTextAsKey = false)
	{
		GameObject canvas = this.CreateUiLayer("General_InfoPopup", aboveEverything);
		if(canvas != null)
		{
		}

		return canvas;
	}
	public void ShowPolling() {
		if (m_pollingObject == null) {
			m_pollingObject = (GameObject)GameObject.Instantiate (Service.Get<AssetService> ().LoadFromResource ("Persistent", "Polling"));
		}
		// For example, two ShowPolling calls then one HidePolling leave the count at 1, so the
		// overlay stays shown.
		ShowPollingCount++;

		if (ShowPollingCount > 0 && !this.m_pollingObject.activeSelf) {
			this.m_pollingObject.SetActive (true);
		}
	}

	public void FadeOut(float fadingTime = 0.5f)
	{
		// A zero time falls back to 0.5 seconds, so FadeOut(0) and FadeOut() both use 0.5.
		if (fadingTime == 0.0f) {// default fade out
			FadeComponent.fadeTime = 0.5f;
		} else {
			FadeComponent.fadeTime = fadingTime;
		}

		// Fades from fully opaque to fully transparent; FadeIn sets the opposite pair.
		this.FadeComponent.fromAlpha = 1.0f;
		this.FadeComponent.toAlpha = 0.0f;
		this.FadeComponent.enabled = true;
	}

	public void FadeIn(float fadingTime = 0.5f)
	{
		if (fadingTime == 0.0f) {
			FadeComponent.fadeTime = 0.5f;
		} else {
			FadeComponent.fadeTime = fadingTime;
		}

		this.FadeComponent.fromAlpha = 0.0f;
		this.FadeComponent.toAlpha = 1.0f;
		this.FadeComponent.enabled = true;
	}

	public void ActiveBlocking(bool isEnabled)
	{
		// Going through Blocking instantiates the prefab on first use, even when the call only
		// hides it.
		Blocking.SetActive (isEnabled);
	}

	public void QuestionPopup(Dictionary<string,List<string>> m_Choices, string question)
	{
		GameObject canvas;
		// Loads its prefab by path with Resources.Load instead of AssetService and is not pushed
		// on the popup stack. The coroutine runs on this service, not on the new canvas.
		canvas = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/QuestionCanvas"), new Vector2(0, 0), Quaternion.identity);
		StartCoroutine(canvas.GetComponent<QuestionTrial>().delay(m_Choices, question));
	}
	public void ShowThreadPopup(int tid, string subject = "") {
		ShowPostsPopup(tid, subject);
	}
	public void ShowMyThreadPopup() {
		GameObject canvas = CreateUiLayer("UIMyThreadCanvas", false);
		if (canvas != null) {
			canvas.GetComponent<MyThreadMainScript>().Init();
		}
	}
	public void ShowFavoritePopup() {
		GameObject canvas = CreateUiLayer("UIFavoriteCanvas", false);
		if (canvas != null) {
			canvas.GetComponent<UIFavoriteMainScript>().Init();
		}
	}
	public void ShowSettingsPopup() {
		GameObject canvas = CreateUiLayer("SettingsPopup", false);
		if (canvas != null) {
			canvas.GetComponent<UISettingsScript>().Init();
		}
	}
	public void ShowMyPostPopup() {
		GameObject canvas = CreateUiLayer("UIMyPostCanvas", false);
		if (canvas != null) {
			canvas.GetComponent<MyPostMainScript>().Init();
		}
	}
	public void LoginPopup()
	{
		CreateUiLayer ("UILoginCanvas", false);
	}
	public void RegisterPopup()
	{
		// Because of Unity's null check, the top popup is closed only while the previous register
		// layer still exists.
		if (m_registerObject != null) {
			this.CloseTopestPopup ();
		}
		m_registerObject =CreateUiLayer ("UIRegisterCanvas", false);
	}

	public void ShowErrorPopup(string subject, string desc, string buttons, BELRENEXAction action=null) {
		// Passing true puts this popup in the above-everything band. The info, yes/no, buy-keys,
		// no-key and season popups do the same.
		GameObject canvas = CreateUiLayer("UIRetryNetPopup", true);
		if (canvas != null) {
			canvas.GetComponent<UIPopupRetryNet>().Init(subject, desc, buttons, action);
		}
	}

	public void ShowInfoPopup(string message) {
		GameObject canvas = CreateUiLayer("UIInfoPopup", true);
		if (canvas != null) {
			canvas.GetComponent<UIPopupInfo>().Init(message);
		}
	}

	public void ShowConfirmationPopup(BELRENEXAction onYes) {
		GameObject canvas = CreateUiLayer("UIYesNoPopup", true);
		if (canvas != null) {
			canvas.GetComponent<UIPopupYesNoScript>().Init(onYes);
		}
	}
		
	public void ShowGeneralYesNoPopup(string subject, string desc, string buttonYes, string buttonNo, BELRENEXAction yesAction=null, BELRENEXAction noAction=null) {
		GameObject canvas = CreateUiLayer("UIYesNoPopup", true);
		if (canvas != null) {
			canvas.GetComponent<UIPopupYesNoScript>().Init(subject, desc, buttonYes, buttonNo, yesAction, noAction);
		}
	}
	public void ShowAdvertPopup(List<string> imageLinks){
		GameObject canvas = CreateUiLayer("UIAdvertPageView", false);
		if (canvas != null) {
			canvas.GetComponent<UIPopupAdvertPageView>().Init(imageLinks);
		}
	}
	public void ShowPostsPopup(int tid , string subject) {
		GameObject canvas = CreateUiLayer("UIThreadComments", false);
		if (canvas != null) {
			canvas.GetComponent<PostPanelInstantiator>().Init(tid, subject);
		}
	}

	public void ShowToast(string toastString)
	{
		// The same toast instance is reactivated and initialised again; no new object is created
		// per toast.
		ToastObject.SetActive (true);
		ToastObject.GetComponent<UIToastScript> ().Init (toastString);

	}

	public void ShowCreditToast(int credit, string reason )
	{
		string showToastString = string.Empty;
		// Maps the reason key to a fixed label; any other key gets the literal text "default".
		switch (reason) {
		case "post":
			showToastString = "发表帖子";
			break;
		case "reply":
			showToastString = "回复帖子";
			break;
		case "search":
			showToastString = "搜索";
			break;
		case "daylogin":
			showToastString = "每日登入";
			break;
		default:
			showToastString = "default";
			break;
		}
		CreditToastObject.SetActive (true);
		// The sign is written by hand. Credit 5 gives "+5", credit -3 gives "-3" via Math.Abs, and
		// credit 0 takes the else branch and gives "-0".
		if (credit > 0) {
			CreditToastObject.GetComponent<UIToastScript> ().Init (showToastString + " 贝壳 +" + credit);
		} else {
			CreditToastObject.GetComponent<UIToastScript> ().Init (showToastString + " 贝壳 -" + Math.Abs (credit));
		}

	}

	public void ShowMissionToast(int credit, int taskID)
	{
		MissionToastObject.SetActive (true);
		// Always writes a plus sign, whatever the sign of credit.
		MissionToastObject.GetComponent<UIMissionToastScript> ().Init (taskID , "贝壳 +" + credit);

	}


	// Messages
	public void ShowCommentsPopup(int uid) {
		GameObject canvas = CreateUiLayer("UIComments", false);
		if (canvas != null) {
			canvas.GetComponent<CommentsHandler>().Init(uid);
		}
	}


	public void ShowHomeComments() {
		GameObject canvas = CreateUiLayer("UIComments", false);
		if (canvas != null) {
			canvas.GetComponent<CommentsHandler>().HomeInit();
		}
	}

	public void ShowDoURL(int uid, bool editPanel = true) {
		GameObject canvas = CreateUiLayer("UIDoURL", false);
		if (canvas != null) {
			canvas.GetComponent<DoURLMainScript>().Init(uid, editPanel);
		}
	}

	public void ShowMyDoURL() {
		GameObject canvas = CreateUiLayer("UIDoURL", false);
		if (canvas != null) {
			canvas.GetComponent<DoURLMainScript>().MyInit();
		}
	}

	public void ShowSearchThread() {
		CreateUiLayer("UISearch", false);
	}

	public void ShowEditPostPopup(string subject, int tid){
		GameObject canvas = CreateUiLayer("UIPostEditPopup", false);
		if (canvas != null) {
			canvas.GetComponent<UIPostEditPopupScript>().InitReplyForPost(subject,tid);
		}
	}
	public void ShowUserProfile(int uid){
		GameObject canvas = CreateUiLayer("UIUserProfile", false);
		if (canvas != null) {
			canvas.GetComponent<UIUserProfileScript>().Init(uid);
		}
	}
	public void ShowMatchResult(List<int> user_trait, List<int> partner_trait){
		GameObject canvas = CreateUiLayer("UIMatchResult", false);
		if (canvas != null) {
			canvas.GetComponent<MatchResultScript>().Init(user_trait, partner_trait);
		}
	}
	public void ShowUploadCanvas(){
		CreateUiLayer("UIUploadCanvas", false);
	}
	public void ShowFavoriteButton(){
		CreateUiLayer("UIFavoriteMenu", false);
	}
	public void ShowReplyComment(int cid, string message){
		GameObject canvas = CreateUiLayer("UIReplyCommentCanvas", false);
		if (canvas != null) {
			canvas.GetComponent<ReplyComment>().Init(cid, message);
		}
	}
	public void ShowMissionsCanvas(){
		GameObject canvas = CreateUiLayer("UIMissionsCanvas", false);
		if (canvas != null) {
			canvas.GetComponent<MissionMainScript>().Init();
		}
	}
	public void DLCDownloader(List<string> urls, BELRENEXAction callback=null, bool isBGneeded = false){
		GameObject dlcDownloader = CreateUiLayer("UIDLCDownloader", false);
		if(dlcDownloader != null)
		{
			dlcDownloader.GetComponent<DLCDownloader>().Init(urls, callback, isBGneeded);
		}
	}

	public void BuyKeyPopup(BELRENEXAction callback=null)
	{
		GameObject buyKeyPopup = CreateUiLayer("UIBuyKeysPopup", true);
		if(buyKeyPopup != null)
		{
			buyKeyPopup.GetComponent<UIBuyKeysScript>().Init(callback);
		}
	}
	public void NoKeyPopup()
	{
		CreateUiLayer("UINoKeyPopup", true);
	}
	public void ShowSeasonInfoPopup(string message) {
		GameObject canvas = CreateUiLayer("UISeasonInfoPopup", true);
		if (canvas != null) {
			canvas.GetComponent<UISeasonInfoPopup>().Init(message);
		}
	}

	public void CloseAllPopups()
	{
		// Each pop lowers m_currentLayer by one. m_currentAboveEverythingDepth is not changed.
		while (m_popupStack.Count > 0) {
			GameObject popup = m_popupStack.Pop();
			m_currentLayer--;
			GameObject.DestroyObject(popup);
		}
		// unload unused resource to save space
		Service.Get<AssetService>().UnloadUnusedAssetsFromResource();
	}
	public void CloseTopestPopup() {
		// Returning early on an empty stack keeps m_currentLayer from dropping without a matching
		// pop.
		if (m_popupStack.Count == 0) {
			return;
		}
		GameObject popup = m_popupStack.Pop();
		m_currentLayer--;
		// Closes stacked popups only; layers made by the targetLayer overload live in m_layerMap
		// and are not touched here.
		GameObject.DestroyObject(popup);
	}

	public void HidePolling() {
		// The count is clamped at zero so extra hides cannot push it negative. The overlay is
		// hidden once the count is back at zero.
		this.ShowPollingCount--;

		if (ShowPollingCount <= 0) {
			this.ShowPollingCount = 0;
		}

		// The null check covers HidePolling being called before any ShowPolling created the
		// overlay.
		if (ShowPollingCount == 0 && this.m_pollingObject != null && this.m_pollingObject.activeSelf) {
			this.m_pollingObject.SetActive (false);
		}
	}

	void CleanLayerMap()
	{
		if (m_layerMap == null || m_layerMap.Count <= 0) {
			return;
		}
		List<string> deleteKeyList = new List<string>();
		// Keys are collected first and removed afterwards, because changing a Dictionary while
		// enumerating it throws InvalidOperationException.
		foreach (KeyValuePair<string,GameObject> pair in m_layerMap) {
			// Unity's null comparison is true here for layers that were destroyed, which are then
			// dropped from the map.
			if (pair.Value == null) {
				deleteKeyList.Add (pair.Key);
			}
		}
		foreach (string key in deleteKeyList) {
			m_layerMap.Remove (key);
		}
	}

	/// <summary>
	/// Stacked variant. Example: with no popups open, a normal layer raises m_currentLayer to 1 and
	/// sorts at 11. An above-everything layer next raises the depth to 92 and sorts there, and also
	/// raises m_currentLayer to 2.
	/// </summary>
	GameObject CreateUiLayer(string uilayerName, bool aboveEverthing = false)
	{
		GameObject layerObject = (GameObject)GameObject.Instantiate(Service.Get<AssetService>().LoadFromResource("UiLayers", uilayerName));
		if (!layerObject.activeSelf) {
			layerObject.SetActive(true);
		}
		// layer
		m_currentLayer++;
		if (aboveEverthing) {
			m_currentAboveEverythingDepth++;
		}

		// Only the first Canvas found in the hierarchy gets the order; a prefab without one keeps
		// its own sorting.
		Canvas canvas = layerObject.GetComponentInChildren<Canvas> ();
		if (canvas != null) {
			canvas.sortingOrder = aboveEverthing ? m_currentAboveEverythingDepth : (10 + m_currentLayer);
		}

		if (m_popupStack.Contains(layerObject))
			return null;

		if (!m_popupStack.Contains(layerObject))
			m_popupStack.Push(layerObject);

		return layerObject;
	}

	void ApplyBlurEffect(){
		if (m_popupStack.Count > 0) {
			// Only the topmost popup is blurred, through a Camera in its children. A Blur
			// component is added if missing, then set to downsample 1, size 2 and one iteration.
			GameObject popup = m_popupStack.Peek();
			Camera cam = popup.GetComponentInChildren<Camera>();
			if (cam != null) {
				Blur blur = cam.gameObject.GetComponent<Blur>();
				if (blur == null) {
					blur = cam.gameObject.AddComponent<Blur>();
				}
				blur.enabled = true;
				blur.downsample = 1;
				blur.blurSize = 2.0f;
				blur.blurIterations = 1;
			}
		}
	}

	void removeBlurEffect(){
		if (m_popupStack.Count > 0) {
			GameObject popup = m_popupStack.Peek();
			if (popup != null)
				popup.GetComponentInChildren<Camera>().gameObject.GetComponent<Blur>().enabled = false;
		}
	}

	/// <summary>
	/// Map-based variant. The caller picks the sorting order, the layer is not pushed on the stack,
	/// and m_currentLayer is not changed.
	/// </summary>
	GameObject CreateUiLayer(string uilayerName, int targetLayer, bool aboveEverthing = false)
	{
		GameObject layerObject = (GameObject)GameObject.Instantiate(Service.Get<AssetService>().LoadFromResource("UiLayers", uilayerName));
		if (!layerObject.activeSelf) {
			layerObject.SetActive(true);
		}
		// layer
		Canvas canvas = layerObject.GetComponentInChildren<Canvas> ();
		if (canvas != null) {
			// Above-everything here reuses the current depth without raising it, so it shares an
			// order with the latest above-everything stacked popup.
			canvas.sortingOrder = aboveEverthing ? m_currentAboveEverythingDepth : targetLayer;
		}

		// The new instance is already created when the old one of the same name is destroyed, so
		// the map ends with only the new one.
		if (m_layerMap.ContainsKey (uilayerName)) {
			GameObject oldLayer = m_layerMap[uilayerName];
			m_layerMap.Remove (uilayerName);
			GameObject.DestroyObject (oldLayer);
		}
		m_layerMap.Add (uilayerName, layerObject);

		return layerObject;
	}
}
