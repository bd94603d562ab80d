using UnityEngine;
using BELRENEXMaha;

namespace ObriTro
{
    /// <summary>
    /// The handle of one request, returned by HttpService.POST and GET: a Task that HttpService
    /// runs until the reply has been handed to the callback.
    /// </summary>
    public class HttpTask : Task
    {
        /// <summary>
        /// Raised with the HttpResponse when a reply's status is FORCE_UPDATE.
        /// </summary>
        public static event BELRENEXAction OnForceUpdateRequired;
        /// <summary>
        /// Appended to the body before it is hashed into the "checksum" header.
        /// </summary>
        public static string security_salt = string.Empty;
        /// <summary>
        /// Sent as the "e_token" header.
        /// </summary>
        public static string e_token = string.Empty;

        public readonly string url;
        /// <summary>
        /// null for a GET.
        /// </summary>
        public readonly string postData;
        public readonly int tag;
        public readonly ServerType serverType;
        public readonly BELRENEXAction callback;
        public readonly bool showPolling;
        public readonly bool offerRetry;
        public readonly bool waitMeta;

        /// <summary>
        /// Starts at once on the service.
        /// </summary>
        public HttpTask(HttpService service, string url, string postData, int tag, ServerType serverType,
            BELRENEXAction callback, bool showPolling, bool offerRetry, bool waitMeta) : base(service)
        {
            this.url = url;
            this.postData = postData;
            this.tag = tag;
            this.serverType = serverType;
            this.callback = callback;
            this.showPolling = showPolling;
            this.offerRetry = offerRetry;
            this.waitMeta = waitMeta;
            m_coroutine = service.Send(this);
            Start();
        }

        internal static void RaiseForceUpdate(HttpResponse response)
        {
            OnForceUpdateRequired.InvokeEvent(response);
        }
    }
}
