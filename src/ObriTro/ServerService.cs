/*
 * Builds and sends the client's HTTP requests to two backends: a BELRENEX Live account server
 * rooted at ObriTroDomain.UrlBELRENEXLiveServer, and a game server rooted at
 * ObriTroDomain.GameServerBaseUrl. Every method joins a base URL with an endpoint from
 * ObriTroDomain, builds a body, gives it to the HttpService from Service.Get, and returns the
 * HttpTask so the caller can follow it through the tag and the callback. Account-server calls
 * start from ObriTroUtilities.GetDeviceAndTokenParams, add their own string fields and escape the
 * result into a query string. Game-server calls fill a Dictionary<string, object> and turn it into
 * a body with ObriTroUtilities.GetPostData. The class declares no fields and none of its methods
 * calls another, so any order between requests is up to the callers.
 */
using JsonFx.Json;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System;
using ObriTro;
using BELRENEXMaha;

namespace ObriTro
{
    /// <summary>
    /// Request factory for both servers; every public method is independent and returns the task
    /// created by HttpService without waiting on it.
    /// </summary>
    public class ServerService : CSingleton
    {
        public ServerService()
        {
        }

        /// <summary>
        /// Uses the Facebook bind template for any networkType, always with the delete flag at "0".
        /// GetDeviceAndTokenParams supplies the base map, and username and password are added to
        /// it; Dictionary.Add throws ArgumentException if that map already holds either key.
        /// </summary>
        public HttpTask LoginToBELRENEXLive(string networkType,
            string userName,
            string password,
            int tag,
            BELRENEXAction callback = null)
        {

            // The second placeholder is the same flag that BindNetworkOnBELRENEXLive sets from
            // deleteToken. Passing "0" here means a login never asks for the token to be deleted.
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + string.Format(ObriTroDomain.BindToBELRENEXLiveForFacebookUrl, networkType, "0");
            // The device and token fields come first, so every account-server body carries them
            // whether or not the call adds its own fields.
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();
            args.Add("username", userName);
            args.Add("password", password);

            // The string map is turned into one escaped query string, and that string is the POST
            // body; the URL itself gets no fields here.
            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            D.Log("================================================================================    URL :" + urlString);
            // Same POST form as the other account-server calls: the caller's tag,
            // ServerType.BELRENEXLive and the callback, with every trailing flag left at its
            // default.
            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr,
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }

        /// <summary>
        /// This method allows player to login first time with a BELRENEX Live account for a particular
        /// network(like facebook, Mobage, Nubees etc.). For any network player is logged into,
        /// 'networkAccessToken', 'networkType', 'networkUserId' is required.
        /// </summary>
        /// <param name="networkType"></param>
        /// <param name="networkAccessToken"></param>
        /// <param name="networkUserId"></param>
        /// <param name="tag"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public HttpTask LoginToBELRENEXLiveForNetwork(string networkType,
            string networkAccessToken,
            string networkUserId,
            int tag,
            BELRENEXAction callback = null)
        {
            // Uses the same URL as LoginToBELRENEXLive, with the delete flag always "0", but sends
            // the network's access info instead of a username and password.
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + string.Format(ObriTroDomain.BindToBELRENEXLiveForFacebookUrl, networkType, "0");
            // The user id goes before the token, separated by a pipe. For example, user id "42"
            // and token "abc" give "42|abc". Any pipe inside either value would make the split
            // ambiguous, and nothing in this method checks for one.
            string networkAndUserId = networkUserId + "|" + networkAccessToken;
            // The key name comes from the network, so network "facebook" gives
            // "facebook_access_info". BindNetworkOnBELRENEXLive builds the same key.
            string networkAccessInfoKey = networkType + "_access_info";
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();
            // Only one network-specific key is added. If GetDeviceAndTokenParams already returned
            // a key with the same name, Dictionary.Add throws.
            args.Add(networkAccessInfoKey, networkAndUserId);

            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            D.Log("********************************************************************************   URL :" + urlString);
            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr, 
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }

