/*
 * Downloads a list of files into Application.persistentDataPath one at a time, shows progress on a
 * slider and two texts, then hides itself and runs a callback. Init either asks the server for an
 * update first, when a callback is given, or starts downloading at once. The update reply can add
 * a file link to the shared URL list and record a new version timestamp. The download coroutine
 * then walks m_index over that list and starts itself again for each next entry. Files already on
 * disk are skipped, except the file named GameConstants.SQLITE_DB_FILE_NAME, which is fetched
 * again and then updates the player version and reconfigures the database; any failure shows an
 * error popup whose button retries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using UnityExtensions;
using ObriTro;
using JsonFx.Json;


public class DLCDownloader : MonoBehaviour
{
    [SerializeField]
    private Slider m_progressSlider;

    [SerializeField]
    private Text m_progressText;

    [SerializeField]
    private Text m_DLCtext;

    [SerializeField]
    private GameObject m_BGpanel;

	[SerializeField]
	private GameObject m_gameobjectHolder;

    private int m_index;

    private List<string> m_filenames;

    private List<string> m_url;

    private BELRENEXAction m_callback;

    private int new_version_timestamp;

    /// <summary>
    /// m_url keeps the caller's list by reference, so CheckForUpdateCallback adds to that same
    /// list. Without a callback, downloading starts directly and nothing is invoked when it ends.
    /// </summary>
    public void Init(List<string> url, BELRENEXAction callback, bool isBGneeded = false)
    {
        m_index = 0;
        m_filenames = new List<string>();
        m_url = url;
        m_callback = callback;
        m_BGpanel.SetActive(isBGneeded);
        m_gameobjectHolder.gameObject.SetActive(false);
        if (m_callback != null)
        {
            CheckForUpdate();
        }
        else
        {
            StartCoroutine(StartDLCDownload());
        }

    }

    private void CheckForUpdate()
    {
        // The player's current version timestamp is sent with the request, and the reply goes to
        // CheckForUpdateCallback.
        int version_timestamp = GameUtility.GetGamePlayer().version_timestamp;
        Debug.Log(version_timestamp);
        Service.Get<ServerService>().CheckForUpdate(0, version_timestamp, CheckForUpdateCallback);
    }

    private void CheckForUpdateCallback(object[] param)
    {
        HttpResponse httpResponse = param[0] as HttpResponse;
        if (httpResponse.IsSuccess())
        {
            MCheckUpdateData MUpdateCheckData = JsonReader.Deserialize<MCheckUpdateData>(httpResponse.GetDecodedResponse());

            //Save Timestamp
            if (MUpdateCheckData.diary_update_data.Count != 0)
            {
                // A zero version timestamp queues no new file, but the server time below is still
                // saved.
                if (MUpdateCheckData.diary_update_data[0].version_timestamp != 0)
                {
                    // Held until the database file is downloaded, where it is written as the
                    // player's version.
                    new_version_timestamp = MUpdateCheckData.diary_update_data[0].version_timestamp;
                    m_url.Add(MUpdateCheckData.diary_update_data[0].file_link);
                }
                GameUtility.GetGamePlayer().SaveServerTime(MUpdateCheckData.diary_update_data[0].server_timestamp);
            }
            
            // The list may already hold URLs passed to Init, so downloading starts even when the
            // check added nothing.
            if (m_url.Count > 0)
            {
                StartCoroutine(StartDLCDownload());
            }
            else
            {
                // With nothing to fetch, this does the same teardown as the end of
                // StartDLCDownload.
                enabled = false;
                gameObject.SetActive(false);
                Service.Get<PopupService>().CloseTopestPopup();
                m_callback.InvokeEvent();
            }
        }
        else
        {
            ConnectionError();
        }
    }

    /// <summary>
    /// Returns the text after the last slash: "a/b/c.db" gives "c.db", a URL ending in a slash
    /// gives an empty string, and a URL with no slash gives "ERROR".
    /// </summary>
    public string GetFilename(string url)
    {
        string filename = string.Empty;
        if (url.Contains("/"))
        {
            int index = url.LastIndexOf("/");
            for (int i = index + 1; i < url.Length; i++)
            {
                filename += url[i];
            }
        }
        else
        {
            filename = "ERROR";
        }
        return filename;
    }

    /// <summary>
    /// Handles one entry per run. Each successful step raises m_index and starts a new coroutine
    /// for the next entry, so the chain ends once m_index reaches m_url.Count.
    /// </summary>
    IEnumerator StartDLCDownload()
    {
        m_gameobjectHolder.gameObject.SetActive(true);
        if (m_index < m_url.Count)
        {
            // A missing file is recorded in m_filenames before downloading, which tells RetryDLC
            // that the download stage had begun.
            if (!File.Exists(Application.persistentDataPath + "/" + GetFilename(m_url[m_index])))
            {
                m_filenames.Add(GetFilename(m_url[m_index]));
                // The count is shown one-based: index 0 of 3 URLs reads "1 of 3".
                m_DLCtext.text = (m_index + 1) + " of " + m_url.Count;
                WWW download = new WWW(m_url[m_index]);
                while (!download.isDone)
                {
                    // progress runs from 0 to 1, so 0.456 becomes 45.6 and shows as "45%".
                    float percent = download.progress * 100;
                    m_progressText.text = ((int)percent).ToString() + "%";
                    m_progressSlider.value = download.progress;
                    yield return null;
                }

                yield return download;
                // This branch judges the result with isBogus on the texture, while the database
                // branch below checks download.error.
                if (!download.texture.isBogus())
                {
                    m_progressText.text = "100%";
                    m_progressSlider.value = 100;
                    File.WriteAllBytes(Application.persistentDataPath + "/" + GetFilename(m_url[m_index]), download.bytes);
                    // m_index is raised only after the write, so a retry after a failure starts
                    // again at the same file.
                    m_index++;

                    StartCoroutine(StartDLCDownload());
                }
                else
                {
                    ConnectionError();
                }
            }
            else if (GetFilename(m_url[m_index]) == GameConstants.SQLITE_DB_FILE_NAME)
            {
                // The database file is fetched again even though a copy exists, and the new bytes
                // overwrite it.
                m_filenames.Add(GetFilename(m_url[m_index]));
                m_DLCtext.text = (m_index + 1) + " of " + m_url.Count;
                WWW download = new WWW(m_url[m_index]);
                while (!download.isDone)
                {
                    float percent = download.progress * 100;
                    m_progressText.text = ((int)percent).ToString() + "%";
                    m_progressSlider.value = download.progress;
                    yield return null;
                }

                yield return download;

                if(download.error == null)
                {
                    m_progressText.text = "100%";
                    m_progressSlider.value = 100;

                    File.WriteAllBytes(Application.persistentDataPath + "/" + GetFilename(m_url[m_index]), download.bytes);
                    m_index++;
                    // new_version_timestamp is still 0 here unless CheckForUpdateCallback set it.
                    GameUtility.GetGamePlayer().UpdateVersion(new_version_timestamp);
                    // The database is reconfigured only after the new file has been written.
                    Service.Get<SqlText>().ConfigureDb(GameConstants.SQLITE_DB_FILE_NAME);
                    StartCoroutine(StartDLCDownload());
                }
                else
               {
                    ConnectionError();
                }

            }
            else
            {
                // An existing non-database file is skipped. m_index is raised first, so skipping
                // the second of 3 entries reads "2 of 3".
                m_index++;
                m_DLCtext.text = (m_index) + " of " + m_url.Count;
                m_progressText.text = "100%";
                m_progressSlider.value = 100;
                StartCoroutine(StartDLCDownload());
            }
        }
        else
        {
            // Once every entry is done, the object is disabled and hidden and the top popup is
            // closed. The callback runs only if one was given.
            enabled = false;
            gameObject.SetActive(false);
            Service.Get<PopupService>().CloseTopestPopup();
            if(m_callback != null)
            {
                m_callback.InvokeEvent();
            }
        }
    }

    private void ConnectionError()
    {
        Service.Get<PopupService>().HidePolling();

        // The popup's button calls RetryDLC.
        Service.Get<PopupService>().ShowErrorPopup("Network Error", "DLC needed to continue. Check your network connection.", "Okay", RetryDLC);
    }

    private void RetryDLC(object[] param)
    {
        // A failed download is fetched again from the file it stopped at; a failed update check is asked again.
        if (m_filenames.Count > 0)
        {
            StartCoroutine(StartDLCDownload());
        }
        else
        {
            CheckForUpdate();
        }
    }
}
