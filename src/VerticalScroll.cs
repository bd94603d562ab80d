/*
 * Builds a vertically scrolling list of thread boxes and handles pull gestures. Pulling the
 * content down past its top scales TopScaledObject and, past a threshold, asks UIScrollTab for a
 * refresh; a matching bottom check raises callGetMore to ask for more threads. AddBoxes and
 * RefreshThreads clone the inactive Box template once per received thread, stack each clone below
 * the last, and grow Panel's height to match. Static flags mark requests in flight, and Update
 * spins the top object while a refresh is pending. Start must run before AddBoxes, because it
 * measures Panel's last child.
 */
using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using UnityExtensions;

public class VerticalScroll : MonoBehaviour
{
    /// <summary>
    /// OnEnable wires callAction to CheckForMore and callGetMore to GetMorePost.
    /// </summary>
    private BELRENEXAction callAction;
    private BELRENEXAction callGetMore;

    public GameObject Panel;
    public GameObject TopScaledObject;
    public GameObject BottomScaledObject;
    public GameObject Box;

    [SerializeField]
    Button AddThreads;
    [SerializeField]
    ScrollRect m_scrollView;
    /// <summary>
    /// Height of one box, taken from Panel's last child in Start.
    /// </summary>
    float m_boxHeight;
	/// <summary>
	/// Local y where the next box goes; it drops by m_boxHeight minus spaceBetweenBox after each
	/// box.
	/// </summary>
	float m_startPos;
    float m_xPos;
    /// <summary>
    /// Starts at 1 and grows by each batch's thread count, so only the batch count decides how many
    /// boxes a batch adds.
    /// </summary>
    int m_lastPanelUsed;
    /// <summary>
    /// Subtracted from the step between boxes, so with a box height of 120 each new box sits 111
    /// below the one before.
    /// </summary>
    float spaceBetweenBox;

    /// <summary>
    /// Static, so every instance shares it; set when a request for more threads goes out and
    /// checked by GetMorePost.
    /// </summary>
    public static bool m_gettingMoreThreads;
    public static bool m_refreshingThreads;

    Vector3 pos;
    ScrollRect ScrollView;

    public VerticalScroll()
    {
    }

    void OnEnable()
    {
        this.callAction += CheckForMore;
        this.callGetMore += GetMorePost;
    }

    void Start()
    {
        m_lastPanelUsed = 1;
        m_refreshingThreads = false;
        m_gettingMoreThreads = false;
        spaceBetweenBox = 9.0f;

        // This ScrollRect, found two children down, drives TopReference; it is looked up
        // separately from the serialized m_scrollView.
        ScrollView = gameObject.transform.GetChild(0).GetChild(0).GetComponent<ScrollRect>();

        ScrollView.onValueChanged.AddListener(delegate { TopReference(); });
        // Box geometry comes from Panel's last child, so the first new box lands at that child's
        // own x and y.
        m_boxHeight = Panel.transform.GetChild(Panel.transform.childCount - 1).GetComponent<RectTransform>().sizeDelta.y;

        m_startPos = Panel.transform.GetChild(Panel.transform.childCount - 1).localPosition.y;

        m_xPos = Panel.transform.GetChild(Panel.transform.childCount - 1).GetComponent<RectTransform>().anchoredPosition.x;
        // Panel starts only as tall as the AddThreads button; the add methods grow it.
        Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(Panel.GetComponent<RectTransform>().sizeDelta.x, AddThreads.GetComponent<RectTransform>().sizeDelta.y);

        // The template stays inactive while it is not being cloned.
        Box.SetActive(false);
    }

    void Update()
    {
        //Spin Top Object
        if (m_refreshingThreads)
        {
            // One degree per frame about z while a refresh is pending.
            TopScaledObject.transform.Rotate(new Vector3(0, 0, 1), 1);
        }
    }
    // To TopScaling when dragging up. Expand what is on the top. Use the child index number 0 because it is the direct opposite when you scroll, i.e. top now becomes 0 but it was num before.
    void TopReference()
    {
        // An anchoredPosition.y at or below 0 means the content is pulled down past its top. The
        // scale is y/100, so y -150 gives -1.5, which crosses the threshold and asks UIScrollTab
        // for fresh threads once, until m_refreshingThreads is cleared.
        if (Panel.GetComponent<RectTransform>().anchoredPosition.y <= 0.0f)
        {
            TopScaledObject.GetComponent<RectTransform>().localScale = new Vector2((Panel.GetComponent<RectTransform>().anchoredPosition.y / 100.0f), (Panel.GetComponent<RectTransform>().anchoredPosition.y / 100.0f));
            if (TopScaledObject.GetComponent<RectTransform>().localScale.x <= -1.5f)
            {
                if (!m_refreshingThreads)
                {
                    UIScrollTab tab = GameObject.FindObjectOfType<UIScrollTab>();
                    tab.CallUpdateThread();

                    pos = m_scrollView.transform.position;
                    m_refreshingThreads = true;
                }
            }
        }
    }

