/*
 * Server addresses and request paths. GameLoader.Configure sets the base address and app key from
 * the IGameLoader delegate; every request URL is a base address followed by one of the relative
 * paths below, and the game server answers each path under exactly that string. The account
 * service (the *BELRENEXLive* calls) is served at the same address.
 */
namespace ObriTro
{
    /// <summary>
    /// Keeps the server address as static state and every request path as a constant.
    /// GameServerBaseUrl and UrlBELRENEXLiveServer read the same backing field, so changing the
    /// base address also moves the account-service calls. Every path starts with '/' and the setter
    /// strips trailing slashes from the base, so joining them by plain concatenation gives exactly
    /// one slash between host and path. The constants follow no single naming or nesting pattern,
    /// so callers should use each constant by its value rather than build paths from parts.
    /// </summary>
    public static class ObriTroDomain
    {
        /// <summary>
        /// Empty until the base address is set, so a URL built before that is only the relative
        /// path: "" + "/gettime" gives "/gettime".
        /// </summary>
        private static string s_gameServerBaseUrl = string.Empty;

        /// <summary>
        /// Empty until set; GetDeviceAndTokenParams reads it at each call and sends it as
        /// "client_key", so a change takes effect on the next request.
        /// </summary>
        public static string ClientAppKey = string.Empty;

        /// <summary>
        /// A trailing '/' is dropped on set, so "http://host:port/" + "/gettime" gives one slash.
        /// </summary>
        public static string GameServerBaseUrl
        {
            get { return s_gameServerBaseUrl; }
            set { s_gameServerBaseUrl = value == null ? string.Empty : value.TrimEnd('/'); }
        }

        public static string UrlBELRENEXLiveServer
        {
            // Has no field of its own and reads the base address on each access, so it always
            // matches GameServerBaseUrl.
            get { return GameServerBaseUrl; }
        }

        // Account service. {0} is the network name; {1} is the delete-token flag (1 or 0).
        public const string BindToBELRENEXLiveForFacebookUrl = "/live/bind/{0}?delete_token={1}";
        /// <summary>
        /// Takes only the network name: unlike the Facebook form above it, it has no delete_token
        /// query.
        /// </summary>
        public const string BindToBELRENEXLiveForNetworkUrl = "/live/bind/{0}";
        public const string ResetPasswordUrl = "/live/resetpassword";
        public const string GuestLoginUrl = "/live/guestlogin";
        public const string CheckGuestAccount = "/live/checkguest";
        public const string UpdateBELRENEXLiveUserInfo = "/live/userinfo";
        /// <summary>{0} app key, {1} access token, {2} platform, {3} device token.</summary>
        public const string GetBELRENEXLiveDeviceTokenRegisterUrl = "/live/devicetoken?client_key={0}&access_token={1}&platform={2}&device_token={3}";

        // Start-up and account.
        public const string GetTimeUrl = "/gettime";
        public const string LoginUrl = "/login";
        public const string ConnectUrl = "/connect";
        public const string SessionUrl = "/session";
        public const string RegisterAccount = "/account/register";
        public const string LoginAccount = "/account/login";
        public const string FacebookLoginAccount = "/account/facebooklogin";
        public const string MapSocialUrl = "/social/map";
        public const string MigrateSocialUrl = "/social/migrate";
        public const string GetBySocialUrl = "/social/get";
        public const string MigrateDeviceUrl = "/device/migrate";
        public const string FeedbackUrl = "/feedback";
        public const string CheckForUpdate = "/checkforupdate";
        public const string GetS3GameStateAuthenticationUrl = "/auth/gamestate";
        public const string GetS3CMSAuthenticationUrl = "/auth/cms";

        // Forum.
        public const string GetThreadPostUrl = "/thread/get";
        /// <summary>
        /// Forum lists pair a first-page path with a "more" path, but the nesting varies: this one
        /// is "/thread/more", while the player's own threads use "/thread/mine/more".
        /// </summary>
        public const string GetMorePost = "/thread/more";
        public const string GetUpdateThread = "/thread/update";
        public const string InsertThreadUrl = "/thread/insert";
        public const string GetThreadContentUrl = "/thread/content";
        public const string GetMyThreadUrl = "/thread/mine";
        public const string MoreMyThreadUrl = "/thread/mine/more";
        public const string InsertPostUrl = "/post/insert";
        public const string GetMyPostUrl = "/post/mine";
        public const string MoreMyPostUrl = "/post/mine/more";
        public const string GetThreadComments = "/post/get";
        /// <summary>
        /// The constant's name says "Update", but the path it maps to is "/post/more"; the value is
        /// what the server receives.
        /// </summary>
        public const string UpdateThreadComments = "/post/more";
        /// <summary>
        /// Some constants here (addLike, getFavorite, getMoreFavorite) and below (getUser) start
        /// with a lower-case letter; callers must use those names exactly.
        /// </summary>
        public const string addLike = "/post/like";
        public const string GetSearch = "/search";
        public const string MoreSearch = "/search/more";
        public const string getFavorite = "/favorite/get";
        public const string getMoreFavorite = "/favorite/more";
        public const string AddFavorite = "/favorite/add";
        public const string RemoveFavorite = "/favorite/remove";

