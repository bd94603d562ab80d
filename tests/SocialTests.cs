// The forum's social side (profile, message boards, mood wall, missions, another user's profile,
// match-making, videos, village map, popups), run from the host's forum scene against the game server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SocialTests : IDisposable
{
	const string Menu = "Canvas/Home/m_bottomPanel/m_bottomButton(Clone)";
	/// The forum after its start-up, on the profile screen.
	const string Start = "frames 100\nclick Canvas/Footer/Toggle5\nframes 2\n";
	readonly GameServer m_server = new GameServer();

	public SocialTests() { m_server.Start(); }
	public void Dispose() { m_server.Stop(); }

	/// Runs the forum; a `pause` line stops the server, the next starts it again (twice at most).
	string Run(string commands)
	{
		Action start = () => m_server.Start(m_server.Port);
		return HostRun.Run("forum", HostRun.NewDataPath(), commands, m_server.BaseUrl, m_server.Stop, start, m_server.Stop, start);
	}

	/// Logs in through the login canvas that the profile's board button opens for a logged-out player.
	static string Login(string user, string password)
	{
		return "click " + Menu + "\nframes 30\ntype UILoginCanvas(Clone)/m_username " + user + "\ntype UILoginCanvas(Clone)/m_password " + password
			+ "\nclick UILoginCanvas(Clone)/m_loginButton\nframes 60\n";
	}

	/// The last dump of a root object (or of a path's last object): its line and the indented lines under it.
	static string Dumped(string output, string name)
	{
		int at = output.LastIndexOf("\n" + name + " ", StringComparison.Ordinal);
		Assert.True(at >= 0, name + " is not in the dump");
		return Regex.Match(output.Substring(at + 1), @"^.*\n(  .*\n)*").Value;
	}

	/// Logged out, the header asks to log in, the four tiles show 0 and a tile opens the login canvas; logged in,
	/// the header and tiles show the player's name, title and counts from the server.
	[Fact]
	public void ProfileShowsThePlayersCountsAndAsksLoggedOutPlayersToLogIn()
	{
		string run = Run(Start + "dump Canvas/Home\nclick Canvas/Home/m_midPanel/m_midSubPanel(Clone)\nframes 30\ndump UILoginCanvas(Clone)\n"
			+ Login("阿明", "aming123") + "dump Canvas/Home");
		string before = Dumped(run.Substring(0, run.IndexOf("> click Canvas/Home/m_mid")), "Home");
		Assert.Contains("m_topEmail : Text \"立即登入\"", before);
		Assert.Contains("m_topGroupTitle - :", before);
		Assert.Matches("\"0\"\\s+m_midSubText : Text \"帖子\"[\\s\\S]*\"0\"\\s+m_midSubText : Text \"贝壳\"", before);
		Assert.Matches("\"留言板\"[\\s\\S]*\"心情墙\"[\\s\\S]*\"任务\"[\\s\\S]*\"设置\"", before);
		Assert.Contains("UILoginCanvas(Clone) : ", run);
		string after = Dumped(run, "Home");
		Assert.Contains("m_topEmail : Text \"阿明\"", after);
		Assert.Contains("m_topGroupTitle : Text \"初级会员\"", after);
		Assert.Matches("\"11\"\\s+m_midSubText : Text \"帖子\"[\\s\\S]*\"11\"\\s+m_midSubText : Text \"收藏\"[\\s\\S]*\"2\"\\s+m_midSubText : Text \"跟帖\"[\\s\\S]*\"60\"\\s+m_midSubText : Text \"贝壳\"", after);
	}

	/// One's own board, opened while the server is gone, loads its comments on a tap of retry once it is back; a
	/// one-letter comment is refused, a reply quotes the comment it answers, and the posted comments show at the top at
	/// once; opened again, the board reads them back from the server, a page and then more.
	[Fact]
	public void OwnBoardPostsCommentsAndRepliesAndReadsThemBack()
	{
		string posts = string.Concat(Enumerable.Range(1, 11).Select(i => $"type UIComments(Clone)/m_inputfield 留言{i:00}\nclick UIComments(Clone)/m_submitButton\nframes 5\n"));
		string run = Run(Start + Login("阿明", "aming123") + "pause\nclick " + Menu + "\nframes 30\npause\nclick UIComments(Clone)/m_RetryPanel\nframes 30\n"
			+ "type UIComments(Clone)/m_inputfield 好\nclick UIComments(Clone)/m_submitButton\ndump UIToastPopup(Clone)\n"
			+ "call UIComments(Clone)/m_commentGroupPanel/m_CommentPanels(Clone)#2 CommentValuesHandler.OnReplyClicked\nframes 30\n"
			+ "type UIReplyCommentCanvas(Clone)/m_replyInputField 谢谢欢迎\ncall UIReplyCommentCanvas(Clone) ReplyComment.ReplySubmitClicked\nframes 30\n"
			+ posts + "dump UIComments(Clone)\nclick " + Menu + "\nframes 60\ndump UIComments(Clone)#2");
		Assert.Contains("comment/get -> CONNECTION_PROBLEM", run);
		Assert.Contains("m_Text : Text \"留言至少需要两个字。\"", run);
		Assert.Matches("CommentText : Text \"留言11\"[\\s\\S]*CommentText : Text \"留言01\"[\\s\\S]*\"记得阅读版规哦.\"", Dumped(run, "UIComments(Clone)"));
		string again = Dumped(run, "UIComments(Clone)#2");
		Assert.Equal(14, Regex.Matches(again, "CommentValuesHandler").Count);
		Assert.Matches("\"留言11\"[\\s\\S]*\"留言01\"[\\s\\S]*\"阿明\"\\s+m_dateTimeText : Text \"刚刚\"\\s+CommentText : Text \"\"欢迎你来社区!\"\\\\n\\\\n谢谢欢迎\"[\\s\\S]*\"欢迎你来社区!\"", again);
	}

	/// One's own mood wall, opened while the server is gone, loads its moods on a tap of retry once it is back; it
	/// refuses a one-letter mood and shows a posted one at the top; opened again it reads the moods back from the server,
	/// newest first, a page and then more, the more on a tap of retry when the server was gone at first.
	[Fact]
	public void OwnMoodWallPostsMoodsAndReadsThemBack()
	{
		string moods = string.Concat(Enumerable.Range(1, 10).Select(i => $"type UIDoURL(Clone)/m_inputField 心情{i:00}\ncall UIDoURL(Clone) DoURLMainScript.SubmitDo\nframes 5\n"));
		string run = Run(Start + Login("阿明", "aming123") + "pause\nclick " + Menu + "#2\nframes 30\npause\nclick UIDoURL(Clone)/m_RetryPanel\nframes 30\n"
			+ "type UIDoURL(Clone)/m_inputField 好\n"
			+ "call UIDoURL(Clone) DoURLMainScript.SubmitDo\ndump UIToastPopup(Clone)\n" + moods + "dump UIDoURL(Clone)\nclick " + Menu + "#2\nframes 18\n"
			+ "pause\nframes 30\ndump UIDoURL(Clone)#2\npause\nclick UIDoURL(Clone)#2/m_RetryPanel\nframes 30\ndump UIDoURL(Clone)#2");
		Assert.Contains("do/get -> CONNECTION_PROBLEM", run);
		Assert.Contains("m_Text : Text \"心情至少需要两个字。\"", run);
		Assert.Matches("m_messageText : Text \"心情10\"\\s+m_dateText : Text \"刚刚\"[\\s\\S]*\"今天心情不错\"", Dumped(run, "UIDoURL(Clone)"));
		string failed = Dumped(run.Substring(0, run.LastIndexOf("> click")), "UIDoURL(Clone)#2");
		Assert.Contains("do/more -> CONNECTION_PROBLEM", run);
		Assert.Equal(10, Regex.Matches(failed, "DoUrlHandler").Count);
		Assert.Contains("\n  m_loadImage : InfiniteRotation(off)", failed);
		Assert.Contains("\n  m_RetryPanel : ", failed);
		string again = Dumped(run, "UIDoURL(Clone)#2");
		Assert.Contains("\n  m_RetryPanel - :", again);
		Assert.Equal(11, Regex.Matches(again, "DoUrlHandler").Count);
		Assert.Matches("m_userText : Text \"阿明\"\\s+m_messageText : Text \"心情10\"[\\s\\S]*\"心情01\"[\\s\\S]*\"今天心情不错\"", again);
	}

	/// A reply to the rules thread completes mission 101: the mission and credit toasts show, credits go up by both
	/// (28 + 2 + 20), the rank change is toasted and becomes the title, and the missions screen marks 101 done; the
	/// toasts then fade out and hide.
	[Fact]
	public void MissionCreditsRankAndToastsFollowARepliedMission()
	{
		string run = Run(Start + Login("Lily", "lily1234") + "click " + Menu + "#3\nframes 30\ndump UIMissionsCanvas(Clone)\n"
			+ "call Service PopupService.ShowThreadPopup 1 x\nframes 30\ntype UIThreadComments(Clone)/m_commentHandler/m_quickInputField 已阅读版规\nframes 5\n"
			+ "dump UIMissionToastPopup(Clone)\ndump UICreditToastPopup(Clone)\ndump UIToastPopup(Clone)\ndump Canvas/Home\nclick " + Menu + "#3\nframes 200\ndump");
		Assert.Matches("\"崭露头脸！\"[\\s\\S]*\"入乡知俗！\"[\\s\\S]*\"闯荡社区！\"", Dumped(run, "UIMissionsCanvas(Clone)"));
		Assert.DoesNotContain("已完成", Dumped(run, "UIMissionsCanvas(Clone)"));
		Assert.Matches("m_Text : Text \"贝壳 \\+20\"\\s+m_Icon : Image <101>\\s+m_Title : Text \"入乡知俗！\"", run);
		Assert.Contains("m_Text : Text \"回复帖子 贝壳 +2\"", run);
		Assert.Contains("m_Text : Text \"初级会员\"", Dumped(run, "UIToastPopup(Clone)"));
		string end = run.Substring(run.LastIndexOf("> dump"));
		Assert.DoesNotContain("UIMissionToastPopup(Clone) :", end);
		Assert.Contains("\nUIToastPopup(Clone) - : CanvasGroup alpha 0", end);
		Assert.Contains("\nUICreditToastPopup(Clone) - : CanvasGroup alpha 0", end);
		Assert.Matches("\"50\"\\s+m_midSubText : Text \"贝壳\"", Dumped(run, "Home"));
		Assert.Contains("m_topGroupTitle : Text \"初级会员\"", Dumped(run, "Home"));
		Assert.Matches("\"崭露头脸！\"[\\s\\S]*\"入乡知俗！ （已完成）\"[\\s\\S]*\"闯荡社区！\"", Dumped(run, "UIMissionsCanvas(Clone)#2"));
	}

	/// A comment's author opens that user's profile (name, rank, picture), on a tap of
	/// retry when the server was gone at first, whose buttons open that user's board, where a comment is posted and read
	/// back, and mood wall, without its editor.
	[Fact]
	public void AnotherUsersProfileOpensTheirBoardAndMoodWall()
	{
		string run = Run(Start + Login("阿明", "aming123") + "click " + Menu + "\nframes 30\npause\n"
			+ "call UIComments(Clone)/m_commentGroupPanel/m_CommentPanels(Clone) CommentValuesHandler.ClickedAuthor\nframes 30\ndump UIUserProfile(Clone)\n"
			+ "pause\nclick UIUserProfile(Clone)/m_RetryPanel\nframes 30\ndump UIUserProfile(Clone)\n"
			+ "click UIUserProfile(Clone)/m_bottomPanel/m_bottomButton(Clone)\nframes 30\ntype UIComments(Clone)#2/m_inputfield 小编你好\n"
			+ "click UIComments(Clone)#2/m_submitButton\nframes 10\nclick UIUserProfile(Clone)/m_bottomPanel/m_bottomButton(Clone)#2\nframes 30\n"
			+ "click UIUserProfile(Clone)/m_bottomPanel/m_bottomButton(Clone)\nframes 30\ndump");
		string failed = Dumped(run.Substring(0, run.IndexOf("> click UIUserProfile(Clone)/m_RetryPanel")), "UIUserProfile(Clone)");
		Assert.Contains("user/get -> CONNECTION_PROBLEM", run);
		Assert.Contains("\n  m_LoadingPanel - :", failed);
		Assert.Contains("\n  m_RetryPanel : ", failed);
		string profile = Dumped(run, "UIUserProfile(Clone)");
		Assert.Matches("m_topEmail : Text \"小编\"\\s+m_topGroupTitle : Text \"高级会员\"\\s+m_profileImage : SelfDownloadingImage\\(off\\); Image <" + Regex.Escape(m_server.BaseUrl) + "files/u1.png>", profile);
		Assert.Contains("m_RetryPanel - :", profile);
		Assert.Matches("m_messageText : Text \"新版规上线了\"[\\s\\S]*m_editPanel - :", Dumped(run, "UIDoURL(Clone)"));
		Assert.Matches("CommentText : Text \"小编你好\"\\s+[\\s\\S]*CommentText : Text \"小编辛苦了!\"", Dumped(run, "UIComments(Clone)#3"));
	}

	/// The form needs a login; then the traits picked (she, kind) find the users that have them, and a result opens
	/// that user's profile; traits that nobody else has give the empty notice.
	[Fact]
	public void MatchMakingNeedsALoginAndFindsUsersWithTheTraits()
	{
		string run = Run(Start + "click Canvas/Footer/Toggle4\nframes 2\nclick Canvas/TwoColumn/m_submitButton\ndump UIToastPopup(Clone)\n"
			+ "click Canvas/Footer/Toggle5\nframes 2\n" + Login("阿明", "aming123") + "click Canvas/Footer/Toggle4\nframes 2\n"
			+ "click Canvas/TwoColumn/m_rightTogglePanel/m_rightToggle(Clone)#2\nclick Canvas/TwoColumn/m_rightCheckboxPanel/m_rightCheckbox(Clone)#2\n"
			+ "click Canvas/TwoColumn/m_submitButton\nframes 30\ncall UIMatchResult(Clone)/m_matchResultPanel/m_resultPanel(Clone) MatchResultPanelHandler.onClickedUser\n"
			+ "frames 30\nclick Canvas/TwoColumn/m_rightTogglePanel/m_rightToggle(Clone)\nclick Canvas/TwoColumn/m_submitButton\nframes 30\ndump");
		Assert.Contains("m_Text : Text \"请先登入才能使用此功能!\"", run);
		string found = Dumped(run, "UIMatchResult(Clone)");
		Assert.Single(Regex.Matches(found, "MatchResultPanelHandler"));
		Assert.Matches("Image <" + Regex.Escape(m_server.BaseUrl) + "files/u3.png>\\s+.*\\s+m_userNameText : Text \"Lily\"", found);
		Assert.Contains("m_topEmail : Text \"Lily\"", Dumped(run, "UIUserProfile(Clone)"));
		Assert.Contains("m_LoadingPanelText : Text \"没有跟您有缘的用户\"", Dumped(run, "UIMatchResult(Clone)#2"));
	}

	/// The first page (ten, newest first) and its cache time; while the server is gone a pull down and a scroll up
	/// fail, and once it is back a pull down refreshes and a tap of retry loads the rest; a video's info opens its thread
	/// and its picture opens the video's address.
	[Fact]
	public void VideosPageRefreshAndOpenTheirThread()
	{
		const string list = "Canvas/Videos/m_scrollView/m_VideoGroupPanel";
		string run = Run("frames 100\nclick Canvas/Footer/Toggle2\nframes 30\ndump Canvas/Videos\npause\ndrag Canvas/Videos/m_scrollView 0 -800\n"
			+ "frames 60\ndrag Canvas/Videos/m_scrollView 0 600\nframes 30\ndump Canvas/Videos\npause\ndrag Canvas/Videos/m_scrollView 0 -1400\n"
			+ "dump Canvas/Videos/m_refreshText\nframes 60\nclick Canvas/Videos/m_RetryPanel\nframes 30\ndump Canvas/Videos\n"
			+ "call " + list + "/m_VideoPanels(Clone) VideoValueHandler.InfoClicked\ncall " + list + "/m_VideoPanels(Clone)#2 VideoValueHandler.OnVidClicked\nframes 30\ndump");
		string first = Dumped(run.Substring(0, run.IndexOf("> drag")), "Videos");
		Assert.Equal(10, Regex.Matches(first, "VideoValueHandler").Count);
		Assert.Matches("m_videoText : Text \"大雨\"[\\s\\S]*m_videoText : Text \"小笼包\"", first);
		Assert.Contains("m_timeText : Text \"刚刚\"", first);
		string failed = Dumped(run.Substring(0, run.IndexOf("> drag Canvas/Videos/m_scrollView 0 -1400")), "Videos");
		Assert.Contains("video/update -> CONNECTION_PROBLEM", run);
		Assert.Contains("video/more -> CONNECTION_PROBLEM", run);
		Assert.Equal(10, Regex.Matches(failed, "VideoValueHandler").Count);
		Assert.Contains("\n  m_loadImage : InfiniteRotation(off)", failed);
		Assert.Contains("\n  m_RetryPanel : ", failed);
		Assert.Contains("\n  TopScaledObject : InfiniteRotation(off)", failed);
		Assert.Contains("m_refreshText : Text \"刷新完成\"", run);
		string all = Dumped(run, "Videos");
		Assert.Contains("\n  m_RetryPanel - :", all);
		Assert.Equal(12, Regex.Matches(all, "VideoValueHandler").Count);
		Assert.Matches("m_videoText : Text \"小笼包\"[\\s\\S]*m_videoText : Text \"社区聚会\"[\\s\\S]*m_videoText : Text \"宿务海边\"", all);
		Assert.Contains("m_AddVideoButton - :", all);
		Assert.Contains("Text \"街上都是水.\"", Dumped(run, "UIThreadComments(Clone)"));
		Assert.Contains("OpenURL: https://video.example.com/v11.mp4", run);
		Assert.DoesNotContain("\nPolling(Clone) :", run);
	}

	/// The village lights (makes tappable) the buildings of the player's forums only; a lit building opens its
	/// forum's tab and the map fades away.
	[Fact]
	public void VillageLightsThePlayersForumsAndOpensOne()
	{
		string run = Run("frames 100\ndump Canvas/Village\nclick Canvas/Village/Building5\nclick Canvas/Village/Building1\nframes 30\ndump Canvas");
		string map = Dumped(run.Substring(0, run.IndexOf("> click")), "Village");
		Assert.Equal(4, Regex.Matches(map, "Button;").Count);
		Assert.Matches("Building3 : Image <>; Button;[\\s\\S]*Building4 : Image <>; Button not interactable", map);
		Assert.Contains("Village - :", run);
		Assert.Matches("Name : Text \"新手签到\"\\s+Selected :", run);
	}

	/// Popups stack above the scene (normal ones from order 11, those above everything from 92); closing takes the top
	/// one; the advert shows web images from the server and a file, and its close button fades it out and closes it; a
	/// sliding canvas blocks input while it slides in; polling (until each request hides it) and the fade show.
	[Fact]
	public void PopupsStackSortSlideAndDownloadImages()
	{
		string file = new Uri(Path.Combine(AppContext.BaseDirectory, "files", "u2.png")).AbsoluteUri;
		string run = Run("frames 100\ncall Service PopupService.ShowInfoPopup 你好\ncall Service PopupService.ShowGeneralYesNoPopup 提示 确定吗 是 否 null null\n"
			+ "call Service PopupService.ShowAdvertPopup " + m_server.BaseUrl + "files/t1.png," + file + "," + m_server.BaseUrl + "files/none.png\n"
			+ "call Service PopupService.FadeIn 0.5\ncall Service PopupService.ShowPolling\ncall Service PopupService.ShowPolling\ncall Service PopupService.ShowReplyComment 1 hi\nframes 5\ndump\nframes 30\n"
			+ "call Service PopupService.HidePolling\ndump Polling(Clone)\ncall UIReplyCommentCanvas(Clone) ReplyComment.ReplySubmitClicked\ncall Service PopupService.HidePolling\ncall UIReplyCommentCanvas(Clone) ScrollCanvasSlide.SlideOut\n"
			+ "frames 30\nclick UIAdvertPageView(Clone)/HorizontalScrollSnapContent/Child0(Clone)#2/CloseButton\nframes 30\ndump UIAdvertPageView(Clone)\n"
			+ "call UIYesNoPopup(Clone) UIPopupYesNoScript.OnYesClicked\nframes 2\ndump");
		string open = run.Substring(0, run.LastIndexOf("> dump"));
		Assert.Contains("UIInfoPopup(Clone) : Canvas order 92; UIPopupInfo\n  descText : Text \"你好\"", open);
		Assert.Contains("UIYesNoPopup(Clone) : Canvas order 93", open);
		Assert.Contains("UIAdvertPageView(Clone) : UIPopupAdvertPageView; Canvas order 13", open);
		Assert.Matches("UIReplyCommentCanvas\\(Clone\\) : .*Canvas order 14", open);
		Assert.Contains("Image <" + m_server.BaseUrl + "files/t1.png>", open);
		Assert.Contains("Image <" + file + ">", open);
		Assert.Contains("SelfDownloadingImage; Image <>", open);
		Assert.Matches("Fade\\(Clone\\) : TweenFade; CanvasGroup alpha 0\\.", open);
		Assert.Contains("\nBlocking(Clone) :", open);
		Assert.Contains("\nPolling(Clone) :", open);
		Assert.Contains("> dump Polling(Clone)\nPolling(Clone) :", open.Replace("\r", ""));
		string closed = run.Substring(run.LastIndexOf("> dump"));
		Assert.Contains("m_Text : Text \"回复至少需要有一个字。\"", closed);
		Assert.Contains("Blocking(Clone) - :", closed);
		Assert.Contains("Polling(Clone) - :", closed);
		Assert.Contains("Fade(Clone) : TweenFade(off); CanvasGroup;", closed);
		Assert.DoesNotContain("UIReplyCommentCanvas(Clone) :", closed);
		Assert.Contains("no object at UIAdvertPageView(Clone)", run);
		Assert.DoesNotContain("UIYesNoPopup(Clone) :", closed);
		Assert.Contains("UIInfoPopup(Clone) : Canvas order 92", closed);
	}
}
