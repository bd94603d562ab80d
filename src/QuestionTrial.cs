/*
 * Shows a multiple-choice question: the question text goes into a text box and one clone of a
 * template button is stacked per choice, centred vertically on the panel. A click on any clone
 * arrives through the static QuestionButton.ClickedAction event with that button's index. The
 * index selects the matching choice's value list for GameUtility.ParseAndSetValues, then the panel
 * destroys itself and raises the shared static finishAction. Start must run before delay, because
 * delay reads the template's height that Start caches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using UnityExtensions;

public class QuestionTrial : MonoBehaviour {

    [SerializeField]
    private GameObject textbox;

    private string question = "";

    private RectTransform buttontrans;

    private RectTransform textboxtrans;

    private RectTransform canvastrans;

    private int m_numberofchoices = 0;

    private float m_buttonHeight = 0;

    private float m_nextPos = 0f;

    private float m_startpos = 0;

    private float m_lastPos = 0;

    static Dictionary<string, List<string>> m_currDict;

    private GameObject m_myButton;

    public static BELRENEXAction finishAction;

    // Use this for initialization
    void Start()
    {
        m_nextPos = 0;
        // The third child serves as the button template, and its height sets the spacing between
        // choices.
        m_myButton = transform.gameObject.transform.GetChild(2).gameObject;
        textboxtrans = textbox.GetComponent<RectTransform>();
        buttontrans = m_myButton.GetComponent<RectTransform>();
        canvastrans = GetComponent<RectTransform>();

        m_buttonHeight = buttontrans.sizeDelta.y;
        m_currDict = new Dictionary<string, List<string>>();
    }


    void OnEnable()
    {
        // Subscribing only while enabled keeps the static event from calling into a disabled or
        // destroyed panel.
        QuestionButton.ClickedAction += OnClick;
    }

    void OnDisable()
    {
        QuestionButton.ClickedAction -= OnClick;
    }

    public IEnumerator delay(Dictionary<string, List<string>> choices, string question)
    {

        // Yielding first pushes the layout to a later frame, after Start has run on a freshly
        // created panel.
        yield return new WaitForSeconds(0);
        m_currDict = choices;
        this.m_numberofchoices = choices.Count;

        // The top button sits half the stack's height above zero so the stack is centred. With 3
        // choices and a 40-high button, m_startpos is 40 and the buttons land at 40, 0 and -40.
        m_startpos = (m_numberofchoices - 1) * (buttontrans.sizeDelta.y/2); //mid Number

        Text questionText = textbox.GetComponent<Text>();
        questionText.text = question;

        //Add Choices Here:
       

        for (int i = 0; i < choices.Count; i++)
        {

            if (i == 0)
            {
                GameObject tempObject = Instantiate(m_myButton, new Vector2(textbox.transform.localPosition.x + textbox.transform.localPosition.x * 0.5f, m_startpos), Quaternion.identity);
                tempObject.transform.SetParent(this.transform, false);

                Debug.Log(m_startpos);
                tempObject.GetComponentInChildren<Text>().text = choices.ElementAt(i).Key;
                tempObject.GetComponentInChildren<QuestionButton>().id = i;
            }
            else
            {
                GameObject tempObject = Instantiate(m_myButton, new Vector2(textbox.transform.localPosition.x + textbox.transform.localPosition.x * 0.5f, m_nextPos), Quaternion.identity);
                Debug.Log(m_nextPos);
                tempObject.transform.SetParent(this.transform, false);

                Debug.Log(m_nextPos);
                m_startpos = m_nextPos;
                tempObject.GetComponentInChildren<Text>().text = choices.ElementAt(i).Key;
                tempObject.GetComponentInChildren<QuestionButton>().id = i;
            }
            // Each pass moves the next slot down by one button height from the slot just used.
            m_nextPos = m_startpos - buttontrans.sizeDelta.y;
            Debug.Log(m_nextPos);
            Debug.Log(buttontrans.sizeDelta.y);
        }
        // Clones are made while the template is active, so they stay visible, and only the
        // template is hidden.
        transform.GetChild(2).gameObject.SetActive(false);
        yield return null; ;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public string CurrDict { get; set; }

    void OnClick(object[] param)
    {

        // The id is the index used when the buttons were built, so ElementAt maps it back to the
        // same key in the same dictionary.
        GameUtility.ParseAndSetValues(m_currDict[m_currDict.ElementAt((int)param[0]).Key]);

        Destroy(gameObject);
        finishAction.InvokeEvent();
    }
}
