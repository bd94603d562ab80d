/*
 * Downloads one URL to a file under persistentDataPath through the engine's WWW, optionally
 * gunzipping it first, and reports the result to its IDownloader. MultiDownloader runs a list of
 * these and reports to an IMultiDownloader.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace ObriTro
{
    public interface IDownloader
    {
        void DownloadSuccess(Downloader downloader, WWW www, string path);
        void DownloadFailed(Downloader downloader, WWW www);
    }

    public interface IMultiDownloader
    {
        void SingleDownloadSuccess(Downloader downloader, WWW www, string path);
        void SingleDownloadFailed(Downloader downloader, WWW www);
        /// <summary>
        /// Files done and failed so far, out of the total.
        /// </summary>
        void DownloadProgress(int done, int failed, int total);
        void AllDownloadComplete(int failed);
    }

    public class Downloader
    {
        private readonly string m_url;
        private readonly string m_path;
        private IDownloader m_delegate;
        private Task m_task;

        /// <summary>
        /// relativePath names the file under persistentDataPath, e.g. "DLC_Data/1.png".
        /// </summary>
        public Downloader(string url, string relativePath)
        {
            m_url = url;
            m_path = Path.Combine(Application.persistentDataPath, relativePath);
        }

        public void SetDelegate(IDownloader d)
        {
            m_delegate = d;
        }

        public string GetUrl()
        {
            return m_url;
        }

        public string GetFileName()
        {
            return Path.GetFileName(m_path);
        }

        public string GetCompletePath()
        {
            return m_path;
        }

        /// <summary>
        /// Stops a download still running, so the Downloader can start a new one.
        /// </summary>
        public void Invalidate()
        {
            if (m_task != null)
            {
                m_task.Kill();
            }
            m_task = null;
        }

        /// <summary>
        /// Starts the download at once; a download already running is returned as it is.
        /// </summary>
        public Task StartDownload(bool decompress = false)
        {
            if (m_task == null || !m_task.Running)
            {
                m_task = Task.Create(Download(decompress));
            }
            return m_task;
        }

        private IEnumerator Download(bool decompress)
        {
            WWW www = new WWW(m_url);
            yield return www;

            bool saved = false;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    byte[] bytes = www.bytes;
                    if (decompress)
                    {
                        bytes = Ionic.Zlib.GZipStream.UncompressBuffer(bytes);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(m_path));
                    File.WriteAllBytes(m_path, bytes);
                    saved = true;
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Downloader: cannot save " + m_url + " to " + m_path + ": " + e.Message);
                }
            }

            if (m_delegate != null)
            {
                if (saved)
                    m_delegate.DownloadSuccess(this, www, m_path);
                else
                    m_delegate.DownloadFailed(this, www);
            }
        }
    }
}