    // To BottomScaling when dragging down. Expand what is on the bottom. Use the child index number num because it is the direct opposite when you scroll, i.e. top now becomes 0 but it was num before.
    void BottomReference()
    {
        float panel_height = Panel.GetComponent<RectTransform>().sizeDelta.y;
        float scrollview_height = this.GetComponent<RectTransform>().sizeDelta.y;
        // outside_slack is how far the content can scroll: a panel of 1000 in a 600 view gives
        // 400. At y 560 the overshoot is 160, giving scale 1.6, which passes 1.5 and raises
        // callGetMore.
        float outside_slack = panel_height - scrollview_height;
        // This will make it show scaling at the bottom, like it does on the top.
        if(Panel.GetComponent<RectTransform>().anchoredPosition.y >= outside_slack)
        {
            BottomScaledObject.GetComponent<RectTransform>().localScale = new Vector2(((Panel.GetComponent<RectTransform>().anchoredPosition.y - outside_slack) / 100.0f), (Panel.GetComponent<RectTransform>().anchoredPosition.y - outside_slack) / 100.0f);
            if (BottomScaledObject.GetComponent<RectTransform>().localScale.x >= 1.5f)
            {
				this.callGetMore.InvokeEvent(string.Empty);
            }
        }
    }

    void CheckForMore(params object[] param)
    {
        // Needs at least one argument, since param[0] is read.
        Debug.Log(param[0]);
    }

    void GetMorePost(params object[] param)
    {
		// The flag lets only one request for more threads go out at a time. The button is also
		// disabled, so it cannot be pressed again until AddBoxes turns it back on.
		if(!m_gettingMoreThreads)
		{
			m_gettingMoreThreads = true;
			UIScrollTab tab = GameObject.FindObjectOfType<UIScrollTab>();
			tab.CallMoreThread();

            // Let's disable the show more button so that multiple presses won't occur.
            AddThreads.GetComponent<Button>().interactable = false;
        }
    }

    public void AddBoxes(MThreadData currentData)
    {
        // The template is activated during cloning so the clones come out active, then it is
        // switched off again.
        Box.SetActive(true);
		m_gettingMoreThreads = true;

		// The new height is the old height plus one step per thread, so three threads with box
		// height 120 add 3 × 111 = 333. An empty batch adds no boxes and leaves the height
		// unchanged.
		float scroll_amount = Panel.GetComponent<RectTransform>().sizeDelta.y + (m_boxHeight * (float)currentData.thread_data.Count - spaceBetweenBox * (float)currentData.thread_data.Count);
                
		int countsThreadRecieved = currentData.thread_data.Count + m_lastPanelUsed;

        for (int i = m_lastPanelUsed; i < countsThreadRecieved; ++i)
        {
            // With a start y of -60 and a step of 111, three boxes go at -60, -171 and -282, and
            // the next batch starts at -393.
            GameObject tempBox = Instantiate(Box, new Vector2(m_xPos, m_startPos), Quaternion.identity);
            tempBox.transform.SetParent(Panel.transform, false);

            m_startPos = m_startPos + spaceBetweenBox - m_boxHeight;
        }

        m_lastPanelUsed = countsThreadRecieved;
        Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(Panel.GetComponent<RectTransform>().sizeDelta.x, scroll_amount);


        Box.SetActive(false);

        // Turn on the button and enable EnterScreen
        if (!AddThreads.GetComponent<EnterScreen>().enabled)
        {
            AddThreads.GetComponent<EnterScreen>().enabled = true;
        }

        // AddThreads is re-enabled only when EnterScreen.m_isGettingThreads was set, and that flag
        // is cleared.
        if (EnterScreen.m_isGettingThreads)
        {
            EnterScreen.m_isGettingThreads = false;
            AddThreads.GetComponent<Button>().interactable = true;
        }
    }
    
    // Refreshes the threads.
    public void RefreshThreads(MThreadData currentData)
    {
        // Same steps as AddBoxes: the received boxes are appended below the existing ones, and
        // none are removed.
        Box.SetActive(true);
        m_gettingMoreThreads = true;        

        float scroll_amount = Panel.GetComponent<RectTransform>().sizeDelta.y + (m_boxHeight * (float)currentData.thread_data.Count - spaceBetweenBox * (float)currentData.thread_data.Count);
        int countsThreadRecieved = currentData.thread_data.Count + m_lastPanelUsed;

        for (int i = m_lastPanelUsed; i < countsThreadRecieved; ++i)
        {
            GameObject tempBox = Instantiate(Box, new Vector2(m_xPos, m_startPos), Quaternion.identity);
            tempBox.transform.SetParent(Panel.transform, false);

            m_startPos = m_startPos + spaceBetweenBox - m_boxHeight;
        }

        m_lastPanelUsed = countsThreadRecieved;
        Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(Panel.GetComponent<RectTransform>().sizeDelta.x, scroll_amount);


        Box.SetActive(false);

        // Turn on the button and enable EnterScreen
        if (!AddThreads.GetComponent<EnterScreen>().enabled)
        {
            AddThreads.GetComponent<EnterScreen>().enabled = true;
        }

        if (EnterScreen.m_isGettingThreads)
        {
            EnterScreen.m_isGettingThreads = false;
            AddThreads.GetComponent<Button>().interactable = true;
        }
    }
}
