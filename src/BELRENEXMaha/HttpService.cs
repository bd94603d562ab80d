using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using ObriTro;

namespace BELRENEXMaha
{
    /// <summary>
    /// Which server a request goes to. BELRENEXLive is the account service (query-string bodies);
    /// ObriTro and GameServer are the game server (JSON bodies).
    /// </summary>
    public enum ServerType
    {
        BELRENEXLive,
        ObriTro,
        GameServer
    }

    /// <summary>
    /// Networks an account can be bound to; ObriTroUtilities.GetNetwork gives the lower-case name.
    /// </summary>
    public enum NetworkType
    {
        BELRENEXLive,
        Facebook
    }

    /// <summary>
    /// Sends requests over HTTP with the engine's WWW and hands each reply, as an HttpResponse, to
    /// the request's callback: callback(response). Each request runs as an HttpTask on this service.
    /// </summary>
    public class HttpService : CSingleton
    {
        /// <summary>
        /// showPolling shows the polling popup while the request runs (the account calls keep the
        /// default; the guest login and the game-server calls pass false). offerRetry answers a
        /// connection problem with the network error popup, whose button sends the request again,
        /// instead of calling back. waitMeta holds the callback until the meta data is loaded.
        /// </summary>
        public HttpTask POST(string url, string postData, int tag, ServerType serverType, BELRENEXAction callback = null,
            bool showPolling = true, bool offerRetry = false, bool waitMeta = false)
        {
            return new HttpTask(this, url, postData ?? string.Empty, tag, serverType, callback, showPolling, offerRetry, waitMeta);
        }

        public HttpTask GET(string url, int tag, ServerType serverType, BELRENEXAction callback = null,
            bool showPolling = true, bool offerRetry = false)
        {
            return new HttpTask(this, url, null, tag, serverType, callback, showPolling, offerRetry, false);
        }

        internal IEnumerator Send(HttpTask task)
        {
            if (task.showPolling)
            {
                Service.Get<PopupService>().ShowPolling();
            }
            WWW www = task.postData == null
                ? new WWW(task.url)
                : new WWW(task.url, Encoding.UTF8.GetBytes(task.postData), Headers(task));
            yield return www;

            HttpResponse response = new HttpResponse(www.text, www.error);
            D.Log("HTTP " + task.url + " -> " + response.Status, false);
            if (task.waitMeta)
            {
                MetaManager meta = GameLoader.Instance.MetaDataManager;
                while (meta != null && !meta.IsMetaDataLoaded())
                {
                    yield return null;
                }
            }
            if (task.showPolling)
            {
                Service.Get<PopupService>().HidePolling();
            }
            if (response.Status == StatusCode.FORCE_UPDATE)
            {
                HttpTask.RaiseForceUpdate(response);
            }
            if (task.offerRetry && response.Status == StatusCode.CONNECTION_PROBLEM)
            {
                Service.Get<PopupService>().ShowErrorPopup(GameConstants.network_error_title, GameConstants.network_error_message,
                    GameConstants.retry, param => new HttpTask(this, task.url, task.postData, task.tag, task.serverType,
                        task.callback, task.showPolling, task.offerRetry, task.waitMeta));
                yield break;
            }
            task.callback.InvokeEvent(response);
        }

        /// <summary>
        /// The body's type, its MD5 with HttpTask.security_salt appended (hex), and HttpTask.e_token.
        /// </summary>
        private static Dictionary<string, string> Headers(HttpTask task)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(task.postData + HttpTask.security_salt));
            }
            StringBuilder checksum = new StringBuilder();
            foreach (byte b in hash)
            {
                checksum.Append(b.ToString("x2"));
            }
            return new Dictionary<string, string>()
            {
                { "Content-Type", task.serverType == ServerType.BELRENEXLive ? "application/x-www-form-urlencoded" : "application/json" },
                { "checksum", checksum.ToString() },
                { "e_token", HttpTask.e_token ?? string.Empty }
            };
        }
    }
}