        /// <summary>
        /// This method is used to reset password of BELRENEX Live account.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="tag"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public HttpTask ResetBELRENEXLivePassword(string userName,
           int tag,
           BELRENEXAction callback = null)
        {
            // A fixed endpoint with no format placeholders, so the URL does not depend on the
            // user.
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + ObriTroDomain.ResetPasswordUrl;
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();
            // Only the username is added to the device and token params. Unlike login and signup,
            // no password is sent.
            args.Add("username", userName);

            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            D.Log("URL :" + urlString);
            D.Log("escapedQueryStr :" + escapedQueryStr);

            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr,
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }

        /// <summary>
        /// Guest login sends nothing beyond the device and token params, so the server can only
        /// tell the guest apart by those values.
        /// </summary>
        public HttpTask LoginToBELRENEXLiveAsGuest(int tag,
            BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + ObriTroDomain.GuestLoginUrl;
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();

            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            D.Log("URL :" + urlString);
            D.Log("escapedQueryStr :" + escapedQueryStr);
            // Unlike the other account-server calls, this one passes an explicit false as the
            // first trailing flag instead of relying on its default.
            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr, 
                tag,
                ServerType.BELRENEXLive,
                callback, false);
            return task;
        }

        /// <summary>
        /// The body is identical to LoginToBELRENEXLiveAsGuest: only the device and token params.
        /// The endpoint differs, and the POST uses the default trailing flags.
        /// </summary>
        public HttpTask CheckGuestAccount(int tag,
            BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + ObriTroDomain.CheckGuestAccount;
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();

            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            D.Log("URL :" + urlString);
            D.Log("escapedQueryStr :" + escapedQueryStr);
            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr,
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }

        /// <summary>
        /// This method is used to signup into BELRENEX Live for particular network (like facebook).
        /// </summary>
        /// <param name="networkType"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="tag"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public HttpTask SignUpToBELRENEXLive(string networkType,
            string userName,
            string password,
            int tag,
            BELRENEXAction callback = null)
        {
            // Signup uses the single-placeholder network template, so only networkType is
            // formatted in and no delete flag appears in the URL.
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + string.Format(ObriTroDomain.BindToBELRENEXLiveForNetworkUrl, networkType);
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();
            // Credentials go in the escaped body next to the device and token fields. Adding a key
            // that already exists throws ArgumentException.
            args.Add("username", userName);
            args.Add("password", password);

            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            D.Log("URL :" + urlString);
            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr,
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }

        /// <summary>
        /// Picks a URL template and a body shape from networkType. deleteToken matters only when
        /// networkType equals the Facebook network string, and userName and password are sent only
        /// when it equals the BELRENEX Live network string.
        /// </summary>
        public HttpTask BindNetworkOnBELRENEXLive(string networkAccessToken,
            string networkType,
            string networkUserId,
            string userName,
            string password,
            bool deleteToken,
            int tag,
            BELRENEXAction callback = null)
        {


            string urlString;
            // The string comparison is an exact, case-sensitive match against what GetNetwork
            // returns for Facebook, so any other spelling takes the single-placeholder branch
            // below.
            if (networkType == ObriTroUtilities.GetNetwork(NetworkType.Facebook))
            {
                // The bool becomes 1 or 0, and string.Format writes it as "1" or "0", the same
                // text LoginToBELRENEXLive passes as the literal "0".
                int delete = deleteToken ? 1 : 0;
                urlString = ObriTroDomain.UrlBELRENEXLiveServer + string.Format(ObriTroDomain.BindToBELRENEXLiveForFacebookUrl, networkType, delete);
            }
            else
            {
                // Every network other than Facebook uses a template that takes only networkType,
                // so deleteToken has no effect here.
                urlString = ObriTroDomain.UrlBELRENEXLiveServer + string.Format(ObriTroDomain.BindToBELRENEXLiveForNetworkUrl, networkType);
            }
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();

            // The body branch is separate from the URL branch: Facebook gets the two-placeholder
            // URL here but the access-info body in the else branch, because its network string
            // differs from the BELRENEX Live one.
            if (networkType == ObriTroUtilities.GetNetwork(NetworkType.BELRENEXLive))
            {
                // For a BELRENEX Live bind, networkAccessToken and networkUserId are not sent at
                // all.
                args.Add("username", userName);
                args.Add("password", password);
            }
            else
            {
                // Same "userId|token" format as LoginToBELRENEXLiveForNetwork.
                string networkAndUserId = networkUserId + "|" + networkAccessToken;
                // With networkType "facebook", user id "42" and token "abc", the body gains
                // "facebook_access_info" = "42|abc", the same pair LoginToBELRENEXLiveForNetwork
                // builds.
                string networkAccessInfoKey = networkType + "_access_info";
                args.Add(networkAccessInfoKey, networkAndUserId);
            }

            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            D.Log("URL :" + urlString);
            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr, 
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }


        /// <summary>
        /// This method is used to get detailed user info of BELRENEX Live like profile url, gender etc.
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public HttpTask UpdateBELRENEXLiveUserInfo(int tag,
            BELRENEXAction callback = null)
        {

            // The body holds only the device and token params, so which account this call is about
            // depends on those values alone.
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + ObriTroDomain.UpdateBELRENEXLiveUserInfo;
            Dictionary<string, string> args = ObriTroUtilities.GetDeviceAndTokenParams();

            string escapedQueryStr = ObriTroUtilities.EscapeQueryStringFromDictionary(args);

            // POST is used with the default trailing flags, the same as the other account-server
            // requests.
            HttpTask task = Service.Get<HttpService>().POST(urlString, escapedQueryStr,
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }


        /// <summary>
        /// This method is used to register device token on BELRENEX Live. This is used for Push Notification.
        /// </summary>
        /// <param name="deviceToken"></param>
        /// <param name="tag"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public HttpTask RegisterBELRENEXLiveDeviceToken(
          string deviceToken,
          int tag,
          BELRENEXAction callback = null)
        {
            // The access info comes back as a string-to-object map. Only its "BELRENEXAccessToken"
            // entry is read, and that value is turned into a string.
            Dictionary<string, object> dict = ObriTroUtilities.GetBELRENEXAccessInfo();
            // This only checks the count. A non-empty dictionary without the "BELRENEXAccessToken"
            // key throws KeyNotFoundException.
            string BELRENEXAccessToken = dict.Count > 0 ? dict["BELRENEXAccessToken"].ToString() : null;

            // Every value goes into the URL itself, and the request body is empty. The argument
            // order must match the placeholders in GetBELRENEXLiveDeviceTokenRegisterUrl.
            string urlString = ObriTroDomain.UrlBELRENEXLiveServer + string.Format(ObriTroDomain.GetBELRENEXLiveDeviceTokenRegisterUrl,
                                                                                                    new object[] {
                                                                                                            ObriTroDomain.ClientAppKey,
                                                                                                            BELRENEXAccessToken,
                                                                                                            ObriTroUtilities.Platform,
                                                                                                            deviceToken});
            // Only the server root is written out here. The full URL, which contains the access
            // token and device token, is not.
            D.Log("ADUtilService---->remote url is " + ObriTroDomain.UrlBELRENEXLiveServer);
            // The body is string.Empty because all values are already in the URL. If the access
            // info is empty, the token argument is null and string.Format writes nothing in its
            // place.
            HttpTask task = Service.Get<HttpService>().POST(urlString, string.Empty,
                tag,
                ServerType.BELRENEXLive,
                callback);
            return task;
        }

        /// <summary>
        /// Posts to the game server's feedback endpoint. The file content is taken already encoded
        /// and is sent as is; this method does no encoding of its own.
        /// </summary>
        public HttpTask SendFeedback(string subject, string message, string encodedFile, string filename, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.FeedbackUrl;
            // Four keys with the values as given. A null subject, message or file is still sent as
            // a key with a null value, and GetPostData decides how that appears.
            var _dict = new Dictionary<string, object>()
            {
                { "subject", subject },
                { "message", message },
                { "file_encoded", encodedFile },
                { "file_name", filename }
            };
            // Uses GetPostData with its default flags, like most game-server calls below. Login,
            // Connect, Session and MapSocial pass explicit flags instead.
            string postData = ObriTroUtilities.GetPostData(_dict);
            Debug.Log("Feedback data is " + postData);
            // The two trailing false flags are the pattern most game-server posts in this file
            // share.
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
  /*     
        GAME SERVER
     */
        public HttpTask GetTime(int tag, BELRENEXAction callback = null)
        {
            Debug.LogError("GETTIME");
            // Endpoint path from ObriTroDomain. No body is built, because the request is a GET.
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetTimeUrl;
            // The only call in this file that uses GET and ServerType.GameServer. Every other
            // game-server call posts with ServerType.ObriTro.
            HttpTask task = Service.Get<HttpService>().GET(urlString, tag, ServerType.GameServer, callback, false, false);
            return task;
        }

        /// <summary>
        /// Sends only the caller's time value. The long is kept as a number in the dictionary and
        /// not turned into a string.
        /// </summary>
        public HttpTask Login(int tag, long time, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.LoginUrl;
            Debug.LogError("LOGINCALLED");
            var _dict = new Dictionary<string, object>()
        	{
                { "time", time }
            };
            // GetPostData is called with flags true and false here. MapSocial uses false and true,
            // so the two calls do not build their bodies the same way.
            string postData = ObriTroUtilities.GetPostData(_dict, true, false);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

        /// <summary>
        /// Connect sends no fields of its own. It passes null with three true flags to GetPostData,
        /// and adds a third trailing true to POST.
        /// </summary>
        public HttpTask Connect(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.ConnectUrl;
			string postData = ObriTroUtilities.GetPostData(null, true, true, true);
			// The third trailing true is the same flag GetEventData sets from bWaitMeta, and the
			// one Session and GetAdvert also set.
			HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false, true);
            return task;
        }

        public HttpTask Session(int tag, BELRENEXAction callback = null)
        {
            // Session builds exactly the same body and POST flags as Connect; only the endpoint
            // differs.
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.SessionUrl;
            Debug.LogError("SessionCALLED");
            string postData = ObriTroUtilities.GetPostData(null, true, true, true);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false, true);
            return task;
        }

        /// <summary>
        /// Uses the same body flags and trailing POST flags as Connect and Session.
        /// </summary>
        public HttpTask GetAdvert(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.SessionUrl;
            string postData = ObriTroUtilities.GetPostData(null, true, true, true);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false, true);
            return task;
        }

        /// <summary>
        /// Ties a social account to the player. The enum is cast to byte, so its numeric value is
        /// sent: a member with value 3 goes out as 3, and in the default unchecked context values
        /// above 255 wrap.
        /// </summary>
        public HttpTask MapSocial(string name, string social_id, TYPE_SOCIAL social_type, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MapSocialUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "name", name },
                { "social_id", social_id },
                { "social_type", (byte)social_type }
            };
            // GetPostData flags false and true here, while MigrateSocial and GetBySocial below use
            // the default overload with the same three-key shape.
            string postData = ObriTroUtilities.GetPostData(_dict, false, true);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Same dictionary as MapSocial but a different endpoint and the default GetPostData
        /// overload.
        /// </summary>
        public HttpTask MigrateSocial(string name, string social_id, TYPE_SOCIAL social_type, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MigrateSocialUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "name", name },
                { "social_id", social_id },
                { "social_type", (byte)social_type }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// A lookup that needs no name: only the social id and its type as a byte are sent.
        /// </summary>
        public HttpTask GetBySocial(string name, string social_id, TYPE_SOCIAL social_type, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetBySocialUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "social_id", social_id },
                { "social_type", (byte)social_type }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// No call-specific fields. The request depends on what GetPostData adds and on the
        /// endpoint.
        /// </summary>
        public HttpTask MigrateDevice(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MigrateDeviceUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Each key is added only when its list is non-null, and an empty list is still sent. For
        /// example, added ["k1"] with deleted null gives only add_friend_key.
        /// </summary>
        public HttpTask UpdateFriends(List<string> addedFriends, List<string> deletedFriends, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetFriendUpdateUrl;
            Dictionary<string, object> _dict;
            // When both lists are null, the dictionary stays null and GetPostData receives null
            // instead of an empty map.
            if (addedFriends != null || deletedFriends != null)
            {
                _dict = new Dictionary<string, object>();
                if (addedFriends != null)
                {
                    _dict.Add("add_friend_key", addedFriends);
                }
                if (deletedFriends != null)
                {
                    _dict.Add("del_friend_key", deletedFriends);
                }
            }
            else
            {
                // A null map takes GetPostData's null path, which may build a different body than
                // an empty dictionary would.
                _dict = null;
            }
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        public HttpTask GetStrangers(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetStrangersUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Sends the requested count as a uint and the time bound as a long under the keys the
        /// server expects; neither value is checked here.
        /// </summary>
        public HttpTask GetFriendRequests(uint count, long lastExpiryTime, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetFriendRequestsUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "friend_request_number", count },
                { "friend_request_time", lastExpiryTime }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Carries the same two paging fields as GetFriendRequests plus the friend key, so one call
        /// both acts on a request and states the page to return.
        /// </summary>
        public HttpTask AcceptRejectFriendRequests(uint count, long lastExpiryTime, string friendKey, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetFriendAcceptRejectRequestsUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "friend_request_number", count },
                { "friend_request_time", lastExpiryTime },
                { "friend_key", friendKey }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// The search term goes under friend_key, the same key AcceptRejectFriendRequests uses for
        /// the friend it acts on.
        /// </summary>
        public HttpTask SearchFriendByPlayerKey(string playerKey, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetFriendSearchPlayerKeyUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "friend_key", playerKey }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Like GetBySocial, the social type is sent as its byte value.
        /// </summary>
        public HttpTask SearchFriendBySocialID(string socialId, TYPE_SOCIAL social_type, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetFriendSearchSocialIdUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "social_id", socialId },
                { "social_type", (byte)social_type }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// The code string is sent as given, with no trimming or case change in this method.
        /// </summary>
        public HttpTask RedeemCode(string code, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.RedeemCodeURL;
            var _dict = new Dictionary<string, object>()
            {
                { "code", code }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// The fixed payment_type 2 is the same value VerifyReceipt sends, so both calls must
        /// change together.
        /// </summary>
        public HttpTask GetIAPPackages(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetIAPPackagesUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "payment_type", 2}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }



        /// <summary>
        /// Builds a purchase-verification body. appstoreItem and its PaymentTransaction are
        /// dereferenced without checks, so a null throws NullReferenceException before any request
        /// is sent.
        /// </summary>
        public HttpTask VerifyReceipt(bool firstTimePromo, AppstoreItem appstoreItem, int tag, BELRENEXAction callback = null)
        {            
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.VerifyPaymentUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("payment_type", 2);
            Dictionary<string, object> paymentTransacDict = new Dictionary<string, object>();
            // The transaction is wrapped under the key "PaymentTransaction" before serialization,
            // so the server receives {"PaymentTransaction": {...}} and not the bare transaction
            // map.
            paymentTransacDict.Add("PaymentTransaction", appstoreItem.PaymentTransaction.ToDict());
            // The steps are JSON serialization with JsonFx, then the UTF-8 bytes, then Base64.
            // This order sets the exact receipt_data string the server decodes back to JSON.
            _dict.Add("receipt_data", ObriTroUtilities.EncodeBytesToBase64(Encoding.UTF8.GetBytes(JsonWriter.Serialize(paymentTransacDict))));            
            
            // The promo flag is sent as the int 1 or 0.
            int firstTimePromoInt = firstTimePromo == true ? 1 : 0;

            _dict.Add("pack_id", appstoreItem.ID);
            _dict.Add("currency_type", appstoreItem.currency);
            _dict.Add("currency_paid", appstoreItem.price);
            // transaction_id repeats a value already inside the encoded receipt, so the server
            // gets it in plain form too.
            _dict.Add("transaction_id", appstoreItem.PaymentTransaction.transactionIdentifier);
            _dict.Add("eligible_first_time_promo", firstTimePromoInt);
            string postData = ObriTroUtilities.GetPostData(_dict);
			Debug.Log ("Calling server to verify reciept  url = " + urlString + " and data = " + postData);
			HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        
        public HttpTask GetGachaData(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetGachaDataUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// gacha_state is the int 1 when playerHasDLC is true and 0 otherwise. The id and the
        /// sequence are sent as given.
        /// </summary>
        public HttpTask DoGacha(int gachaID, bool playerHasDLC, int gachaSeq, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.DoGachaOnlineUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "gacha_type_id", gachaID },
                { "gacha_state", playerHasDLC ? 1 : 0 },
                { "gacha_seq", gachaSeq }
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        public HttpTask GetInboxData(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetInboxDataUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// The caller's dictionary is passed straight to GetPostData, so its keys and values decide
        /// the whole call-specific body.
        /// </summary>
        public HttpTask SendInboxGift(Dictionary<string, object> api_params, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetInboxSendGiftUrl;
            string postData = ObriTroUtilities.GetPostData(api_params);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// All four keys are always present. Unlike UpdateFriends, a null list is sent as a null
        /// value and not left out.
        /// </summary>
        public HttpTask UpdateServerInboxData(List<int> viewedInboxBroadcast, List<int> viewedInboxPlayer, List<int> claimedInboxBroadcast, List<int> claimedInboxPlayer, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.UpdateServerInboxDataUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "viewed_broadcast_message", viewedInboxBroadcast},
                { "viewed_player_message", viewedInboxPlayer},
                { "claimed_broadcast_message", claimedInboxBroadcast},
                { "claimed_player_message", claimedInboxPlayer}
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// is_broadcast is sent as the string "1" or "0", while DoGacha sends its flag as an int.
        /// message_id stays an int.
        /// </summary>
        public HttpTask ClaimInboxGems(bool isBroadCast, int msgId, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.ClaimInboxGemUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "is_broadcast", isBroadCast == true ? "1" : "0"},
                { "message_id", msgId}
            };
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// bWaitMeta is passed on as the third trailing POST flag; at its default of false this
        /// request matches the other event calls except for that position.
        /// </summary>
        public HttpTask GetEventData(int tag, BELRENEXAction callback = null, bool bWaitMeta = false)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetEventMainUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false, bWaitMeta);
            return task;
        }

        /// <summary>
        /// Pass-through call: the body is the caller's dictionary, as in ContinueEvent and
        /// EventProgress.
        /// </summary>
        public HttpTask StartEvent(Dictionary<string, object> api_params, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetStartEventUrl;
            string postData = ObriTroUtilities.GetPostData(api_params);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Same shape as StartEvent with a different endpoint.
        /// </summary>
        public HttpTask ContinueEvent(Dictionary<string, object> api_params, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetContinueEventUrl;
            string postData = ObriTroUtilities.GetPostData(api_params);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Same shape as StartEvent with a different endpoint.
        /// </summary>
        public HttpTask EventProgress(Dictionary<string, object> api_params, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetEventProgressUrl;
            string postData = ObriTroUtilities.GetPostData(api_params);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        public HttpTask EventEnd(Dictionary<string, object> api_params, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetEventEndUrl;
            string postData = ObriTroUtilities.GetPostData(api_params);
            // EventEnd is the only event call whose first trailing flag is true.
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, true, false, false);
            return task;
        }

        public HttpTask RefillArenaEnergy(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetRefillEnergyUrl;
            string postData = ObriTroUtilities.GetPostData();
            // Both of the first two trailing flags are true here, the same pair RefillEliteTries
            // passes.
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, true, true, false);
            return task;
        }

        public HttpTask GetShopData(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetShopUrl;
            string postData = ObriTroUtilities.GetPostData();
            // First trailing flag true and the other two false, the same flags EventEnd uses.
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, true, false, false);
            return task;
        }

        /// <summary>
        /// Unlike GetShopData, this call keeps the common false, false flags.
        /// </summary>
        public HttpTask GetShopPromotion(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetShopPromoUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// The tag comes before the two ids in the parameter list, unlike most calls here where the
        /// ids come first.
        /// </summary>
        public HttpTask SendShopSubscriptionAck(int tag, int diamondPackID, int salesPromoID, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetSubscriptionAckUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("diamond_pack_id", diamondPackID);
            _dict.Add("sales_promo_id", salesPromoID);
            // The ack time is a double: the current time plus the server time difference. For
            // example, a difference of 30 and a current time of 1000 give 1030, in whatever unit
            // those helpers return.
            double ackTime = ObriTroUtilities.GetCurrentServerTimeDiff() + ObriTroUtilities.GetCurrentTime();
            _dict.Add("ack_time", ackTime);
            string postData = ObriTroUtilities.GetPostData(_dict);
            // Passes true and false as trailing flags, without a third one.
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, true, false);
            return task;
        }

        #region QUEST SERVICE CALLS
        /// <summary>
        /// No call-specific fields; the endpoint alone selects the action.
        /// </summary>
        public HttpTask RefillQuestEnergy(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetQuestEnergyRefillUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Same empty body and flags as RefillQuestEnergy.
        /// </summary>
        public HttpTask RetryBattle(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetRetryBattleUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion


        #region INCREASE INVENTORY/FRIEND/HANDLING CAPACITY
        /// <summary>
        /// The three extension purchases differ only in the endpoint. Each sends the caller's uint
        /// index as purchase_id.
        /// </summary>
        public HttpTask InventoryExtensionPurchase(int tag, uint itemIndex, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetInventoryExtensionPurchaseUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("purchase_id", itemIndex);
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;

        }

        /// <summary>
        /// Same body as InventoryExtensionPurchase, sent to the friend-extension endpoint.
        /// </summary>
        public HttpTask FriendExtensionPurchase(int tag, uint itemIndex, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetFriendExtensionPurchaseUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("purchase_id", itemIndex);
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Same body as InventoryExtensionPurchase, sent to the item-extension endpoint.
        /// </summary>
        public HttpTask ItemExtensionPurchase(int tag, uint itemIndex, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetItemExtensionPurchaseUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("purchase_id", itemIndex);
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;

        }
        #endregion

        #region Game State Authentication
        /// <summary>
        /// Takes no tag parameter; the POST below always uses tag 0, so callers tell the response
        /// apart by the callback.
        /// </summary>
        public HttpTask GetS3GameStateAuthenticationDetails(bool forceRefresh = false, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetS3GameStateAuthenticationUrl;
            string postData;
            if (forceRefresh == true)
            {
                // A forced refresh adds force_refresh = 1 and uses GetPostData's default flags.
                postData = ObriTroUtilities.GetPostData(new Dictionary<string, object> { { "force_refresh", 1 } });
            }
            else
            {
                // Without a refresh, null is passed with flags true and false, so the two branches
                // use different GetPostData flags as well as different fields.
                postData = ObriTroUtilities.GetPostData(null, true, false);
            }
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, 0, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region CMS
        /// <summary>
        /// Mirrors the game-state method, also with tag 0, but the flags are swapped between the
        /// branches.
        /// </summary>
        public HttpTask GetS3CMSAuthenticationDetails(bool forceRefresh = false, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetS3CMSAuthenticationUrl;
            string postData;
            if (forceRefresh == true)
            {
                // Here the forced branch passes flags true and false, which the game-state method
                // uses only when no refresh is forced.
                postData = ObriTroUtilities.GetPostData(new Dictionary<string, object> { { "force_refresh", 1 } }, true, false);
            }
            else
            {
                // The non-forced branch uses the no-argument overload, with no call-specific
                // fields.
                postData = ObriTroUtilities.GetPostData();
            }
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, 0, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion


        #region BUNDLE
        /// <summary>
        /// No call-specific fields, the default GetPostData overload and the common false, false
        /// flags.
        /// </summary>
        public HttpTask GetBundleData(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetBundleURL;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region DAILY LOGIN
        /// <summary>
        /// Same empty-body shape as GetBundleData, sent to the daily-login endpoint.
        /// </summary>
        public HttpTask GetDailyLoginReward(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetDailyLoginUrl;
            string postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region FREE DIAMONDS
        /// <summary>
        /// The amount is a uint, so a negative value cannot be passed; it is sent under add_amount
        /// without any limit check.
        /// </summary>
        public HttpTask GetFreeDiamonds(int tag, uint diamondAmount, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetFreeDiamondUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("add_amount", diamondAmount);
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region GEM CONVERTER
        /// <summary>
        /// The VIP level is sent as a uint and the resource type as an int.
        /// </summary>
        public HttpTask ConvertGemToResources(int tag, uint vipLevel, int resType, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GemConverterUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("vip_level", vipLevel);
            _dict.Add("res_type", resType);
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region PEDDLER
        /// <summary>
        /// shop_type tells the server which shop's items to return.
        /// </summary>
        public HttpTask GetPeddlerItems(int tag, int shopType, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetPeddlerItemsUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("shop_type", shopType);
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Sends the shop data id under shop_data_id. The parameter is named spDataId, but the key
        /// differs.
        /// </summary>
        public HttpTask BuyPeddlerItem(int tag, int spDataId, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.BuyPeddlerItemUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("shop_data_id", spDataId);
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Passes an empty dictionary, not null and not the no-argument overload; GetPostData may
        /// treat these cases differently.
        /// </summary>
        public HttpTask RefreshPeddlerItems(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.RefreshPeddlerItemsUrl;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            string postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion


        /// <summary>
        /// The callback comes before triesMade in the parameter list. Leaving triesMade out sends
        /// refill_count 0. The flags are true, true, like RefillArenaEnergy.
        /// </summary>
        public HttpTask RefillEliteTries(int tag, BELRENEXAction callback = null, int triesMade = 0)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetEliteTriesUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "refill_count", triesMade },
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, true, true);
            return task;
        }


        /// <summary>
        /// The player id string goes under referred_id.
        /// </summary>
        public HttpTask GetReferral(int tag, string p_playerId, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetReferralUrl;
            var _dict = new Dictionary<string, object>()
            {
                { "referred_id", p_playerId },
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// No call-specific fields.
        /// </summary>
        public HttpTask CheckReferral(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetCheckReferralUrl;
            var postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// No call-specific fields.
        /// </summary>
        public HttpTask GetTutorialGem(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetTutorialGemUrl;
            var postData = ObriTroUtilities.GetPostData();
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }


        #region THREAD
        /// <summary>
        /// Only the forum id is sent.
        /// </summary>
        public HttpTask GetThread(int tag, int fid, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetThreadPostUrl;
            var _dict = new Dictionary<string, object>()
            {
                {"fid", fid}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// Here the tag is the last int parameter, while GetThread takes it first, so positional
        /// calls must keep this order.
        /// </summary>
        public HttpTask GetMoreThread(int fid, int tid, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetMorePost;
            var _dict = new Dictionary<string, object>()
            {
                {"fid", fid},
                {"tid", tid}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// Same fid and tid fields as GetMoreThread but a different endpoint; the parameter order
        /// is the same as well.
        /// </summary>
        public HttpTask GetUpdateThread(int fid, int tid, int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetUpdateThread;
            var _dict = new Dictionary<string, object>()
            {
                {"fid", fid},
                {"tid", tid}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        /// <summary>
        /// post_body is a list of objects placed in the dictionary as is; how the nested items are
        /// written depends on GetPostData.
        /// </summary>
        public HttpTask InsertThread(int tag, string subject, List<object> post_body, int fid, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.InsertThreadUrl;
            var _dict = new Dictionary<string, object>()
            {
                {"post_body", post_body},
                {"subject", subject},
                {"fid", fid}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// Adds a post to an existing thread: the body list plus the thread id, without a subject
        /// or forum id.
        /// </summary>
        public HttpTask InsertPost(int tag, int tid, List<object> post_body, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.InsertPostUrl;
            var _dict = new Dictionary<string, object>()
            {
                {"post_body", post_body},
                {"tid", tid}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// The thread id goes under tid, the key the other thread calls also use.
        /// </summary>
        public HttpTask GetThreadContent(int tag, int thread_id, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetThreadContentUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("tid", thread_id);
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// Empty dictionary, so the server identifies "my" threads from whatever GetPostData adds
        /// or from the session.
        /// </summary>
        public HttpTask GetMyThread(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetMyThreadUrl;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Sends the thread id for paging through the player's own threads.
        /// </summary>
        public HttpTask MoreMyThread(int tag, int tid, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MoreMyThreadUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("tid", tid);
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Empty dictionary, the same as GetMyThread, sent to the post list endpoint.
        /// </summary>
        public HttpTask GetMyPost(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetMyPostUrl;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;

        }

        /// <summary>
        /// Pages by post id under pid.
        /// </summary>
        public HttpTask MoreMyPost(int tag, int pid, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MoreMyPostUrl;
            var _dict = new Dictionary<string, object>();
            _dict.Add("pid", pid);
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// The callback has no default here, so every caller must pass one, even if it is null.
        /// </summary>
        public HttpTask ThreadComments(int tag, int thread_id, BELRENEXAction callback)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetThreadComments;
            var _dict = new Dictionary<string, object>();
            _dict.Add("tid", thread_id);
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        /// <summary>
        /// The parameters are pid then thread_id, but the dictionary adds tid first; keys, not
        /// order, link the values to the server fields.
        /// </summary>
        public HttpTask UpdateThreadComments(int tag, int pid, int thread_id, BELRENEXAction callback)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.UpdateThreadComments;
            var _dict = new Dictionary<string, object>();
            _dict.Add("tid", thread_id);
            _dict.Add("pid", pid);
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        #region Matchmaking
        /// <summary>
        /// Both trait lists are sent as given. A null list still appears as a key with a null
        /// value.
        /// </summary>
        public HttpTask GetMatchMaking(int tag, List<int> user_trait, List<int> partner_trait, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetMatchMakingUrl;
            var _dict = new Dictionary<string, object>()
            {
                {"user_trait", user_trait},
                {"partner_trait", partner_trait}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region Friend Referral Feature

        /// <summary>
        /// Empty dictionary; the endpoint alone selects the action.
        /// </summary>
        public HttpTask GetTaskStatus(int tag, BELRENEXAction callback = null)
        {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetTaskStatusUrl;
            var _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        #endregion	


        #region Video
        /// <summary>
        /// Marks a post in a thread with both ids. Unlike most methods here, the callback is
        /// required.
        /// </summary>
        public HttpTask addLike(int tag,int tid,int pid, BELRENEXAction callback) {
        	string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.addLike;
        	var _dict = new Dictionary<string, object>()
        	{
        		{ "tid"  , tid },
        		{ "pid"  , pid }
        	};
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region Account Management
        /// <summary>
        /// Registration goes to the game server, not to the BELRENEX Live server, and uses
        /// GetPostData rather than the escaped query string.
        /// </summary>
        public HttpTask RegisterAccount(int tag, string username, string email, string password,  BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.RegisterAccount;
            var _dict = new Dictionary<string, object>()
            {
                { "username",  username},
                { "email",   email},
                { "password",   password}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Same credential fields as RegisterAccount without the email, sent to the login endpoint.
        /// </summary>
        public HttpTask LoginAccount(int tag, string username, string password,  BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.LoginAccount;
            var _dict = new Dictionary<string, object>()
            {
                { "username",  username},
                { "password",   password}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// ifregistration is an int passed on unchanged, so the caller chooses its value.
        /// </summary>
        public HttpTask FacebookLoginAccount(int tag, string username, string password, int ifregistration,  BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.FacebookLoginAccount;
            var _dict = new Dictionary<string, object>()
            {
                { "username",  username},
                { "password",   password},
         		{ "ifregistration" , ifregistration}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region Favorites
        /// <summary>
        /// Empty dictionary; only the endpoint picks the list.
        /// </summary>
        public HttpTask getFavorite(int tag, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.getFavorite;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Pages the favorites list by favid.
        /// </summary>
        public HttpTask moreFavorite(int tag,int favid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.getMoreFavorite;
            var _dict = new Dictionary<string, object>();
            _dict.Add("favid", favid);
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// The thread id is sent under the key "id", not "tid", with the subject next to it.
        /// </summary>
        public HttpTask addFavorite(int tag, int tid, string subject, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.AddFavorite;
            var _dict = new Dictionary<string, object>()
            {
                { "id", tid },
                { "subject", subject}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }

        /// <summary>
        /// Uses the same "id" key as addFavorite.
        /// </summary>
        public HttpTask removeFavorite(int tag, int tid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.RemoveFavorite;
            var _dict = new Dictionary<string, object>()
            {
                { "id", tid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion

        #region Comments
        /// <summary>
        /// With a uid this fetches a given user's comments; HomeCommentURL calls the same endpoint
        /// without one.
        /// </summary>
        public HttpTask CommentURL(int tag, int uid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetComments;
            var _dict = new Dictionary<string, object>()
            {
        		{ "uid" , uid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

        /// <summary>
        /// Posts a message with no uid. InsertOtherUserComment uses the same endpoint and adds a
        /// uid.
        /// </summary>
        public HttpTask InsertComment(int tag, string message, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.InsertComment;
            var _dict = new Dictionary<string, object>()
            {
        		{ "message" , message }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

        /// <summary>
        /// Replies are tied to a comment through cid.
        /// </summary>
        public HttpTask InsertReply(int tag,int cid, string message,BELRENEXAction callback) {
           	string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.InsertReply;

           	 var _dict = new Dictionary<string, object>()
            {
                { "cid",  cid},
        		{ "message" , message }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

	    /// <summary>
	    /// Shares the InsertComment endpoint; the extra uid key is the only difference in the body.
	    /// </summary>
	    public HttpTask InsertOtherUserComment(int tag,int uid, string message, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.InsertComment;
            var _dict = new Dictionary<string, object>()
            {
                { "message",  message},
                { "uid",  uid}
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

        /// <summary>
        /// Same endpoint as CommentURL with an empty body, so no uid is given.
        /// </summary>
        public HttpTask HomeCommentURL(int tag,BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetComments;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

        /// <summary>
        /// Pages another user's comments with both uid and cid.
        /// </summary>
        public HttpTask get_MoreCommentURL(int tag,int cid,int uid,BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetMoreComments;
            var _dict = new Dictionary<string, object>()
            {
                { "uid",  uid},
        		{ "cid" , cid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}


		/// <summary>
		/// Same endpoint as get_MoreCommentURL, but without uid.
		/// </summary>
		public HttpTask get_MyMoreCommentURL(int tag,int cid,BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetMoreComments;
            var _dict = new Dictionary<string, object>()
            {
        		{ "cid" , cid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}
		#endregion

		#region 	Video
		/// <summary>
		/// Empty dictionary; the first page of videos.
		/// </summary>
		public HttpTask VideoCacheURL(int tag, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetVideo;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

		/// <summary>
		/// Pages videos by vid.
		/// </summary>
		public HttpTask MoreVideoCacheURL(int tag, int vid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetMoreVideo;
            var _dict = new Dictionary<string, object>()
            {
        		{ "vid" , vid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

		/// <summary>
		/// Same vid field as MoreVideoCacheURL, sent to a different endpoint.
		/// </summary>
		public HttpTask UpdateVideoCacheURL(int tag,int vid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetUpdateVideo;
            var _dict = new Dictionary<string, object>()
            {
        		{ "vid" , vid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}
		#endregion
		
		#region 	Homepage DO
		/// <summary>
		/// Shares the GetDo endpoint with GetDo; leaving out uid is the only difference.
		/// </summary>
		public HttpTask GetMyDo(int tag, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetDo;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

		/// <summary>
		/// Adds the uid of the user whose entries are wanted.
		/// </summary>
		public HttpTask GetDo(int tag,int uid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetDo;
            var _dict = new Dictionary<string, object>()
            {
        		{ "uid" , uid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}


		/// <summary>
		/// Shares the MoreDo endpoint with MoreDo but sends only doid.
		/// </summary>
		public HttpTask MoreMyDo(int tag,int doid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MoreDo;
            var _dict = new Dictionary<string, object>()
            {
        		{ "doid" , doid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

		/// <summary>
		/// Sends doid together with uid.
		/// </summary>
		public HttpTask MoreDo(int tag,int uid,int doid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MoreDo;
            var _dict = new Dictionary<string, object>()
            {
        		{ "doid" , doid },
        		{ "uid" , uid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}

		/// <summary>
		/// The message is sent as given under "message".
		/// </summary>
		public HttpTask InsertDo(int tag,string message, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.InsertDo;
            var _dict = new Dictionary<string, object>()
            {
        		{ "message" , message }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}
		#endregion

		#region 	Search
		/// <summary>
		/// The search text goes under "search".
		/// </summary>
		public HttpTask GetSearch(int tag,string searchMessage, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.GetSearch;
            var _dict = new Dictionary<string, object>()
            {
        		{ "search" , searchMessage }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task; 
		}

		/// <summary>
		/// Adds tid to the same search text so results can be paged.
		/// </summary>
		public HttpTask MoreSearch(int tag,string searchMessage,int tid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.MoreSearch;
            var _dict = new Dictionary<string, object>()
            {
        		{ "search" , searchMessage },
        		{ "tid" , tid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;            
		}
		#endregion

		#region Save Avatar

		/// <summary>
		/// The picture string is sent under avatar_image as given; any encoding must already have
		/// been done by the caller.
		/// </summary>
		public HttpTask SaveAvatar(int tag,string userPicture, BELRENEXAction callback) {
			string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.SaveAvatar;
            var _dict = new Dictionary<string, object>()
            {
        		{ "avatar_image" , userPicture }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;            
		}
		#endregion
		
		#region 	GETUSER
		/// <summary>
		/// Looks up one user by uid.
		/// </summary>
		public HttpTask GetUser(int tag,int uid, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.getUser;
            var _dict = new Dictionary<string, object>()
            {
        		{ "uid" , uid }
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}
		#endregion

		#region 	key
		/// <summary>
		/// The three key calls each send an empty dictionary and differ only in the endpoint.
		/// </summary>
		public HttpTask UseKey(int tag, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.UseKey;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}
		/// <summary>
		/// Empty dictionary sent to the claim endpoint.
		/// </summary>
		public HttpTask ClaimKey(int tag, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.ClaimKey;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}
		/// <summary>
		/// Empty dictionary sent to the check endpoint.
		/// </summary>
		public HttpTask CheckClaimKey(int tag, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.CheckClaimKey;
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
		}
		#endregion

       #region Version APIs
       /// <summary>
       /// The int timestamp is sent as text; for example, 12345 becomes "12345".
       /// </summary>
       public HttpTask CheckForUpdate(int tag, int timestamp, BELRENEXAction callback) {
            string urlString = ObriTroDomain.GameServerBaseUrl + ObriTroDomain.CheckForUpdate;
            var _dict = new Dictionary<string, object>()
            {
                { "timestamp",  timestamp.ToString()},
            };
            var postData = ObriTroUtilities.GetPostData(_dict);
            HttpTask task = Service.Get<HttpService>().POST(urlString, postData, tag, ServerType.ObriTro, callback, false, false);
            return task;
        }
        #endregion
    }
}
