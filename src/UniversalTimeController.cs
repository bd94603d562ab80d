/*
 * Keeps one reference date for the player. InitiateTime stamps the current time on first use and
 * saves it as a string on the player; later calls parse that string back into m_NextDate.
 */
using UnityEngine;

public class UniversalTimeController : MonoBehaviour {

    public static UniversalTimeController m_TimeController;

    [HideInInspector]
    public System.DateTime m_NextDate;

    void Awake ()
    {
        m_TimeController = this;
    }

    public void ForceResetTime()
    {
        GameUtility.GetGamePlayer().m_TimeStamped = false;
        InitiateTime();
    }
    
    public void InitiateTime()
    {
        if (!GameUtility.GetGamePlayer().m_TimeStamped)
        {
            // ToString and Convert.ToDateTime both use the current culture, so the saved text
            // parses back only under a matching culture.
            m_NextDate = System.DateTime.Now;
            GameUtility.GetGamePlayer().m_TimeStamped = true;
            GameUtility.GetGamePlayer().m_DateToCheck = m_NextDate.ToString();
        }
        else
        {
            m_NextDate = System.Convert.ToDateTime(GameUtility.GetGamePlayer().m_DateToCheck);
        }
    }
}
