using System;
using System.Collections.Generic;
using JsonFx.Json;

namespace ObriTro
{
    /// <summary>
    /// A server reply as the callbacks get it (param[0]). Every reply of the game server, the GET
    /// of /gettime included, is one JSON object:
    ///   {"status_no": 0, "status_message": "", "time": 1700000000, "data": {...}, "config_data": {...}}
    /// - status_no: a StatusCode number; 0 is SUCCESS, anything else a failure (for example 511
    ///   USERNAME_ALREADY_EXISTS, 512 ALREADY_LIKED_POST).
    /// - status_message: text about the status, "" on success.
    /// - time: server time in Unix seconds; GameLoader reads the server time from it.
    /// - data: the request's own result, an object with the public fields of the data class its
    ///   caller reads (MThreadData, LoginResponse, ...); may be left out when there is none.
    /// - config_data: ConfigData's fields; sent when the request carries game_configs "1" (the
    ///   session), otherwise left out.
    /// The HTTP status code is not read. A body that is not such an object reads as UNKNOW_ERROR;
    /// no body at all (no connection, no server) as CONNECTION_PROBLEM with a null ResponseData.
    /// </summary>
    public class HttpResponse
    {
        public ResponseStatus status_data;
        /// <summary>
        /// Never null: empty when the reply has none.
        /// </summary>
        public ConfigData config_data = new ConfigData();
        private string m_decodedData = "{}";

        /// <summary>
        /// The whole body as received; null when nothing came back.
        /// </summary>
        public string ResponseData { get; private set; }

        public StatusCode Status
        {
            get { return status_data.status_no; }
        }

        /// <summary>
        /// error is the transport's message, kept as the status message when no body came.
        /// </summary>
        public HttpResponse(string body, string error)
        {
            if (string.IsNullOrEmpty(body))
            {
                status_data = new ResponseStatus(StatusCode.CONNECTION_PROBLEM, error);
                return;
            }
            ResponseData = body;
            Dictionary<string, object> envelope = null;
            try
            {
                envelope = JsonReader.Deserialize<Dictionary<string, object>>(body);
            }
            catch (Exception e)
            {
                status_data = new ResponseStatus(StatusCode.UNKNOW_ERROR, e.Message);
                return;
            }
            status_data = new ResponseStatus();
            object value;
            if (envelope == null || !envelope.TryGetValue("status_no", out value) || value == null)
            {
                status_data.status_no = StatusCode.UNKNOW_ERROR;
                return;
            }
            status_data.status_no = (StatusCode)Convert.ToInt32(value);
            if (envelope.TryGetValue("status_message", out value) && value != null)
            {
                status_data.status_message = value.ToString();
            }
            if (envelope.TryGetValue("time", out value) && value != null)
            {
                status_data.time = Convert.ToDouble(value);
            }
            if (envelope.TryGetValue("data", out value) && value != null)
            {
                m_decodedData = JsonWriter.Serialize(value);
            }
            if (envelope.TryGetValue("config_data", out value) && value != null)
            {
                config_data = JsonReader.Deserialize<ConfigData>(JsonWriter.Serialize(value));
            }
        }

        public bool IsSuccess()
        {
            return Status == StatusCode.SUCCESS;
        }

        /// <summary>
        /// The JSON text of the reply's data object ("{}" when it has none), for
        /// JsonReader.Deserialize into the caller's data class.
        /// </summary>
        public string GetDecodedResponse()
        {
            return m_decodedData;
        }
    }
}
