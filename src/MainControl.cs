/*
 * Builds and refreshes the profile screen: a top panel with avatar, name and group title, four
 * counters cloned from a template into the mid panel, and four buttons cloned into the bottom
 * panel. InitialInit does the one-time build and defers the cloning to coroutines. Init only
 * refreshes the top panel and rewrites the counters on clones that already exist, so it depends on
 * InitialInit having run first. Both read login state and counts from GameUtility.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ObriTro;
using JsonFx.Json;

public class MainControl : MonoBehaviour {

	[SerializeField] GameObject m_topPanel;
	[SerializeField] GameObject m_topText;
	[SerializeField] GameObject m_topProfileImage;
	[SerializeField] GameObject m_topEmail;
	[SerializeField] GameObject m_topGroupTitle;

	[SerializeField] GameObject m_midPanel;
	[SerializeField] GameObject m_midSubPanel;

	[SerializeField] GameObject m_bottomPanel;
	[SerializeField] GameObject m_bottomButton;

	// The avatar sprite (and its texture) made from the saved file, released when a refresh replaces it.
	Sprite m_avatar;

	/// <summary>
	/// Set in Awake, so it holds whichever MainControl woke last and stays null before any Awake.
	/// </summary>
	public static MainControl Instance;
	void Awake()
	{
		Instance = this;
	}

	public void Init()
	{
		Dictionary<string, string> tempTopPanel = new Dictionary<string, string>();
		tempTopPanel.Add("topText", "测试");
		tempTopPanel.Add("profile", "noavatar_middle");
		tempTopPanel.Add("username", "立即登入");
		tempTopPanel.Add("grouptitle", "Title");
		TopPanel(tempTopPanel);

		Dictionary<int, string> tempMidPanel = new Dictionary<int, string>();
		// Keys 0 to 3 must equal the sibling indices of the counter clones, because MidPanelUpdate
		// looks values up by sibling index.
		tempMidPanel.Add(0, GameUtility.GetGamePlayer().getThreadCount().ToString()); //threads
		tempMidPanel.Add(1, GameUtility.GetGamePlayer().getFavoritesCount().ToString()); //favourites
		tempMidPanel.Add(2, GameUtility.GetGamePlayer().getPostCount().ToString()); //posts
		tempMidPanel.Add(3, GameUtility.GetGamePlayer().getCreditsCount().ToString()); //credits
		MidPanelUpdate(tempMidPanel);
	}

	public void InitialInit()
	{
		Dictionary<string, string> tempTopPanel = new Dictionary<string, string>();
		tempTopPanel.Add("topText", "测试");
		tempTopPanel.Add("profile", "noavatar_middle");
		tempTopPanel.Add("username", "立即登入");
		tempTopPanel.Add("grouptitle", "Title");
		TopPanel(tempTopPanel);

		List<int> subValue = new List<int>();
		subValue.Add(GameUtility.GetGamePlayer().getThreadCount());
		subValue.Add(GameUtility.GetGamePlayer().getFavoritesCount());
		subValue.Add(GameUtility.GetGamePlayer().getPostCount());
		subValue.Add(GameUtility.GetGamePlayer().getCreditsCount());
		List<string> subText = new List<string>();
		subText.Add("帖子");
		subText.Add("收藏");
		subText.Add("跟帖");
		subText.Add("贝壳");
		StartCoroutine(MidPanelDelay(subValue, subText));

		List<string> iconName = new List<string>();
		iconName.Add("vellatec - Speech");
		iconName.Add("vellatec - Smiley");
		iconName.Add("vellatec - Task");
		iconName.Add("vellatec - Settings");

		List<string> rightTextValue = new List<string>();
		rightTextValue.Add("留言板");
		rightTextValue.Add("心情墙");
		rightTextValue.Add("任务");
		rightTextValue.Add("设置");

		List<string> leftTextValue = new List<string>();

		StartCoroutine(BottomPanelDelay(iconName, rightTextValue, leftTextValue));

		//avatar button
		m_topProfileImage.GetComponent<Button>().onClick.AddListener(() =>
			{
				OnClickProfileImage();
			});
	}

	void OnClickProfileImage()
	{
		// Only a logged-out player gets the login popup; a click while logged in does nothing.
		if(!GameUtility.GetGamePlayer().is_logged_in)
		{
			Service.Get<PopupService>().LoginPopup();
		}
	}

	void TopPanel(Dictionary<string,string> TopPanelDict)
	{
		m_topText.GetComponent<Text>().text = TopPanelDict["topText"];
		// The saved avatar file is used only when the player is logged in, has a profile picture
		// and the file exists. Otherwise the sprite is loaded from Resources under Icons/ plus the
		// profile value.
		if(GameUtility.GetGamePlayer().is_logged_in && GameUtility.GetGamePlayer().has_profile_pic && File.Exists(Application.persistentDataPath + "/userimage.png"))
		{
			byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/userimage.png");
			Texture2D texture = new Texture2D(128, 128);
			texture.LoadImage(bytes);
			// Destroying the previous sprite and its texture before making new ones stops each
			// refresh from leaving another texture in memory.
			if(m_avatar != null) { Destroy(m_avatar.texture); Destroy(m_avatar); }
			m_avatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f));
			m_topProfileImage.GetComponent<Image>().sprite = m_avatar;
		}
		else
		{
			m_topProfileImage.GetComponent<Image>().sprite = Resources.Load("Icons/" + TopPanelDict["profile"], typeof(Sprite)) as Sprite;
		}
		if(GameUtility.GetGamePlayer().is_logged_in)
		{
			m_topEmail.GetComponent<Text>().text = GameUtility.GetGamePlayer().username;
			m_topGroupTitle.SetActive(true);
			m_topGroupTitle.GetComponent<Text>().text = GameUtility.GetGamePlayer().grouptitle;
		}
		else
		{
			m_topEmail.GetComponent<Text>().text = TopPanelDict["username"];
			m_topGroupTitle.SetActive(false);
		}
	}

	//to create my mid panel
	IEnumerator MidPanelDelay (List<int> subValue, List<string> subText){
		// WaitForSeconds(0) puts the cloning off to a later frame.
		yield return new WaitForSeconds (0);
		Vector2 midSubPanelLoc = new Vector2(m_midSubPanel.transform.position.x, m_midSubPanel.transform.position.y);

		// Exactly four clones are made, so subValue and subText need at least four entries each.
		// Clone i takes sibling index i, which MidPanelUpdate later uses as its key.
		for(int i=0; i<4; i++)
		{
			GameObject clone = Instantiate(m_midSubPanel, midSubPanelLoc, Quaternion.identity);
			clone.transform.SetParent(m_midPanel.transform, false);
			clone.transform.SetSiblingIndex(i);
			clone.GetComponent<MidPanelHandler>().SubValue(subValue[i].ToString()); 
			clone.GetComponent<MidPanelHandler>().SubText(subText[i]); 
		}

		// The template is hidden once cloned, and MidPanelUpdate skips inactive children.
		m_midSubPanel.SetActive(false);
	}

	//to create my bottom panel
	IEnumerator BottomPanelDelay(List<string> iconName, List<string> rightTextValue ,List<string> leftTextValue){
		yield return new WaitForSeconds (0);

		Vector2 bottomButtonLoc = new Vector2(m_bottomButton.transform.position.x, m_bottomButton.transform.position.y);
		// One button is made per icon name, so rightTextValue needs at least as many entries as
		// iconName.
		for(int i=0; i<iconName.Count; i++)
		{
			GameObject clone = Instantiate(m_bottomButton, bottomButtonLoc, Quaternion.identity);
			clone.transform.SetParent(m_bottomPanel.transform, false);
			clone.transform.SetSiblingIndex(i);
			clone.GetComponent<BottomPanelHandler>().AddIcon(iconName[i]);
			clone.GetComponent<BottomPanelHandler>().RightText(rightTextValue[i]);
		}

		m_bottomButton.SetActive(false);
		// Deactivating this object hides the screen after the build, and any coroutine still
		// waiting on it stops.
		this.gameObject.SetActive(false);
	}

	//to update the mid panel when new information received
	void MidPanelUpdate(Dictionary<int, string> MidPanelDict)
	{
		// Only active children are updated, each keyed by its sibling index. An active child whose
		// index is not a key throws KeyNotFoundException.
		foreach (Transform child in m_midPanel.transform) {
			if(child.gameObject.activeSelf)
			{
				int s_index = child.transform.GetSiblingIndex();
				child.gameObject.GetComponent<MidPanelHandler>().SubValue(MidPanelDict[s_index]); 
			}
		}
	}
}
