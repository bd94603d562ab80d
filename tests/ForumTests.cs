using System;
using System.IO;
using System.Linq;
using Xunit;

public class ForumTests
{
	const string Toast = "dump UIToastPopup(Clone)/m_Text\n", Credit = "dump UICreditToastPopup(Clone)/m_Text\n";
	const string Popup = "UIThreadComments(Clone)", Quick = Popup + "/m_commentHandler";

	/// The scroll view of the forum tab at this place in the tab row (1: 城门公告栏, 3: 生活闲聊).
	static string Tab(int i) => "Canvas/MainTabs/Snap/Content/Tab(Clone)#" + i + "/Scroll";
	static string Row(int tab, int row) => Tab(tab) + "/Threads/Thread(Clone)#" + row;
	static string OpenTab(int i) => $"call Canvas/MainTabsHeader/ForumList/Forum(Clone)#{i} ForumButtonClicked.ForumClicked\nframes 10\n";
	static string OpenThread(string row) => $"call {row} ThreadButtonHandler.OnClick\nframes 15\n";
	const string Close = "call Service PopupService.CloseTopestPopup\nframes 2\n";

	/// 阿明 logs in from the profile's picture, and the main tabs show again.
	const string Login = "click Canvas/Footer/Toggle5\nclick Canvas/Home/m_topProfileImage\nframes 2\ntype UILoginCanvas(Clone)/m_username 阿明\n"
		+ "type UILoginCanvas(Clone)/m_password aming123\nclick UILoginCanvas(Clone)/m_loginButton\nframes 30\n" + Toast + "click Canvas/Footer/Toggle1\nframes 2\n";

	/// Quick replies "马尼拉的第N天" to the first nine threads of 生活闲聊 (its tab open): with the seed's two, eleven
	/// threads then speak of 马尼拉, and 阿明 has seventeen posts.
	static readonly string Replies = string.Concat(Enumerable.Range(1, 9).Select(i =>
		OpenThread(Row(3, i)) + $"call {Quick} ThreadCommentScript.OnQuickSendClicked\ntype {Quick}/m_quickInputField 马尼拉的第{i}天\nframes 3\n" + Close));

	/// Runs the forum; a `pause` line stops the server, the next starts it again, and so on.
	static string Run(string commands, string dataPath = null) => HostRun.WithServer(server => HostRun.Run("forum", dataPath ?? HostRun.NewDataPath(), commands,
		server.BaseUrl, Enumerable.Range(0, 6).Select(i => i % 2 == 0 ? (Action)server.Stop : () => server.Start(server.Port)).ToArray()));

	/// Opens a list, lets its first page in (frames), stops the server so that the next page fails and dumps the retry
	/// panel, starts it again, taps retry and dumps the list.
	static string FailNextPage(string open, string frames, string list, string retry, string dump) =>
		$"{open}\nframes {frames}\npause\nframes 10\ndump {list}/m_RetryPanel\npause\ncall {list} {retry}\nframes 30\ndump {dump}\n";

	/// The tab row (the first tab marked) and one tab per forum; the first tab shows its pinned post and its thread.
	/// 生活闲聊's button loads its ten newest threads; a scroll up brings the more button in (the eleventh); a pull down at
	/// the top refreshes and shows the time of the fetch. The footer's toggles switch the screens; a swipe goes to the next tab.
	[Fact]
	public void TabsListThreadsPageOnScrollAndRefreshOnPull()
	{
		string threads = Tab(3) + "/Threads";
		string run = Run("frames 30\ndump Canvas/MainTabsHeader/ForumList\ndump " + Tab(1) + "/Threads\n" + OpenTab(3) + "dump " + Row(3, 10) + "\n"
			+ $"drag {Tab(3)} 0 700\nframes 5\ndump {Row(3, 11)}\ndrag {Tab(3)} 0 -1600\ndump {threads}/m_refreshText\nframes 30\n"
			+ $"dump {threads}/m_refreshText\ndump {threads}/m_timeText\nclick Canvas/Footer/Toggle2\ndump Canvas/Footer\ndump Canvas/MainTabsHeader\n"
			+ "click Canvas/Footer/Toggle1\ndump Canvas/MainTabsHeader\ndrag Canvas/MainTabs/Snap -500 0\nframes 5\ndump Canvas/MainTabsHeader/ForumList/Forum(Clone)#4");
		HostRun.InOrder(run, "Name : Text \"城门公告栏\"\n    Selected :", "Name : Text \"生活闲聊\"\n    Selected - :", "Name : Text \"视频分享\"",
			"m_subjectText : Text \"[用户必读] 社区总版规\"", "subjectText : Text \"社区活动公告\"", "messageText : Text \"本周六社区聚会: 欢迎大家参加.\"",
			"subjectText : Text \"哪里有好吃的小笼包?\"", "thread/more -> SUCCESS", "subjectText : Text \"今天的马尼拉好热\"",
			"thread/update -> SUCCESS", "m_refreshText : Text \"刷新完成\"", "m_refreshText : Text \"下拉刷新\"", "m_timeText : Text \"刚刚\"",
			"Toggle1 : Toggle off", "Toggle2 : Toggle on", "MainTabsHeader - :", "MainTabsHeader :", "> drag Canvas/MainTabs/Snap", "thread/get -> SUCCESS",
			"Name : Text \"视频分享\"\n  Selected :");
	}

