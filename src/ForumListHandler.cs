/*
 * Builds one button per forum from a template and keeps two lookups of the created objects, one by
 * forum name and one by fid. Other scripts use it to clear every button's highlight, find a name's
 * position among the buttons, or trigger a button's click by fid. Start must run before
 * AddForumList, because Start creates both dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ForumListHandler : MonoBehaviour
{

    [SerializeField] private Button m_SingleForumButton;
    private int index;
    private Dictionary<string, GameObject> m_ForumDict;
    private Dictionary<int, GameObject> m_ForumFID;
    private int m_clickedFID;
    public static float m_movementSize;

    // Use this for initialization
    void Start()
    {
        m_ForumDict = new Dictionary<string, GameObject>();
        m_ForumFID = new Dictionary<int, GameObject>();
        m_clickedFID = -1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GetForumButton(int fid){
        // Scanning the keys means an fid that was never added does nothing instead of throwing.
        foreach(int id in m_ForumFID.Keys){
            if(id==fid){
                m_ForumFID[fid].GetComponent<ForumButtonClicked>().ForumClicked();
            }
        }
    }
    public void AddForumList(List<JsonForumListData> forum_data)
    {
        for (int i = 0; i < forum_data.Count; i++)
        {
            GameObject newElement = Instantiate(m_SingleForumButton.gameObject, Vector2.zero, Quaternion.identity);

            newElement.transform.SetParent(transform, false);
            newElement.SetActive(true);
            newElement.transform.GetChild(0).GetComponent<Text>().text = forum_data[i].name;
            newElement.transform.SetSiblingIndex(i);
            // Dictionary.Add throws on a repeated key, so each forum's fid and name must both be
            // unique across all calls.
            m_ForumFID.Add(forum_data[i].fid, newElement);
            m_ForumDict.Add(forum_data[i].name, newElement);
        }
        m_SingleForumButton.gameObject.SetActive(false);
    }

    public void ForumClicked()
    {
        foreach (GameObject element in m_ForumDict.Values)
        {
            // Child 1 is the bottom image that ForumButtonClicked activates, and child 0 holds the
            // label text.
            element.transform.GetChild(1).gameObject.SetActive(false);
            element.GetComponent<ForumButtonClicked>().m_isClicked = false;
            element.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.black;
        }
    }

    /// <summary>
    /// Walks the keys in the dictionary's enumeration order and returns the position of the last
    /// matching name, or -1 when none matches.
    /// </summary>
    public int GetIndex(string text)
    {
        index = -1;
        int counter = -1;
        foreach (string forumName in m_ForumDict.Keys)
        {
            counter++;
            if (forumName == text)
            {
                index = counter;
            }
        }
        return index;
    }
}