        // Social side.
        public const string GetComments = "/comment/get";
        public const string GetMoreComments = "/comment/more";
        public const string InsertComment = "/comment/insert";
        public const string InsertReply = "/comment/reply";
        public const string GetDo = "/do/get";
        public const string MoreDo = "/do/more";
        public const string InsertDo = "/do/insert";
        public const string GetVideo = "/video/get";
        public const string GetMoreVideo = "/video/more";
        /// <summary>
        /// Its path uses "/update", unlike the comment lists, whose "more" path is "/comment/more".
        /// </summary>
        public const string GetUpdateVideo = "/video/update";
        public const string SaveAvatar = "/user/avatar";
        public const string getUser = "/user/get";
        public const string GetMatchMakingUrl = "/matchmaking";
        public const string GetTaskStatusUrl = "/task/status";

        // Keys.
        public const string UseKey = "/key/use";
        public const string ClaimKey = "/key/claim";
        /// <summary>
        /// Claim and check are separate paths, so checking whether a key can be claimed does not
        /// claim it.
        /// </summary>
        public const string CheckClaimKey = "/key/check";

        // Friends, shop, events and rewards.
        public const string GetFriendUpdateUrl = "/friend/update";
        public const string GetStrangersUrl = "/friend/strangers";
        public const string GetFriendRequestsUrl = "/friend/requests";
        public const string GetFriendAcceptRejectRequestsUrl = "/friend/respond";
        /// <summary>
        /// The two friend searches differ only in their last segment, "key" or "social", under
        /// "/friend/search".
        /// </summary>
        public const string GetFriendSearchPlayerKeyUrl = "/friend/search/key";
        public const string GetFriendSearchSocialIdUrl = "/friend/search/social";
        public const string RedeemCodeURL = "/redeem";
        public const string GetIAPPackagesUrl = "/iap/packages";
        public const string VerifyPaymentUrl = "/iap/verify";
        public const string GetGachaDataUrl = "/gacha/get";
        public const string DoGachaOnlineUrl = "/gacha/do";
        public const string GetInboxDataUrl = "/inbox/get";
        public const string GetInboxSendGiftUrl = "/inbox/sendgift";
        public const string UpdateServerInboxDataUrl = "/inbox/update";
        public const string ClaimInboxGemUrl = "/inbox/claim";
        public const string GetEventMainUrl = "/event/get";
        public const string GetStartEventUrl = "/event/start";
        public const string GetContinueEventUrl = "/event/continue";
        public const string GetEventProgressUrl = "/event/progress";
        public const string GetEventEndUrl = "/event/end";
        public const string GetRefillEnergyUrl = "/energy/refill";
        /// <summary>
        /// The quest refill is nested under "/energy/quest", while the elite refill on the next
        /// line has its own "/elite" root.
        /// </summary>
        public const string GetQuestEnergyRefillUrl = "/energy/quest/refill";
        public const string GetEliteTriesUrl = "/elite/refill";
        public const string GetRetryBattleUrl = "/battle/retry";
        public const string GetShopUrl = "/shop/get";
        public const string GetShopPromoUrl = "/shop/promo";
        public const string GetSubscriptionAckUrl = "/shop/subscriptionack";
        /// <summary>
        /// The three extension purchases share the "/extend" root and differ only in their last
        /// segment: inventory, friend or item.
        /// </summary>
        public const string GetInventoryExtensionPurchaseUrl = "/extend/inventory";
        public const string GetFriendExtensionPurchaseUrl = "/extend/friend";
        public const string GetItemExtensionPurchaseUrl = "/extend/item";
        /// <summary>
        /// GetBundleURL ends in upper-case "URL", like RedeemCodeURL above, while most constants
        /// here end in "Url".
        /// </summary>
        public const string GetBundleURL = "/bundle";
        public const string GetDailyLoginUrl = "/dailylogin";
        public const string GetFreeDiamondUrl = "/freediamonds";
        public const string GemConverterUrl = "/gemconvert";
        public const string GetPeddlerItemsUrl = "/peddler/get";
        public const string BuyPeddlerItemUrl = "/peddler/buy";
        public const string RefreshPeddlerItemsUrl = "/peddler/refresh";
        public const string GetReferralUrl = "/referral/get";
        public const string GetCheckReferralUrl = "/referral/check";
        /// <summary>
        /// The last path, like all the others here, is a single lower-case string with no
        /// placeholders; only the account-service paths with {n} need string.Format.
        /// </summary>
        public const string GetTutorialGemUrl = "/tutorialgem";
    }
}