	/// A thread row opens the thread (ShowThreadPopup hands the tid and subject on): its posts, with their BBCode
	/// text and [img] picture; logged out, a like and a reply ask to log in. Logged in, in the pinned rules thread: a like
	/// counts and a second is refused, a quick reply earns its credit, the reply editor carries the
	/// thread's subject and closes once its reply is in, and the thread then shows both replies. With seven replies more,
	/// a second page that fails shows the retry panel, and retry loads that page.
	[Fact]
	public void ThreadShowsItsPostsAndTakesLikesAndReplies()
	{
		string pinned = Tab(1) + "/Threads/Pinned/Snap/Content/m_ImageTemplate(Clone)", second = Popup + "/m_postGroupPanel/m_PostPanels(Clone)#2";
		string run = Run("frames 30\n" + OpenThread(Row(1, 1)) + $"dump {Popup}/m_postGroupPanel\ncall {Popup}/m_postGroupPanel/m_PostPanels(Clone) PostValuesHandler.LikeClicked\n"
			+ Toast + $"call {Quick} ThreadCommentScript.OnQuickSendClicked\n" + Toast + Close + Login
			+ $"call {pinned} UITabPinnedPostObject.OnClick\nframes 15\ncall {second} PostValuesHandler.LikeClicked\nframes 3\ndump {second}/m_likesText\n"
			+ $"call {second} PostValuesHandler.LikeClicked\nframes 3\n" + Toast
			+ $"call {Quick} ThreadCommentScript.OnQuickSendClicked\ntype {Quick}/m_quickInputField 已阅读版规\nframes 3\n" + Toast + Credit
			+ $"call {Quick} ThreadCommentScript.OnMakePostClicked\nframes 2\ndump UIPostEditPopup(Clone)/m_subjectInput\ntype UIPostEditPopup(Clone)/m_messageInput 谢谢小编\n"
			+ "call UIPostEditPopup(Clone) UIPostEditPopupScript.OnSendClicked\nframes 3\ndump UIPostEditPopup(Clone)\n" + Close
			+ $"call {pinned} UITabPinnedPostObject.OnClick\nframes 15\ndump {Popup}/m_postGroupPanel\n" + Close + string.Concat(Enumerable.Range(1, 7).Select(i =>
				$"call {pinned} UITabPinnedPostObject.OnClick\nframes 15\ncall {Quick} ThreadCommentScript.OnQuickSendClicked\ntype {Quick}/m_quickInputField 第{i}次回复\nframes 3\n" + Close))
			+ FailNextPage($"call {pinned} UITabPinnedPostObject.OnClick", "8", Popup, "PostPanelInstantiator.OnRetryClicked", Popup));
		string[] steps = run.Split("> pause");
		HostRun.InOrder(steps[1], "post/more -> CONNECTION_PROBLEM", "m_RetryPanel :");
		Assert.DoesNotContain("post/get ->", steps[2]);
		Assert.Equal(11, steps[2].Split("PostValuesHandler;").Length - 1);
		Assert.Contains("m_LoadingPanel - :", steps[2]);
		HostRun.InOrder(run, "post/get -> SUCCESS", "m_userNameText : Text \"小编\"", "m_textTemplate(Clone) : Text \"本周六社区聚会:",
			"t1.png>; UIPopupThreadImageScript(off)", "Text \"\\n欢迎大家参加.\"", "请先登入才能点赞!", "请先登入才能发帖!",
			"成功登入!", "m_likesText : Text \"1\"", "ALREADY_LIKED_POST", "您已给此帖子加过赞了!", "post/insert -> SUCCESS", "回帖成功!",
			"回复帖子 贝壳 +2", "CustomizeInputField \"回复: [用户必读] 社区总版规\"",
			"post/insert -> SUCCESS", "no object at UIPostEditPopup(Clone)", "Text \"欢迎来到社区\\n请友善发言, 不发广告.", "Text \"收到, 谢谢小编!\"",
			"Text \"已阅读版规\"", "Text \"谢谢小编\"");
	}

