/*
 * Drives a visual novel screen: typed-out dialogue, the speaker's name tag and portrait, character
 * sprites, the background, and saving and loading that state. StartSentence runs the TextScroller
 * coroutine, which lays out one word at a time with width-based wrapping and reveals the text
 * letter by letter. FinishText stops it and shows the whole sentence at once, and both then raise
 * FinishSentenceAction. Character sprites live in m_CharDictionary under script-chosen keys and
 * are animated by enabling their tween components. ToDict and FromDict map the screen to and from
 * nested dictionaries. Start must run first, because it creates the dictionaries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ObriTro;
using UnityExtensions;

public class VNUIManager : MonoBehaviour
{
	/// <summary>
	/// Index in m_sentenceToPrint of the next character TextScroller copies into the text box.
	/// </summary>
	int m_currentLetterIndex;
	/// <summary>
	/// Words of the current sentence, split on single spaces, so two spaces in a row give an empty
	/// word.
	/// </summary>
	string[] words;
	/// <summary>
	/// Text box width, read once in Start; every wrap test compares the measured text width against
	/// this value, so later size changes are not seen.
	/// </summary>
	float m_sentenceTextboxWidth;
	string m_currentSentence;
	/// <summary>
	/// Text laid out so far: each word is followed by a space, and a newline goes before any word
	/// that would overflow. TextScroller reveals it and FinishText shows it whole.
	/// </summary>
	string m_sentenceToPrint;

	[SerializeField]
	Text m_VNNameTag;
	[SerializeField]
	Text m_VNTextBox;

	[SerializeField]
	Image m_VNPortrait;

	/// <summary>
	/// Index of the next word TextScroller will lay out.
	/// </summary>
	int m_currentWordIndex;
	
	public GameObject m_VNSaveButton;
	public GameObject m_VNLoadButton;
	public GameObject m_VNSaveLoadPanel;
	public GameObject m_VNBacklog;
	public GameObject m_VNBacklogPanel;
	public GameObject m_VNOptions;
	public GameObject m_VNOptionsPanel;
	public GameObject m_VNAutoButton;
	public GameObject m_VNSkipButton;

	/// <summary>
	/// Multiplied by 0.1 to give the delay in seconds between TextScroller steps; TextScroller
	/// reloads it from PlayerPrefs each time it starts.
	/// </summary>
	public float m_sentenceTextSpeed;

	public GameObject CharSprite;
	/// <summary>
	/// Live character sprites by key; InstantiateSprite and FromDict use Add, so adding a key that
	/// is already present throws.
	/// </summary>
	public Dictionary<string, GameObject> m_CharDictionary;
	/// <summary>
	/// Portrait sprite name for each speaker name, set by PortraitChange and read by ChangeName.
	/// </summary>
	Dictionary<string, string> m_CharPortrait;

	string m_currentSpeaker;

	/// <summary>
	/// Static, so every instance shares it; TextScroller and FinishText raise it once a sentence is
	/// fully shown.
	/// </summary>
	public static BELRENEXAction FinishSentenceAction;

	[SerializeField]
	SpriteRenderer m_VNSpriteBG;

    // Use this for initialization
    void Start ()
    {
		m_CharDictionary = new Dictionary<string, GameObject>();
		m_CharPortrait = new Dictionary<string, string>();

		m_sentenceTextboxWidth = m_VNTextBox.rectTransform.rect.width;
    }

    // Update is called once per frame
    void Update ()
    {
    }

    void Awake()
    {
    }

	public void StartSentence(string sentence, string name)
	{
        // Change name
        ChangeName(name);

        // Start with character 0.
		m_currentLetterIndex = 0;

        // Create new empty string for print.
		m_sentenceToPrint = string.Empty;

        // Start with word 0.
		m_currentWordIndex = 0;

        // Set the current sentence to the imported sentence.
		m_currentSentence = sentence;

        // Split the sentence into words, breaking by spaces.
		words = m_currentSentence.Split(' ');

		// The coroutine is started by name so FinishText can stop it with
		// StopCoroutine("TextScroller"). Its first step restores the still-empty printable text,
		// which clears the box.
		StartCoroutine("TextScroller");
	}
	
    // Scrolls through the letter.
	IEnumerator TextScroller()
	{
        // A missing TextSpeedValue key reads as 0; a value of 0.5 makes each step wait 0.05
        // seconds.
        m_sentenceTextSpeed = PlayerPrefs.GetFloat("TextSpeedValue");
        while (true)
        {
            yield return new WaitForSeconds(m_sentenceTextSpeed * 0.1f);

            // Each step either reveals one character or, once all laid-out text is shown, lays out
            // the next word, so laying out a word also costs one wait. For "Hi there" the steps
            // are: lay out "Hi ", reveal H, i and the space, lay out "there ", reveal its six
            // characters, then finish.
            if (m_currentLetterIndex < m_sentenceToPrint.Length)
            {
                m_VNTextBox.text += m_sentenceToPrint[m_currentLetterIndex];
                ++m_currentLetterIndex;
            }
            else
            {
                if (m_currentWordIndex >= words.Length)
                {
                    // Reached only when every word has been laid out and every character revealed.
                    FinishSentenceAction.InvokeEvent();
                    break;
                }
                else
                {
                    // BREAK CONTAIN WORD BY WORD
                    string testString = m_sentenceToPrint;
                    bool shouldBreakLine = false;
                    testString += words[m_currentWordIndex];
                    // The candidate text goes into the box only so its preferred width can be
                    // measured. It is swapped back straight after, which leaves the box unchanged,
                    // because at this point the box already shows all of m_sentenceToPrint.
                    m_VNTextBox.text = testString;

                    // With a box width of 400 and a candidate that measures 420, a newline goes
                    // before the new word.
                    if (LayoutUtility.GetPreferredWidth(m_VNTextBox.rectTransform) > m_sentenceTextboxWidth)
                    {
                        shouldBreakLine = true;
                    }

                    m_VNTextBox.text = m_sentenceToPrint;

                    if (shouldBreakLine)
                    {
                        // The newline is revealed like any other character on a later step.
                        m_sentenceToPrint += "\n";
                    }

                    m_sentenceToPrint += words[m_currentWordIndex];
                    m_sentenceToPrint += " ";
                    ++m_currentWordIndex;
                }
            }
		}
		yield return null;
	}

	/// <summary>
	/// Lays out the whole sentence in one pass with the same width test as TextScroller. It writes
	/// the box after each word, so the next measurement includes the earlier wrapping, then raises
	/// FinishSentenceAction at once.
	/// </summary>
	public void FinishText(string sentence)
	{
		// Stop the coroutine from printing, then force a conplete output of text.
		StopCoroutine("TextScroller");
        m_currentWordIndex = 0;
		words = sentence.Split(' ');
		m_sentenceToPrint = string.Empty;
		for(int i = 0; i < words.Length; ++i)
		{
			// BREAK CONTAIN WORD BY WORD
            string testString = m_sentenceToPrint;
            bool shouldBreakLine = false;
            testString += words[i];
            m_VNTextBox.text = testString;
            if (LayoutUtility.GetPreferredWidth(m_VNTextBox.rectTransform) > m_sentenceTextboxWidth)
            {   
                shouldBreakLine = true;
            }
			
			if(shouldBreakLine)
			{ 
				m_sentenceToPrint += "\n";
			}

            m_sentenceToPrint += words[i];
            m_sentenceToPrint += " ";
            m_VNTextBox.text = m_sentenceToPrint;
		}

		FinishSentenceAction.InvokeEvent();
	}

	// Decides where the Sprites moves/placement. 
	
	/// <param name="pos">Positional scale from -100 to 100</param>
	/// <param name="size">Intended scale of the sprite from 0 to 100</param>
	/// <param name="Key">Unique string that is the id for this character</param>
	public void InstantiateSprite (int pos, int size, string Key )
	{
		float posNew = 0.0f;
		float sizeNew = 0.0f;
		// Script values map to world units. pos is clamped to -100..100 and becomes x from -1 to
		// 1; size is clamped to 0..100 and becomes a scale from 0 to 2. So pos 150 and size 50
		// give x 1.0 and scale 1.0.
		posNew = Mathf.Clamp (pos, -100, 100) * 0.01f;
		sizeNew = Mathf.Clamp (size, 0, 100) * 0.02f;
		// Every sprite is placed at y -1; only x and scale come from the script.
		GameObject tempCharObj = Instantiate (CharSprite, new Vector3 (posNew, -1.0f, 0), Quaternion.identity);
		tempCharObj.transform.localScale = new Vector2 (sizeNew, sizeNew);
		m_CharDictionary.Add (Key, tempCharObj);
		// Enabling the child TweenFade with alpha going from 0 to 1 fades the new sprite in.
		TweenFade tFadeObj = m_CharDictionary [Key].GetComponentInChildren<TweenFade> ();
		tFadeObj.fromAlpha = 0;
		tFadeObj.toAlpha = 1;
		tFadeObj.enabled = true;
	}

	public void DestroySprite (string Key)
	{
		if (m_CharDictionary.ContainsKey (Key)) {
			// Runs the child fade the other way, from opaque to transparent.
			TweenFade tFadeObj = m_CharDictionary [Key].GetComponentInChildren<TweenFade> ();
			tFadeObj.fromAlpha = 1;
			tFadeObj.toAlpha = 0;
			float delayTime = tFadeObj.fadeTime;
			tFadeObj.enabled = true;
			// Destruction waits for the fade to finish; the key is freed now, so InstantiateSprite
			// can add the same character again.
			Destroy (m_CharDictionary [Key], delayTime);
			m_CharDictionary.Remove (Key);
		} else {
			// An unknown key only logs a message; nothing is thrown.
			Debug.Log("Attempting to destroy character that is not existing");
			return;
		}
	}
	
	// The method that removes everything from the scene that is instantiated through the VN Script.
	public void DestroyAllSprite ()
	{
		// Sprites are destroyed at once, with no fade. Destroy does not change the dictionary, so
		// the loop can keep iterating it, and the dictionary is cleared only after the loop.
		foreach (KeyValuePair<string ,GameObject> item in m_CharDictionary) {
			Destroy (m_CharDictionary[item.Key]);
		}
		m_CharDictionary.Clear ();
	}

	public void EmptyText()
	{
		// The portrait sprite is left as it is.
		m_VNTextBox.text = string.Empty;
		m_VNNameTag.text = string.Empty;
	}
    
	// Moving the characters xpositions from the dialogue box.
	public void CharMove (string Key, float speed, int pos)
	{
		float dsetPos = 0.0f;
		// Speed is clamped to 0..1 and pos is mapped as in InstantiateSprite, so pos -50 targets x
		// -0.5 at y -1. The move starts from the sprite's current world position.
		float objSpeed = Mathf.Clamp (speed, 0.0f, 1.0f);
		dsetPos = Mathf.Clamp (pos, -100, 100) * 0.01f;
		// Unlike CharScale there is no existence check, so Key must be in m_CharDictionary or the
		// indexer throws.
		TweenMove tmoveObj = m_CharDictionary [Key].GetComponent<TweenMove> ();
		tmoveObj.objSpeed = objSpeed;
		tmoveObj.fromPosition = m_CharDictionary [Key].transform.position;
		tmoveObj.toPosition = new Vector2 (dsetPos, -1);
		tmoveObj.enabled = true;
	}

	public void ChangeName(string VNName)
	{
			// Change the name and grab the corresponding portrait if there is any
			if (this.name == m_VNNameTag.text)
			{
				return;
			}

			int id;

			// A name missing from VNScriptNames.names goes to D.Error and skips the portrait
			// lookup, but still reaches the name tag below.
			if (!VNScriptNames.names.ContainsKey(VNName))
			{
				D.Error("ERROR: CHARACTER NAME DOES NOT EXIST PLEASE CHECK");
			}
			else
			{
				id = VNScriptNames.names[VNName];

				// After PortraitChange("Alex", "smile"), ChangeName("Alex") loads the Resources
				// path "Portraits/Alex/smile"; a speaker with no registered portrait gets no
				// portrait sprite.
				if (m_CharPortrait.Count != 0 && m_CharPortrait.ContainsKey(VNName))
				{
					m_VNPortrait.sprite = Resources.Load("Portraits/"+ VNName + "/" + m_CharPortrait[VNName], typeof(Sprite)) as Sprite;
				}
				else
				{
					m_VNPortrait.sprite = null;
				}
			}

		// The literal "None" clears the speaker, the tag and the portrait; any other name is shown
		// as given.
		if (VNName == "None")
		{
			m_currentSpeaker = string.Empty;
			m_VNNameTag.text = string.Empty;
			m_VNPortrait.sprite = null;
		}
		else
		{
			m_currentSpeaker = VNName;
			m_VNNameTag.text = VNName;
		}
	}

	public void BGChange(string BGName)
	{
		// Resources.Load returns null for a missing asset, which leaves no background sprite.
		m_VNSpriteBG.sprite = Resources.Load("Background/" + BGName, typeof(Sprite)) as Sprite;
	}

	// Scaling the sprites. 
	public void CharScale (string Key, int size, float speed)
	{
		// Size maps to scale as in InstantiateSprite, so 75 gives 1.5. The speed is passed on
		// unclamped, unlike in CharMove.
		float dsetScale = Mathf.Clamp (size, 0, 100) * 0.02f;
		// A destroyed Unity object compares equal to null, so a destroyed sprite is treated as
		// missing.
		if (m_CharDictionary.ContainsKey(Key) && m_CharDictionary[Key] != null)
		{
			TweenScale tscaleObj = m_CharDictionary [Key].GetComponent<TweenScale> ();
			tscaleObj.toScale = new Vector2 (dsetScale, dsetScale);
			tscaleObj.fromScale = m_CharDictionary [Key].transform.localScale;
			tscaleObj.scaleSpeed = speed;
			tscaleObj.enabled = true;
		}
		else
		{
			Debug.Log("Attempting to scale character that is not existing");
			return;
		}
	}

	public void CharEmote(string Key, string emotion)
	{
		// Only logs the pair; no sprite or portrait changes.
		Debug.Log(Key + " is " + emotion);
	}
	
	// Changing the Chracter Portraits. 
	
	/// <param name="Key">String that is used to check the key on dictionary.</param>
	/// <param name="emotion">Name of the portrait sprite being given</param>
	public void PortraitChange (string Key, string emotion)
	{
		// The key "None" clears every registration, and any other key adds or overwrites one
		// entry. The portrait on screen changes only at the next ChangeName for that speaker.
		if (Key == "None")
		{
			m_CharPortrait.Clear();
		}
		else
		if (m_CharPortrait.ContainsKey (Key))
		{
			m_CharPortrait [Key] = emotion;
		} else {
			m_CharPortrait.Add (Key, emotion);
		}
	}

	public void SaveGamePanel()
	{
		GameObject g = Instantiate(m_VNSaveLoadPanel, new Vector2(0,0), Quaternion.identity);
		// The save and load panels share one prefab, and m_loadEnabled picks the mode.
		g.GetComponent<VNSaveLoadHandler>().m_loadEnabled = false;
	}

	public void LoadGamePanel()
	{
		GameObject g = Instantiate(m_VNSaveLoadPanel, new Vector2(0, 0), Quaternion.identity);
		g.GetComponent<VNSaveLoadHandler>().m_loadEnabled = true;
	}

	public void BacklogPanel()
	{
		// Panels are spawned at the origin and are not tracked here.
		GameObject g = Instantiate(m_VNBacklogPanel, new Vector2(0, 0), Quaternion.identity);
	}

	public void OptionsPanel()
	{
		GameObject g = Instantiate(m_VNOptionsPanel, new Vector2(0, 0), Quaternion.identity);
	}
    
    public Dictionary<string, object> ToDict()
    {
        // FromDict reads these same five keys. VNText is the box text as currently shown,
        // including inserted newlines, so a save made mid-scroll keeps only the revealed part.
        Dictionary<string, object> m_save = new Dictionary<string, object>()
        {
            { "VNName", m_VNNameTag.text},
            { "VNBg", m_VNSpriteBG.sprite.name },
            { "VNCharacter", charDict()},
            { "VNText", m_VNTextBox.text},
            { "VNPortrait", portDict() },
        };

        return m_save;
    }

    private Dictionary<string, object> charDict()
    {
        Dictionary<string, object> charDict = new Dictionary<string, object>();

        foreach (KeyValuePair<string, GameObject> chars in m_CharDictionary)
        {
            // Entries whose object has been destroyed are skipped.
            if (chars.Value != null)
            {
                Dictionary<string, object> childDict = new Dictionary<string, object>();
                // Initialize the value to the current transform one, then tween values later if have.
                childDict.Add("pos", m_CharDictionary[chars.Key].transform.position.x);
                childDict.Add("scale", m_CharDictionary[chars.Key].transform.localScale.x);

                TweenMove tempMove = m_CharDictionary[chars.Key].GetComponent<TweenMove>();
                TweenScale tempScale = m_CharDictionary[chars.Key].GetComponent<TweenScale>();

                // A running tween's target takes the place of the current transform value, so a
                // sprite moving from x 0.2 to 0.8 is saved at 0.8. Only x is kept, and FromDict
                // puts every sprite back at y -1.
                if (tempMove != null && tempMove.enabled == true)
                    childDict["pos"] = tempMove.toPosition.x;

                if (tempScale != null && tempScale.enabled == true)
                    childDict["scale"] = tempScale.toScale.x;
                // All these convoluted data gets in the child dictionary
                charDict.Add(chars.Key, childDict);

            }
        }
        return charDict;
    }

    private Dictionary<string, object> portDict()
    {
        Dictionary<string, object> currentPort = new Dictionary<string, object>();

        // A copy of m_CharPortrait is stored under portraitDictionary, and the name of the shown
        // sprite, or null, under portraitSprite.
        Dictionary<string, object> childDict = new Dictionary<string, object>();
        foreach (KeyValuePair<string, string> port in m_CharPortrait)
        {
            childDict.Add(port.Key, port.Value);
        }
        currentPort.Add("portraitDictionary", childDict);
        
        if (m_VNPortrait.sprite != null)
        {
            currentPort.Add("portraitSprite", m_VNPortrait.sprite.name);
        }
        else
        {
            currentPort.Add("portraitSprite", null);
        }       

        return currentPort;
    }

    /// <summary>
    /// Adds to the existing state rather than replacing it: m_CharDictionary and m_CharPortrait are
    /// filled with Add, so a saved key that is already present throws.
    /// </summary>
    public void FromDict(ObriTro.DictionaryExtended info)
    {
        m_VNNameTag.text = info.Get<string>("VNName");

        string bgName = info.Get<string>("VNBg");
        m_VNSpriteBG.sprite = Resources.Load("Background/" + bgName, typeof(Sprite)) as Sprite;

        Dictionary<string, object> character = new Dictionary<string, object>();
        character = info.Get<Dictionary< string, object>>("VNCharacter");       
        foreach (KeyValuePair<string, object> chars in character)
        {
            Dictionary<string, object> tempDict = (Dictionary<string, object>)chars.Value;

            // Parsing the ToString form accepts the value whether it comes back as a float, a
            // double or a string.
            float datPos = float.Parse(tempDict["pos"].ToString());
            float datScale = float.Parse(tempDict["scale"].ToString());

            // Restored sprites appear at their saved x and scale, without the fade-in that
            // InstantiateSprite starts.
            GameObject tempCharObj = Instantiate(CharSprite, new Vector3(datPos, -1.0f, 0), Quaternion.identity);
            tempCharObj.transform.localScale = new Vector2(datScale, datScale);
            m_CharDictionary.Add(chars.Key, tempCharObj);
        }

        m_VNTextBox.text = info.Get<string>("VNText");

        Dictionary<string, object> port = new Dictionary<string, object>();
        port = info.Get<Dictionary<string, object>>("VNPortrait");

        Dictionary<string, object> dictPort = new Dictionary<string, object>();
        dictPort = (Dictionary<string, object>)port["portraitDictionary"];
        foreach (KeyValuePair<string, object> p in dictPort)
        {
            m_CharPortrait.Add(p.Key, (string)p.Value);
        }

        string portDir = (string)port["portraitSprite"];
        if (portDir != null)
        {
            // The portrait folder is the restored name tag text, matching ChangeName's
            // Portraits/<speaker>/<sprite> layout.
            m_VNPortrait.sprite = Resources.Load("Portraits/" + m_VNNameTag.text + "/" + portDir, typeof(Sprite)) as Sprite;
        }
        else
            m_VNPortrait.sprite = null;
    }

    /// <summary>
    /// Restores the scene that VNSaveLoadHandler.SaveGame kept in the loaded slot's player.
    /// </summary>
    public void UILoad()
    {
        GamePlayer player = GameUtility.GetGamePlayer();
        // Manager state is restored before UI state; both come from the player's "VN" extra info,
        // under the keys manager and ui.
        FindObjectOfType<VNManager>().FromDict(new DictionaryExtended(player.GetExtraInfo("VN", "manager")));
        FromDict(new DictionaryExtended(player.GetExtraInfo("VN", "ui")));
    }
   }
