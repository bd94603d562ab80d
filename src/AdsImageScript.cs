using UnityEngine;
using UnityEngine.UI;

public class AdsImageScript : MonoBehaviour
{
    private string m_link;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
    public void Init(string link)
    {
        m_link = link;
        // A Button is added at run time, so calling Init twice adds a second Button and listener.
        var button = gameObject.AddComponent<Button>();
        button.GetComponent<Button>().onClick.AddListener(OpenURL);
        
    }
    private void OpenURL()
    {
        Debug.Log(m_link);
    }
}