	/// The post screen wants a forum for a thread: the selector lists the forums and shows the pick; a photo comes
	/// from the picker (its answer is LoadPNG's call); sending posts the thread with the photo, earns its credit and
	/// empties the screen. 生活闲聊's list, loaded before, shows the thread on top after a pull (a scroll up then brings
	/// the old eleventh), and the thread its text and photo. Five photos from the iOS picker (its answer is GetImageIOS's
	/// call, reading temp.png) hide the add button.
	[Fact]
	public void NewThreadWithPhotoShowsInItsForumAfterARefresh()
	{
		string photo = Path.Combine(AppContext.BaseDirectory, "files", "t1.png"), data = HostRun.NewDataPath();
		File.Copy(photo, Path.Combine(data, "temp.png"));
		string run = Run("frames 30\n" + Login + OpenTab(3) + "click Canvas/Footer/Toggle3\nframes 2\ntype Canvas/Post/Subject 新人报到\n"
			+ "type Canvas/Post/m_messageInput 大家好, 我刚搬到宿务.\ncall Canvas/Post UIPostEditPopupScript.OnSendClicked\n" + Toast
			+ "call Canvas/Post UIPostEditPopupScript.OnForumSelectorClicked\nframes 2\nclick Canvas/Post/ForumSelector/buttonContainer/m_ButtonTemplate(Clone)#3\n"
			+ $"dump Canvas/Post/ForumSelector/m_text\ncall Canvas/Post/Gallery OpenGalleryforImage.OpenGallery\ncall Canvas/Post/Gallery OpenGalleryforImage.LoadPNG \"{photo}\"\n"
			+ "frames 2\ndump Canvas/Post/Gallery/Photos\ncall Canvas/Post UIPostEditPopupScript.OnSendClicked\nframes 3\n" + Toast + Credit
			+ $"dump Canvas/Post/Gallery/Photos\ndump Canvas/Post/Subject\n" + string.Concat(Enumerable.Repeat("call Canvas/Post/Gallery OpenGalleryforImage.GetImageIOS x\n", 5))
			+ $"dump Canvas/Post/Gallery/m_buttonUI\nclick Canvas/Footer/Toggle1\ndrag {Tab(3)} 0 -1000\nframes 30\ndump {Row(3, 1)}\n"
			+ $"drag {Tab(3)} 0 700\nframes 5\ndump {Row(3, 12)}\n" + OpenThread(Row(3, 1)) + $"dump {Popup}/m_postGroupPanel", data);
		HostRun.InOrder(run, "请选择版块!", "m_text : Text \"生活闲聊\"", "Photo(Clone) : LayoutElement", "thread/insert -> SUCCESS",
			"发帖成功!", "发表帖子 贝壳 +5", "Photos :", "Subject : CustomizeInputField \"\"", "m_buttonUI - :", "thread/update -> SUCCESS", "subjectText : Text \"新人报到\"",
			"messageText : Text \"大家好, 我刚搬到宿务.\"", "thread/more -> SUCCESS", "subjectText : Text \"今天的马尼拉好热\"", "m_userNameText : Text \"阿明\"", "Text \"大家好, 我刚搬到宿务.\\n",
			"a3.png>; UIPopupThreadImageScript(off)");
		Assert.DoesNotContain("Photo(Clone)", run.Substring(run.IndexOf("发表帖子")));
	}

