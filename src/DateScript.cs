/*
 * Shows a date label and turns on the date image when the date is unlocked; Init never turns the
 * image off, so for a locked date it stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class DateScript : MonoBehaviour {
    [SerializeField]
    private Text m_dateText;

    [SerializeField]
    private GameObject m_dateImage;

    public void Init(string date, bool isUnlocked)
    {
        m_dateText.text = date;
        if (isUnlocked){
            m_dateImage.SetActive(true);
        }
    }
}
