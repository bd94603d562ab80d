/*
 * Fills one entry of the story list from a diary row and handles taps on it. UseValues colours the
 * entry, trims the message to two lines and picks a marker. ShowStory either spends a key on the
 * locked story, opens a story whose images are present, or downloads them first. ForceShowStory
 * and ForceOpenStory finish those paths, and the shared transitioning flag keeps a second tap from
 * starting another.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using ObriTro;
using System;
using System.Text.RegularExpressions;

public class UIStoryValues : MonoBehaviour {

	[SerializeField] private Text m_subjText;
	[SerializeField] private Text m_messText;
	[SerializeField] private UIClaimScript m_claimscript;
	[SerializeField] private Image m_storyImage;
	[SerializeField] private GameObject m_storyCanvas;
	[SerializeField] private Texture2D m_unlockImage;
	[SerializeField] private Text m_monthText;
	[SerializeField] private GameObject m_monthContainer;
	[SerializeField] private Text m_dateText;
	[SerializeField] private GameObject m_lockedMarker;
	[SerializeField] private GameObject m_newMarker;
	[SerializeField] private GameObject m_currMarker;
	[SerializeField] private GameObject m_footerCanvas;
	[SerializeField] private Image m_texturePanel;
	[SerializeField] private List<Sprite> m_textures = new List<Sprite>();
	private int m_did;
	private int m_myColorInt;
	private string m_dealingText;
	private List<string> m_images;
	private Color m_myColor;
	[SerializeField] private GameObject m_lockAnimationCanvas;

	public void UseValues(Dictionary<string,string> DiaryData, Texture2D storyimg = null) {
		// The colour index comes from the TextureColorInt preference and selects both a texture
		// and a colour, so m_textures needs an entry for every colour.
		m_texturePanel.overrideSprite = m_textures [PlayerPrefs.GetInt ("TextureColorInt")];

		m_myColorInt = PlayerPrefs.GetInt("TextureColorInt");

		ColorUtility.TryParseHtmlString ("#" + GameConstants.GAME_COLORS [m_myColorInt], out m_myColor);

		m_subjText.color = m_myColor;
		m_texturePanel.color = m_myColor;

		// The stored index then advances by one and wraps to 0 after the last colour, so entries
		// take the colours in turn; with 5 colours, index 4 goes back to 0.
		if(PlayerPrefs.GetInt("TextureColorInt") < (GameConstants.GAME_COLORS.Length-1))
			PlayerPrefs.SetInt ("TextureColorInt", PlayerPrefs.GetInt ("TextureColorInt") + 1);
		else
			PlayerPrefs.SetInt ("TextureColorInt", 0);
		
		m_did = int.Parse(DiaryData["did"]);
		m_subjText.text = DiaryData["subject"];
		m_images = DiaryData["attachment"].Split(new char[]{' '}).ToList();

		// Removes each [attach]number[/attach] tag together with the newline after it, so
		// "Hi\n[attach]12[/attach]\nthere" becomes "Hi\nthere".
		string _strippedMessage = Regex.Replace(DiaryData["message"], "\\[attach\\]\\d+\\[/attach\\]\n", string.Empty);
		string[] _words = _strippedMessage.Split(new char[] {' '});
		int _countLines = 0;
		m_messText.text = string.Empty;
		float maxWidth = m_messText.rectTransform.rect.width;

		string _MessageRemoveLast = string.Empty;
		string _MessageRemoveSecLast = string.Empty;
		string _storyText = string.Empty;
		TextGenerator generator = new TextGenerator();
		TextGenerationSettings settings = m_messText.GetGenerationSettings(m_messText.rectTransform.rect.size);
		// Words are added one at a time, and the two previous texts are kept as fallbacks. The
		// first word that overflows the width moves to a new line, and the second overflow stops
		// the loop. If three overflows in one two three, the text becomes one two, a newline, then
		// three.
		for (int i = 0; i < _words.Length; i++) {
			_MessageRemoveSecLast = _MessageRemoveLast;
			_MessageRemoveLast = _storyText;
			_storyText += _words[i]+" ";
			if (generator.GetPreferredWidth(_storyText, settings) > maxWidth) {
				if( _countLines > 0)
					break;
				_countLines++;
				_storyText = _MessageRemoveLast + "\n" + _words[i] + " ";
			}
		}
		Debug.LogError (m_messText);
		// A text that fits is shown whole. Otherwise it cuts the trailing space and appends "...";
		// if that still overflows, it falls back one more word.
		bool _fits = generator.GetPreferredWidth(_storyText, settings) <= maxWidth;
		_storyText = _fits ? _storyText.TrimEnd(' ') : (_MessageRemoveLast.TrimEnd(' ') + "...");
		if (!_fits && generator.GetPreferredWidth(_storyText, settings) > maxWidth)
			_storyText = (_MessageRemoveSecLast.TrimEnd(' ') + "...");
		m_messText.text = _storyText;

		if (storyimg != null)
		{
			m_monthContainer.gameObject.SetActive(false);
			m_dateText.gameObject.SetActive(false);
			m_storyImage.gameObject.SetActive(true);
			m_storyImage.overrideSprite = Sprite.Create(storyimg, new Rect(0, 0, storyimg.width, storyimg.height), Vector2.zero);
			ChangeMarker(m_lockedMarker);
		}
		else
		{
			// Without an image, an answered story gets the current marker if its answer is the
			// last entry in m_choiceAns and no marker otherwise; an unanswered story gets the new
			// marker.
			if (GameUtility.GetGamePlayer().m_choiceAns.Count > 0) {
				if (GameUtility.GetGamePlayer ().m_choiceAns.ContainsKey (m_did.ToString ())) {
					if (GameUtility.GetGamePlayer ().m_choiceAns.ElementAt (GameUtility.GetGamePlayer ().m_choiceAns.Count - 1).Key != m_did.ToString ())
						ChangeMarker (null);
					else
						ChangeMarker (m_currMarker);
				} else {
					ChangeMarker (m_newMarker);
				}
			} else
				ChangeMarker (m_newMarker);
			m_monthContainer.gameObject.SetActive(true);
			m_dateText.gameObject.SetActive(true);
			// The entry date is split on whitespace and its second part is shown, so the date
			// needs at least two parts.
			string[] _dates = DiaryData["dateofentry"].Split();
			m_monthText.text = Service.Get<LocalizationService>().GetLocalizedText("MONTH_TEXT", null);
			m_dateText.text = _dates[1];
		}
	}

	private void FormatDocument(BBCodeDocument doc)
	{
		// The BBCode walk appends to m_dealingText, and the gathered text is shown once the
		// top-level nodes are done, then cleared.
		foreach(BBCodeObject bbObject in doc.childNodes)
		{
			CrawlBBCodeObj (bbObject);
		}
		if (m_dealingText != string.Empty) {
			AddText (m_dealingText);
			m_dealingText = string.Empty;
		}
	}
	private void CrawlBBCodeObj(BBCodeObject obj)
	{

		// These tags add nothing to the text, and their inner objects are skipped too.
		if (obj.tag == "attach" || obj.tag == "link" || obj.tag == "q" || obj.tag == "next" || obj.tag == "c" || obj.tag == "animated" || obj.tag == "fps")
			return;

		if (obj.content != string.Empty) {
			if (obj.tag == "p") {
				m_dealingText = m_dealingText
				+ "\r\n";
			}
			var str = obj.content;
			var stringBuilder = string.Empty;
			bool isBracket = false;
			int childCount = 0;
			// Text outside brackets is copied. A [bbcodechild] placeholder is replaced by the next
			// inner object in order, and any other bracketed name is written back as it was. With
			// one child, "Hi [bbcodechild] [b]" gives Hi, then the child's text, then [b]. A [
			// that never closes drops what followed it.
			foreach(var c in str)
			{
				if(!isBracket)
				{
					if (c == '[')
						isBracket = true;
					else
					{
						m_dealingText = m_dealingText
						+ c;
					}
				}
				else
				{
					if(c == ']')
					{
						if(stringBuilder == "bbcodechild" && obj.innerObject.Count > childCount)
						{
							CrawlBBCodeObj (obj.innerObject[childCount]);
							childCount++;
						}
						else
						{
							m_dealingText = m_dealingText
							+ "[" + stringBuilder + "]";
						}
						isBracket = false;
						stringBuilder = string.Empty;
					}
					else
						stringBuilder += c;
				}
			}
		}
	}

	private void ChangeMarker(GameObject markerType) {
		if (markerType != null) {
			// Each call adds a new copy of the marker prefab as the first child, which Unity UI
			// draws behind the other children; null adds nothing.
			GameObject marker = Instantiate (markerType);
			marker.transform.SetParent (transform, false);
			marker.transform.SetAsFirstSibling ();
			marker.SetActive (true);
		}
	}
	private void AddText(string text)
	{
		m_messText.text = text;
	}

	public void ForceShowStory()
	{
		// Spends the key and unlocks this story before the lock animation starts; calling
		// DLCCallback with no arguments takes its finished branch.
		m_footerCanvas.GetComponent<UIFooterScript> ().UseKey (m_did.ToString());

		m_lockAnimationCanvas.SetActive (true);
		m_lockAnimationCanvas.GetComponent<LockAnimationScript>().Init (new BELRENEXAction (LockAnimationCallback));
		DLCCallback ();
		UniversalTimeController.m_TimeController.ForceResetTime();
		m_footerCanvas.GetComponent<UIFooterScript> ().Init ();
	}

	public void ShowStory()
	{
		if (!UniversalController.m_UniversalGameController.m_isTransitioning)
		{
			int _lockedDID = GameUtility.GetGamePlayer().lockedDID;
			// A lockedDID of 0 means no story is locked. Only the locked entry asks for a key, and
			// with one available the key claimer takes over with this entry's image.
			if (_lockedDID != 0 && _lockedDID == m_did) {
				if (GameUtility.GetGamePlayer ().numofKeys > 0 || GameUtility.GetGamePlayer ().unlimitedKeys == 1) {
					Debug.LogError ("Unlock Story!");
					KeyClaimerScript.m_KeyClaimerController.UpdateNewKey(m_storyImage.GetComponent<RectTransform>(),this);
					UniversalController.m_UniversalGameController.m_isTransitioning = true;
				} else {
					Service.Get<SoundService>().PlayOneShot("snd_choiceselected");
					Service.Get<PopupService>().BuyKeyPopup(null);
				}
			} else {
				
				// If isFileExisting finds the images, the story opens at once. Otherwise the
				// images are downloaded when a network is available and the story opens in the
				// callback; with no network, a connection error is shown.
				if (m_claimscript.isFileExisting (m_images)) {
					OpenStory ();
				} else if (!ObriTroUtilities.IsNetworkNotAvailable ()) {
					Service.Get<PopupService>().DLCDownloader (m_images, new BELRENEXAction (NoImageFoundCallback), true);
				} else {
					ConnectionError ();
				}
				m_footerCanvas.GetComponent<UIFooterScript> ().Init ();
			}
		}
	}

	private void NoImageFoundCallback(params object[] param)
	{
		OpenStory ();
	}

	private void LockAnimationCallback(params object[] param)
	{
		Service.Get<PopupService>().FadeOut(.5f);
		m_claimscript.CreateStoryList ();
		m_lockAnimationCanvas.SetActive (false);
	}

	private void DLCCallback(params object[] param)
	{
		// Any argument means the download lost its connection, so the lock canvas is hidden; no
		// argument means the download finished.
		if (param.Count () > 0) {
			m_lockAnimationCanvas.GetComponent<LockAnimationScript> ().LostConnection ();
			m_lockAnimationCanvas.SetActive (false);
		} else {
			m_lockAnimationCanvas.GetComponent<LockAnimationScript> ().DLCOver ();
		}
	}

	public void ForceOpenStory(){
		m_storyCanvas.SetActive(true);
		// m_myColorInt holds the index read before UseValues advanced it, so the story uses the
		// same colour as its entry.
		m_storyCanvas.GetComponent<UIWholeStory> ().Init (m_did, m_myColorInt);
		m_footerCanvas.GetComponent<UIFooterScript> ().ToggleChildImages (false);
		m_claimscript.gameObject.SetActive (false);
	}

	private void OpenStory()
	{
		if (!UniversalController.m_UniversalGameController.m_isTransitioning)
		{
			Service.Get<SoundService>().PlayOneShot("snd_pageflip");
			UniversalController.m_UniversalGameController.m_isTransitioning = true;
			UniversalController.m_UniversalGameController.StoryListAnimationBoolSet(true, UniversalController.StoryListToDo.LoadStory);
			UniversalController.m_UniversalGameController.SetStoryToLoad(this);
		}
	}

	private void ConnectionError()
	{
		string _title = Service.Get<LocalizationService>().GetLocalizedText("NETWORK_ERROR",null);
		string _message = Service.Get<LocalizationService>().GetLocalizedText("NETWORK_DESC",null);
		string _close = Service.Get<LocalizationService>().GetLocalizedText("OK_TEXT",null);

		Service.Get<PopupService>().ShowErrorPopup(_title, _message, _close, null);
	}
		
}