	/// The search popup refuses a query under two characters. 阿明's replies make eleven threads speak of 马尼拉: the
	/// first page shows ten, newest first, and earns the day's search credit; the more button brings the eleventh; a
	/// result opens its thread with the reply. The search again, its more failing, shows the retry panel, and retry brings
	/// the eleventh.
	[Fact]
	public void SearchRefusesShortQueriesFindsRepliesAndPages()
	{
		string results = "UISearch(Clone)/m_SearchGroupPanel";
		string run = Run("frames 30\n" + Login + OpenTab(3) + Replies + "click Canvas/MainTabsHeader/Search\nframes 2\ntype UISearch(Clone)/m_SearchInput 热\n"
			+ "call UISearch(Clone) SearchMainScript.SearchButtonClicked\n" + Toast + "type UISearch(Clone)/m_SearchInput 马尼拉\n"
			+ "call UISearch(Clone) SearchMainScript.SearchButtonClicked\nframes 20\n" + Credit + $"dump {results}\n"
			+ OpenThread(results + "/m_SearchPanels(Clone)") + $"dump {Popup}/m_postGroupPanel\n" + Close
			+ FailNextPage("call UISearch(Clone) SearchMainScript.SearchButtonClicked", "2", "UISearch(Clone)", "SearchMainScript.OnRetryClicked", "UISearch(Clone)"));
		string[] steps = run.Split("> pause");
		HostRun.InOrder(steps[1], "search/more -> CONNECTION_PROBLEM", "m_RetryPanel :");
		Assert.DoesNotContain("/search ->", steps[2]);
		Assert.Contains("m_SearchPanels(Clone)#11 : ThreadButtonHandler", steps[2]);
		Assert.Contains("m_LoadingPanel - :", steps[2]);
		HostRun.InOrder(run, "搜索需要至少两个字。", "/search -> SUCCESS", "search/more -> SUCCESS", "搜索 贝壳 +1", "subjectText : Text \"今天下大雨了\"",
			"subjectText : Text \"周末去哪里玩\"", "subjectText : Text \"今天的马尼拉好热\"", "subjectText : Text \"大家好, 我是阿明\"",
			"Text \"街上都是水.\"", "Text \"马尼拉的第1天\"");
		Assert.Contains("m_SearchPanels(Clone)#11 : ThreadButtonHandler", run);
		Assert.DoesNotContain("m_SearchPanels(Clone)#12", run);
	}

