using System.Text.RegularExpressions;
using Xunit;

public class AccountTests
{
	const string Toast = "dump UIToastPopup(Clone)/m_Text\n";

	/// Opens the login canvas from the profile's picture, then the register canvas from its button.
	const string OpenRegister = "click Canvas/Footer/Toggle5\nclick Canvas/Home/m_topProfileImage\nframes 2\nclick UILoginCanvas(Clone)/m_registerButton\nframes 2\n";

	/// Types the register canvas's fields (each checks itself as it changes) and taps its button.
	static string Register(string name, string email, string password, string confirm) =>
		$"type UIRegisterCanvas(Clone)/m_username {name}\ntype UIRegisterCanvas(Clone)/m_email {email}\ntype UIRegisterCanvas(Clone)/m_password {password}\n" +
		$"type UIRegisterCanvas(Clone)/m_confirmPassword {confirm}\nclick UIRegisterCanvas(Clone)/m_registerButton\nframes 2\n" + Toast;

	/// Logs in on the open login canvas.
	static string Login(string name, string password) =>
		$"type UILoginCanvas(Clone)/m_username {name}\ntype UILoginCanvas(Clone)/m_password {password}\n" +
		"click UILoginCanvas(Clone)/m_loginButton\nframes 2\n" + Toast;

	/// The start's GetTime → Login → Session fills the player's key and forum_data (the forum's tab row shows the
	/// server's forums); the next start goes straight to the session with the saved key. With no server the forum's start
	/// ends in the retry popup, whose button asks the time again; with the server back, it enters the forum.
	[Fact]
	public void HandshakeLogsInThenResumesTheSessionAndRetriesWithoutServer()
	{
		HostRun.WithServer(server =>
		{
			string url = server.BaseUrl, data = HostRun.NewDataPath();
			string first = HostRun.Run("start", data, "frames 60", url);
			HostRun.InOrder(first, "gettime -> SUCCESS", "/login -> SUCCESS", "/session -> SUCCESS");
			string second = HostRun.Run("forum", data, "frames 30\ndump Canvas/MainTabsHeader/ForumList", url);
			Assert.Contains("session -> SUCCESS", second);
			Assert.DoesNotContain("/login ->", second);
			Assert.Contains("Text \"城门公告栏\"", second);

			server.Stop();
			const string Retry = "click UIRetryNetPopup(Clone)/buttonText\nframes 30\n";
			string offline = HostRun.Run("forum", HostRun.NewDataPath(), "frames 30\n" + Retry + "dump UIRetryNetPopup(Clone)\npause\n" + Retry
				+ "dump Canvas/MainTabsHeader/ForumList\ndump Canvas/MainTabs/Snap/Content/Tab(Clone)/Scroll/Threads", url, () => server.Start(server.Port));
			Assert.Equal(2, Regex.Matches(offline, "gettime -> CONNECTION_PROBLEM").Count);
			Assert.Contains("buttonText : Text \"Retry\"", offline);
			HostRun.InOrder(offline, "> pause", "/session -> SUCCESS", "Name : Text \"城门公告栏\"", "subjectText : Text \"社区活动公告\"");
			Assert.DoesNotContain("Exception", offline);
		});
	}

	/// A register with an empty e-mail is refused, a new name registers and the same name again is refused (the
	/// register canvas's back button closes it); logging in shows the user on the profile and is saved, so the next
	/// start is logged in; the profile's settings item slides in the settings panel, whose logout clears it for good, and
	/// after logging in again it slides in once more and logs out again.
	[Fact]
	public void RegisterLogInAndLogOut()
	{
		HostRun.WithServer(server =>
		{
			string url = server.BaseUrl, data = HostRun.NewDataPath();
			string run = HostRun.Run("forum", data, "frames 30\n" + OpenRegister + Register("newbie", "", "secret1", "secret1")
				+ "type UIRegisterCanvas(Clone)/m_email newbie@example.com\nclick UIRegisterCanvas(Clone)/m_registerButton\nframes 2\n" + Toast + "frames 30\n"
				+ "click UILoginCanvas(Clone)/m_registerButton\nframes 2\n" + Register("newbie", "other@example.com", "secret2", "secret2")
				+ "click UIRegisterCanvas(Clone)/m_backButton\nframes 30\n" + Login("newbie", "wrong12") + Login("newbie", "secret1")
				+ "dump Canvas/Home/m_topEmail\nframes 40\ndump UILoginCanvas(Clone)", url);
			HostRun.InOrder(run, "电子邮件不符合标准", "注册成功!", "用户名已被别人使用了", "用户名或密码错误", "成功登入!", "m_topEmail : Text \"newbie\"",
				"no object at UILoginCanvas(Clone)");

			const string LogOut = "click Canvas/Home/m_bottomPanel/m_bottomButton(Clone)#4\nframes 30\ncall Canvas/Settings/m_panel Transform.get_position\n"
				+ "click Canvas/Settings/m_logoutButton\nframes 2\n" + Toast + "dump Canvas/Home/m_topEmail\nframes 40\n";
			string next = HostRun.Run("forum", data, "frames 30\ndump Canvas/Home/m_topEmail\nclick Canvas/Footer/Toggle5\nframes 2\n" + LogOut
				+ "click Canvas/Home/m_topProfileImage\nframes 2\n" + Login("newbie", "secret1") + "frames 40\n" + LogOut, url);
			HostRun.InOrder(next, "m_topEmail : Text \"newbie\"", "= (0.0, 0.0, 0.0)", "成功登出!", "m_topEmail : Text \"立即登入\"", "成功登入!",
				"= (0.0, 0.0, 0.0)", "成功登出!", "m_topEmail : Text \"立即登入\"");
			Assert.Contains("m_topEmail : Text \"立即登入\"", HostRun.Run("forum", data, "frames 30\ndump Canvas/Home/m_topEmail", url));
		});
	}

	/// RegisterInputHandler's checks, each refusing before anything is sent: a short name, a bad e-mail, a short
	/// password, a confirmation that differs.
	[Fact]
	public void RegisterRefusesBadFields()
	{
		string run = HostRun.WithServer(server => HostRun.Run("forum", HostRun.NewDataPath(), "frames 30\n" + OpenRegister
			+ Register("ab", "ab@example.com", "secret1", "secret1") + Register("abc", "abc@example", "secret1", "secret1")
			+ Register("abc", "abc@example.com", "short", "short") + Register("abc", "abc@example.com", "secret1", "secret2"), server.BaseUrl));
		HostRun.InOrder(run, "用户名至少需要3个字", "电子邮件不符合标准", "密码至少需要6个字", "您输入两个密码不同");
		Assert.DoesNotContain("account/register", run);
	}
}
