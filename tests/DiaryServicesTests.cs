// Free keys, buying keys, language, content update, profile page and screen transitions, sound (scene start),
// run by the host with the calls that the scene's buttons and animation states make.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Ionic.Zlib;
using ObriTro;
using UnityExtensions;
using Xunit;

public class DiaryServicesTests
{
	/// What the host printed for the n-th command line that starts so, up to the next command.
	static string Reply(string output, string command, int n = 1)
	{
		int at = -1;
		for (int i = 0; i < n; i++) at = output.IndexOf("> " + command, at + 1, StringComparison.Ordinal);
		Assert.True(at >= 0, "no reply to " + command);
		int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
		return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
	}

	/// Rewrites the player's save in the game's own format (JSON, gzip, Base64, encrypted).
	internal static void EditSave(string data, Func<string, string> edit)
	{
		string path = Path.Combine(data, "State", "game_state99");
		string json = GZipStream.UncompressString(ObriTroUtilities.DecodeBase64String(File.ReadAllText(path).Decrypt()));
		File.WriteAllText(path, ObriTroUtilities.EncodeBytesToBase64(GZipStream.CompressString(edit(json))).Encrypt());
	}

	/// The footer's free key comes 24 hours (device clock) after the last one, counted down in game time, and only
	/// to a player with no key; a tap before then opens the buy-keys popup and gives none. A claim starts the next day's
	/// countdown.
	[Fact]
	public void FooterGivesAKeyOnlyWhenTheDayIsOverAndNoneIsLeft()
	{
		string data = HostRun.NewDataPath();
		HostRun.Run("start", data, DiaryTests.UnlockFirst);
		string due = DateTime.Now.AddHours(-24).AddSeconds(60).ToString();
		EditSave(data, json => Regex.Replace(json, "\"TimeToCheck\":\"[^\"]*\"", "\"TimeToCheck\":\"" + due + "\""));
		const string Tap = "click Canvas/Footer/m_claimkeyButton\ndump Canvas/Footer\n";
		string run = HostRun.Run("start", data, DiaryTests.Season1 + "frames 45\n" + Tap + "dump UIBuyKeysPopup(Clone)\nframes 1900\n" + Tap + "frames 90\n" + Tap + "dump");
		string early = Reply(run, "dump Canvas/Footer", 1), claimed = Reply(run, "dump Canvas/Footer", 2);
		Assert.Contains("m_keysText : Text \"0\"", early);
		Assert.Matches("m_countdownText : Text \"00:00:[0-5]", early);
		Assert.Contains("UIBuyKeysPopup(Clone) :", run);
		Assert.Contains("m_keysText : Text \"1\"", claimed);
		Assert.Contains("descText : Text \"You got a free key!\"", run);
		Assert.Contains("m_keysText : Text \"1\"", Reply(run, "dump Canvas/Footer", 3));
		Assert.Matches("m_countdownText[ -]*: Text \"23:59:[0-5]", Reply(run, "dump Canvas/Footer", 3));
	}

	/// The server's free key (the header's CheckClaimKey/ClaimKey): the check shows the claim button, the first
	/// claim gives the key, a second the same day gives none, and the next start counts down to the next one. Back from
	/// the seasons shows the start screen alone.
	[Fact]
	public void ServerGivesOneFreeKeyADay()
	{
		string data = HostRun.NewDataPath(), first = null;
		const string Check = "call Canvas/Header UIDiaryHeaderScript.CheckClaimKey\nframes 30\n", Claim = "call Canvas/Header UIDiaryHeaderScript.ClaimKey\nframes 30\ndump Canvas/Header\n";
		string next = HostRun.WithServer(server =>
		{
			first = HostRun.Run("start", data, "frames 200\n" + Check + "dump Canvas/Header\n" + Claim + Claim, server.BaseUrl);
			return HostRun.Run("start", data, "frames 200\n" + Check + "frames 60\ndump Canvas/Header\ncall Canvas/Header UIDiaryHeaderScript.BackTo DiarySeason\n"
				+ "call Canvas/Header UIDiaryHeaderScript.BackTo DiaryStart\ndump Canvas/Header", server.BaseUrl);
		});
		Assert.Contains("m_claimkeyButton : Button", Reply(first, "dump Canvas/Header", 1));
		Assert.Contains("m_claimkeyButton - : Button", Reply(first, "dump Canvas/Header", 2));
		Assert.Contains("m_numKeysText : InputField \"1\"", Reply(first, "dump Canvas/Header", 2));
		Assert.Contains("m_numKeysText : InputField \"1\"", Reply(first, "dump Canvas/Header", 3));
		Assert.Matches("m_countdownText : Text \"23:59:[0-5]", next);
		Assert.Contains("m_claimkeyButton - : Button", next);
		Assert.Contains("m_diaryStartCanvas :", Reply(next, "dump Canvas/Header", 2));
		Assert.Contains("m_diarySeasonCanvas - :", Reply(next, "dump Canvas/Header", 2));
	}