	/// Logged out, a tile of the profile asks to log in. Logged in, after 阿明's nine replies: my posts shows the ten
	/// newest with their text and pages to the other twelve, and a like there counts; my threads and favourites list his
	/// eleven each over two pages. Opened again, each one whose second page fails shows its retry panel, and retry loads
	/// that page.
	[Fact]
	public void MyPostsThreadsAndFavouritesPageForTheLoggedInPlayer()
	{
		string posts = "UIMyPostCanvas(Clone)/m_postGroupPanel", tile = "click Canvas/Home/m_midPanel/m_midSubPanel(Clone)#";
		string run = Run("frames 30\nclick Canvas/Footer/Toggle5\nframes 2\n" + tile + "1\nframes 2\ndump UILoginCanvas(Clone)/m_username\n" + Close + Login + OpenTab(3)
			+ Replies + "click Canvas/Footer/Toggle5\nframes 2\n" + tile + "3\nframes 30\n" + $"call {posts}/m_myPostPanel(Clone) MyPostHandler.LikeClicked\nframes 3\n"
			+ $"dump {posts}\n" + Close + tile + "1\nframes 10\ndump UIMyThreadCanvas(Clone)/m_myThreadPanel\n" + Close + tile + "2\nframes 40\n"
			+ "dump UIFavoriteCanvas(Clone)/m_myFavePanel\n" + Close + FailNextPage(tile + "3", "8", "UIMyPostCanvas(Clone)", "MyPostMainScript.OnRetryClicked", posts) + Close
			+ FailNextPage(tile + "1", "1", "UIMyThreadCanvas(Clone)", "MyThreadMainScript.OnRetryClicked", "UIMyThreadCanvas(Clone)/m_myThreadPanel") + Close
			+ FailNextPage(tile + "2", "31", "UIFavoriteCanvas(Clone)", "UIFavoriteMainScript.OnRetryClicked", "UIFavoriteCanvas(Clone)/m_myFavePanel"));
		string[] steps = run.Split("> pause");
		HostRun.InOrder(run, "m_username : InputField \"\"", "成功登入!", "/post/mine -> SUCCESS", "post/mine/more -> SUCCESS", "post/like -> SUCCESS",
			"m_userNameText : Text \"阿明\"", "m_likesText : Text \"1\"", "m_textTemplate(Clone) : Text \"马尼拉的第9天\"", "Text \"马尼拉的第1天\"",
			"Text \"收到, 谢谢小编!\"", "thread/mine -> SUCCESS", "thread/mine/more -> SUCCESS", "subjectText : Text \"签到第五天\"", "subjectText : Text \"大家好, 我是阿明\"",
			"favorite/get -> SUCCESS", "favorite/more -> SUCCESS", "subjectText : Text \"[用户必读] 社区总版规\"", "subjectText : Text \"二手自行车转让\"");
		Assert.Equal(22, steps[0].Split("MyPostHandler; LayoutElement").Length - 1);
		foreach (int i in new[] { 1, 3, 5 }) HostRun.InOrder(steps[i], "more -> CONNECTION_PROBLEM", "m_RetryPanel :");
		Assert.Equal(22, steps[2].Split("MyPostHandler; LayoutElement").Length - 1);
		Assert.Equal(11, steps[4].Split("m_myThread(Clone)").Length - 1);
		Assert.Equal(11, steps[6].Split("m_FaveThread(Clone)").Length - 1);
	}
	/// The lists' retry: with the server gone, 生活闲聊's tab, a thread, the search and the logged-in player's threads,
	/// posts and favourites show their retry panels; with it back, each one's retry loads its list.
	[Fact]
	public void ListsOfferRetryWhileTheServerIsGone()
	{
		string[] lists = { Tab(3), Popup, "UISearch(Clone)", "UIMyThreadCanvas(Clone)", "UIMyPostCanvas(Clone)", "UIFavoriteCanvas(Clone)" };
		string tile = "click Canvas/Home/m_midPanel/m_midSubPanel(Clone)#";
		string run = HostRun.WithServer(server => HostRun.Run("forum", HostRun.NewDataPath(), "frames 30\n" + Login + "pause\n"
			+ OpenTab(3) + OpenThread(Row(1, 1)) + "click Canvas/MainTabsHeader/Search\nframes 2\ntype UISearch(Clone)/m_SearchInput 社区\n"
			+ "call UISearch(Clone) SearchMainScript.SearchButtonClicked\nframes 2\nclick Canvas/Footer/Toggle5\nframes 2\n" + tile + "1\nframes 2\n" + tile + "3\nframes 10\n"
			+ tile + "2\nframes 40\n" + string.Concat(lists.Select(l => $"dump {l}/m_RetryPanel\n")) + "pause\n"
			+ "call " + Tab(3) + " UIScrollTab.OnRetryClicked\ncall " + Popup + " PostPanelInstantiator.OnRetryClicked\ncall UISearch(Clone) SearchMainScript.OnRetryClicked\n"
			+ "call UIMyThreadCanvas(Clone) MyThreadMainScript.OnRetryClicked\ncall UIMyPostCanvas(Clone) MyPostMainScript.OnRetryClicked\n"
			+ "call UIFavoriteCanvas(Clone) UIFavoriteMainScript.OnRetryClicked\nframes 5\n" + string.Concat(lists.Select(l => $"dump {l}/m_RetryPanel\n"))
			+ $"dump {Row(3, 1)}/subjectText\ndump {Popup}/m_postGroupPanel/m_PostPanels(Clone)/m_userNameText\ndump UISearch(Clone)/m_SearchGroupPanel/m_SearchPanels(Clone)/subjectText\n"
			+ "dump UIMyThreadCanvas(Clone)/m_myThreadPanel/m_myThread(Clone)/m_subjectText\ndump UIMyPostCanvas(Clone)/m_postGroupPanel/m_myPostPanel(Clone)/m_userNameText\n"
			+ "dump UIFavoriteCanvas(Clone)/m_myFavePanel/m_FaveThread(Clone)/subjectText",
			server.BaseUrl, server.Stop, () => server.Start(server.Port)));
		string[] steps = run.Split("> pause");
		string gone = steps[1], back = steps[2];
		Assert.Equal(6, gone.Split("m_RetryPanel :").Length - 1);
		Assert.Equal(6, back.Split("m_RetryPanel - :").Length - 1);
		HostRun.InOrder(back, "subjectText : Text \"今天下大雨了\"", "m_userNameText : Text \"小编\"", "subjectText : Text \"社区聚会照片\"",
			"m_subjectText : Text \"签到第五天\"", "m_userNameText : Text \"阿明\"", "subjectText : Text \"[用户必读] 社区总版规\"");
	}
}
