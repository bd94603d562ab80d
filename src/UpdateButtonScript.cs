/*
 * Shows either a once-per-second countdown or a fixed wait message in one text field. Init stops
 * any running countdown first, so its starts never overlap.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ObriTro;

public class UpdateButtonScript : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.Text m_updateMessage;

    public void Init(int seconds, bool NoEntryAvailable = false)
    {
        StopCoroutine("Countdown");
        if (NoEntryAvailable)
        {
            DisplayStayTuned();
        }
        else {
            StartCoroutine("Countdown", seconds);

        }
    }

    IEnumerator Countdown(int totalsecs)
    {
        while (totalsecs > 0)
        {
            // Decrementing before display means Init(3) shows 00:00:02, 00:00:01, 00:00:00; Hours
            // excludes whole days, so 90000 seconds shows 01:00:00.
            totalsecs -= 1;
            TimeSpan timeLeft = TimeSpan.FromSeconds(totalsecs);

            string timetext = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            m_updateMessage.text = "Next Entry in: " + timetext;
            yield return new WaitForSeconds(1f);
        }
    }

    void DisplayStayTuned()
    {
        m_updateMessage.text = "Kindly wait for our next update.";
    }
}