	/// Buying 20 keys, unlimited keys and restoring with the billing stand-in all fail, each says so, and the
	/// player's keys stay as they were.
	[Fact]
	public void BuyingKeysFailsAndGivesNone()
	{
		const string Popup = "call UIBuyKeysPopup(Clone) ";
		string run = HostRun.Run("start", HostRun.NewDataPath(), "frames 200\ncall Canvas/Footer UIFooterScript.CanCheckClaimKey\n" + Popup + "UIBuyKeysScript.BuyKeys\n"
			+ Popup + "NormalizeIsTransitioning.OnStateEnter\n" + Popup + "UIBuyKeysScript.UnliKeys\n" + Popup + "UIBuyKeysScript.RestorePurchases\n"
			+ "call Canvas/Header UIDiaryHeaderScript.UpdateDisplayKeys\ndump");
		Assert.Equal(2, Regex.Matches(run, "descText : Text \"The purchase did not go through.\"").Count);
		Assert.Contains("descText : Text \"Purchases restoration failed!\"", run);
		Assert.DoesNotContain("keys bought!", run, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("m_numKeysText : InputField \"1\"", run);
	}

	/// The settings popup's language switch reads the labels again from localized_texts and marks the flag, and
	/// the story screen's labels come in that language; the next start keeps the language.
	[Fact]
	public void LanguageChangeRefreshesTheLabels()
	{
		string data = HostRun.NewDataPath();
		const string Settings = "call Canvas/DiaryMenu UIDiaryStart.SettingsClicked\nframes 2\ndump SettingsPopup(Clone)\n";
		string run = HostRun.Run("start", data, DiaryTests.Menu + Settings + "call SettingsPopup(Clone) loc_settings.RefreshTexts\ncall SettingsPopup(Clone) UISettingsScript.LanguageChange 1\ndump SettingsPopup(Clone)\n"
			+ DiaryTests.UnlockFirst.Substring(DiaryTests.Menu.Length) + DiaryTests.Read() + "dump Canvas/WholeStory\n");
		Assert.Contains("TitleText : Text \"Settings\"", Reply(run, "dump SettingsPopup", 1));
		string spanish = Reply(run, "dump SettingsPopup", 2);
		Assert.Contains("TitleText : Text \"Ajustes\"", spanish);
		Assert.Contains("FlagES : Image <flag_ES_on>", spanish);
		Assert.Contains("FlagEN : Image <flag_EN>", spanish);
		Assert.Contains("previousTabText : Text \"Anterior\"\n  nextButtonText : Text \"Siguiente\"\n  confirmButtonText : Text \"Confirmar\"", run.Replace("\r", ""));
		Assert.Contains("TitleText : Text \"Ajustes\"", HostRun.Run("start", data, DiaryTests.Menu + Settings));
	}

	/// The content download: CheckForUpdate finds the server's newer database, which is saved and opened in place
	/// of the bundled one, and the pictures that only its new entry names are downloaded into persistentDataPath. Then,
	/// one picture gone, opening that entry (season 2's, marked open in the save) downloads that one first, not the other.
	[Fact]
	public void ContentUpdateDownloadsTheDatabaseAndItsPictures()
	{
		string data = HostRun.NewDataPath(), e1 = Path.Combine(data, "e1.png"), e2 = Path.Combine(data, "e2.png");
		string run = HostRun.WithServer(server =>
		{
			HostRun.Run("start", data, "frames 200", server.BaseUrl);
			EditSave(data, json => Regex.Replace(json, "\"UnlockedDID\":\\{[^}]*\\}", "\"UnlockedDID\":{\"2\":[\"8\"]}"));
			return HostRun.Run("start", data, DiaryTests.Menu + "call Canvas/DiaryMenu UIDiaryStart.DLCClicked\nframes 150\ndump\npause\n" + DiaryTests.Seasons.Substring(DiaryTests.Menu.Length)
				+ "call Canvas/SelectSeason/Season2 UISeasonButton.OnClick\ncall Canvas/SelectSeason UISelectSeason.DoAction\ncall Canvas/StoryList NormalizeIsTransitioning.OnStateEnter\n"
				+ "call " + DiaryTests.Row + " UIStoryValues.ShowStory\nframes 60\ndump", server.BaseUrl, () => { File.Delete(e1); File.SetLastWriteTime(e2, new DateTime(2000, 1, 1)); });
		});
		Assert.Contains("m_DLCtext : Text \"2 of 2\"", run);
		Assert.DoesNotContain("Network Error", run);
		Assert.Contains("m_subjText : Text \"A page sent later\"", run);
		Assert.True(File.Exists(e1) && File.Exists(e2));
		Assert.Equal(new DateTime(2000, 1, 1), File.GetLastWriteTime(e2));

		// The server gone at the tap: the error popup's button asks again once it is back, and the update comes whole.
		string offline = HostRun.NewDataPath();
		string retried = HostRun.WithServer(server => HostRun.Run("start", offline, DiaryTests.Menu + "pause\ncall Canvas/DiaryMenu UIDiaryStart.DLCClicked\nframes 30\n"
			+ "dump UIRetryNetPopup(Clone)\npause\nclick UIRetryNetPopup(Clone)/buttonText\nframes 150\ndump Canvas/DiaryMenu", server.BaseUrl, server.Stop, () => server.Start(server.Port)));
		Assert.Contains("subjectText : Text \"Network Error\"", Reply(retried, "dump UIRetryNetPopup"));
		Assert.Contains("m_DLCtext : Text \"2 of 2\"", Reply(retried, "dump Canvas/DiaryMenu"));
		Assert.True(File.Exists(Path.Combine(offline, "e1.png")) && File.Exists(Path.Combine(offline, "e2.png")));
	}

	/// The footer's profile button: the story list animates out, its end state shows season 1's profile page;
	/// closing it animates the page out and its end state brings the story list back.
	[Fact]
	public void ProfilePageOpensAndClosesThroughTheAnimationStates()
	{
		string run = HostRun.Run("start", HostRun.NewDataPath(), DiaryTests.Season1 + "call Canvas/Footer UIFooterScript.ProfileClicked\n"
			+ "call Canvas/StoryList Storylist_AnimationEnd.OnStateEnter\ndump Canvas\ncall Canvas/Profile NormalizeIsTransitioning.OnStateEnter\n"
			+ "call Canvas/Profile UIProfileCanvas.CloseProfile\ncall Canvas/Profile Profile_AnimationEnd.OnStateEnter\ndump Canvas");
		string open = Reply(run, "dump Canvas", 1), closed = Reply(run, "dump Canvas", 2);
		Assert.Matches("Profile : UIProfileCanvas.*\\n *profile : Image <profile_EN>\\n *MascotSeason1 :\\n *MascotSeason2 - :", open);
		Assert.Contains("StoryList - :", open);
		Assert.Contains("Profile - :", closed);
		Assert.Contains("StoryList :", closed);
	}

	/// A one-shot plays at the sound switch's volume (muted: 0); BGM keeps playing at the music volume.
	[Fact]
	public void SoundFollowsTheMuteSwitchAndTheMusicVolume()
	{
		const string Tap = "call Canvas/DiaryMenu UIDiaryStart.SoundButtonClicked\ndump Service\nframes 1\n";
		string run = HostRun.Run("start", HostRun.NewDataPath(), "frames 200\n" + Tap + Tap
			+ "call Service SoundService.playBGM BGM_SPLASH 1 1 128\ndump Service\ncall Service SoundService.OnMusicVolumeChanged 0.5\nframes 5\ndump Service\n"
			+ "call Service SoundService.playLoopingSound snd_soundbutton 1 1 128\ndump Service");
		Assert.Contains("AudioSource <snd_soundbutton> volume 1", Reply(run, "dump Service", 1));
		Assert.Contains("AudioSource <snd_soundbutton> volume 0", Reply(run, "dump Service", 2));
		// No volume saved yet: the music and the looping sound play at the service's volume.
		Assert.Contains("AudioSource <BGM_SPLASH> volume 1 loop", Reply(run, "dump Service", 3));
		Assert.Contains("AudioSource <BGM_SPLASH> volume 0.5 loop", Reply(run, "dump Service", 4));
		Assert.DoesNotContain("snd_soundbutton", Reply(run, "dump Service", 4));
		Assert.Contains("AudioSource <snd_soundbutton> volume 1 loop", Reply(run, "dump Service", 5));
	}
}
