// The diary in the start scene, run by the host with the calls that the scene's buttons and animation
// states make. A new player holds one key and season 1 opens on its first entry, locked.
using Xunit;

public class DiaryTests
{
	public const string Menu = "frames 100\ncall Canvas/PromotionalBanner NormalizeIsTransitioning.OnStateEnter\n"
		+ "call Canvas/PromotionalBanner UIPromotionalBanner.CloseClicked\ncall Canvas/PromotionalBanner UIPromotionalBanner.ForceBackHome\n";
	public const string Seasons = Menu + "call Canvas/DiaryMenu UIDiaryStart.OpenDiary\nframes 30\ncall Canvas/SelectSeason NormalizeIsTransitioning.OnStateEnter\n";
	public const string Season1 = Seasons + "call Canvas/SelectSeason/Season1 UISeasonButton.OnClick\ncall Canvas/SelectSeason UISelectSeason.DoAction\n"
		+ "call Canvas/StoryList NormalizeIsTransitioning.OnStateEnter\n";
	public const string Row = "Canvas/StoryList/m_scrollRect/m_panel/m_button(Clone)";
	/// Spends the new player's key on season 1's first entry: the key flies to the row, then the lock animation plays.
	public const string UnlockFirst = Season1 + "call " + Row + " UIStoryValues.ShowStory\nframes 250\n";
	const string Story = "Canvas/WholeStory", Choice = Story + "/m_messagePanel/m_choicesPanel(Clone)/m_questionTemplate(Clone)/m_QuestionPlateTransform/m_toggleTemplate(Clone)";

	public static string Read(string row = Row)
	{
		return "call " + row + " UIStoryValues.ShowStory\ncall Canvas/StoryList Storylist_AnimationEnd.OnStateEnter\ncall " + Story + " NormalizeIsTransitioning.OnStateEnter\nframes 1\n";
	}

	const string Answer = "click " + Choice + "\ncall " + Story + " UIWholeStory.OnClickConfirm\n";

	/// The sound switch is kept in PlayerPrefs across starts; the banner links to the store page, closes, and the
	/// diary opens on the seasons, the first open and the later ones locked.
	[Fact]
	public void StartMenuSwitchesSoundAndOpensTheSeasons()
	{
		string data = HostRun.NewDataPath();
		string run = HostRun.Run("start", data, "frames 100\ncall Canvas/PromotionalBanner UIPromotionalBanner.OpenURL\n" + Menu
			+ "call Canvas/DiaryMenu UIDiaryStart.SoundButtonClicked\n" + Seasons.Substring(Menu.Length) + "dump Canvas");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", run);
		Assert.Contains("PromotionalBanner - :", run);
		Assert.Contains("DiaryMenu - :", run);
		Assert.Matches("Season1 :[^\\n]*\\n *m_ButtonImage : Image <m_UnlockedSprite>", run);
		Assert.Matches("Season3 :[^\\n]*\\n *m_ButtonImage : Image <m_LockedSprite>", run);
		Assert.Contains("m_audioToggleImage : Image <m_audioOff>", HostRun.Run("start", data, "frames 100\ndump Canvas/DiaryMenu"));
	}

	/// A locked season says why in its message popup; season 1 lists its first entry locked, with a key to open it.
	/// A second season chosen while season 1 opens is passed over. The footer's calendar opens on season 1 and lists it; its next page lists season 2 (nothing open there yet).
	[Fact]
	public void ALockedSeasonSaysWhyAndSeasonOneListsItsFirstEntryLocked()
	{
		string Calendar(string step) => "call Canvas/Footer UIFooterScript.CalendarClicked\n" + step + "frames 1\ndump Canvas/Calendar\n"
			+ "call Canvas/Calendar UIDiaryCalendarScript.OpenDiaryData\nframes 1\ndump Canvas/StoryList/m_scrollRect\n";
		string run = HostRun.Run("start", HostRun.NewDataPath(), Seasons + "call Canvas/SelectSeason/Season2 UISeasonButton.OnClick\nframes 1\ndump UISeasonInfoPopup(Clone)\n"
			+ "call UISeasonInfoPopup(Clone) KeysPopup_AnimationEnd.OnStateEnter\n" + Season1.Substring(Seasons.Length).Replace("OnClick\n", "OnClick\ncall Canvas/SelectSeason UISelectSeason.OpenSeason 2\n") + "dump Canvas/StoryList\ndump Canvas/Footer/m_keysText\n"
			+ Calendar("") + Calendar("call Canvas/Calendar UIDiaryCalendarScript.NextButton\n"));
		string[] pages = run.Split("> dump Canvas/Calendar");
		Assert.Contains("m_previousButton - : Button", pages[1]);
		Assert.Contains("m_monthText : Text \"Season 1\"", pages[1]);
		Assert.Contains("m_subjText : Text \"A new house\"", pages[1]);
		Assert.Contains("m_monthText : Text \"Season 2\"", pages[2]);
		Assert.DoesNotContain("m_button(Clone)", pages[2]);
		Assert.Contains("m_MessageText : Text \"Finish season 1 to open season 2.\"", run);
		Assert.Contains("m_TitleText : Text \"Message\"; loc_messagepopup", run);
		Assert.Matches("m_button\\(Clone\\) : UIStoryValues\\n *m_lockedMarker\\(Clone\\) :\\n *m_subjText : Text \"A new house\"", run);
		Assert.DoesNotContain("m_button(Clone)#2", run);
		Assert.Contains("m_keysText : Text \"1\"", run);
	}

	/// The entry's BBCode becomes text blocks, its picture (from ImagesGetterScript), its link and its question
	/// with the choices, in the order written; an entry missing from its group's unlocked list opens too.
	[Fact]
	public void ReadingTheFirstEntryShowsItsTextPictureLinkAndQuestion()
	{
		string run = HostRun.Run("start", HostRun.NewDataPath(), UnlockFirst + Read() + "dump " + Story + "/m_messagePanel\ncall " + Story + " UIWholeStory.Init 2 0\ndump " + Story);
		Assert.Matches("Text \"Dear diary, we moved [^\"]*\"\\n *m_imageTemplate\\(Clone\\) : Image <img_0>[^\\n]*\\n(.*\\n)*"
			+ " *m_textTemplate\\(Clone\\)#2 : Text \"[^\"]*Mum says[^\"]*\"\\n *m_linkTemplate\\(Clone\\) : UIUrlLinkScript\\n *m_TextScript : Text \"https://example.com/old-town-map\"", run);
		Assert.Contains("m_questionText : Text \"What should I call the cat?\"", run);
		Assert.Matches("m_toggleTemplate\\(Clone\\) : Toggle off; DiaryChoiceScript\\n *m_choiceText : Text \"Pepper\"", run);
		Assert.Contains("m_choiceText : Text \"Captain\"", run);
		// An entry not in its group's unlocked list opens whole, with no previous entry.
		string other = run.Substring(run.IndexOf("UIWholeStory.Init 2 0"));
		Assert.Contains("m_questionText : Text \"Should I tell Mum?\"", other);
		Assert.Contains("m_previousButton - : Button", other);
	}

	/// Ticking one choice then another leaves only the second on; confirming it shows its follow-up and the next
	/// button and locks the next entry; after a restart (the player is saved once a second) the entry opens with that
	/// choice made and no confirm button.
	[Fact]
	public void AnAnswerShowsItsFollowUpAndIsKeptAfterARestart()
	{
		string data = HostRun.NewDataPath();
		string run = HostRun.Run("start", data, UnlockFirst + Read() + "click " + Choice + "\nclick " + Choice + "#2\ncall " + Story + " UIWholeStory.OnClickConfirm\nframes 30\ndump " + Story + "/m_messagePanel");
		Assert.Contains("Captain it is. He looked at me as if he had always known.\"", run);
		Assert.DoesNotContain("Pepper it is.", run);
		Assert.Contains("m_nextButton(Clone)", run);
		Assert.Contains("Child0 - :", run);

		// The answered entry now comes second, under the locked next one.
		string next = HostRun.Run("start", data, Season1 + "dump Canvas/StoryList/m_scrollRect\n" + Read(Row + "#2") + "dump " + Story + "/m_messagePanel");
		Assert.Matches("m_lockedMarker\\(Clone\\) :\\n *m_subjText : Text \"The old letter\"", next);
		Assert.Matches("m_currMarker\\(Clone\\) :\\n *m_subjText : Text \"A new house\"", next);
		Assert.Matches("Toggle off; DiaryChoiceScript\\n *m_choiceText : Text \"Pepper\"", next);
		Assert.Matches("Toggle on; DiaryChoiceScript\\n *m_choiceText : Text \"Captain\"", next);
		Assert.Contains("Captain it is.", next);
		Assert.DoesNotContain("Child0 :", next);
	}

	/// With no key the next entry stays locked and the buy-keys popup opens (its title in English); a free key from
	/// the server then unlocks it through the lock animation, the count falls, and previous/next move between the open
	/// entries free.
	[Fact]
	public void NextEntryTakesAKeyAndWithoutOneStaysLocked()
	{
		HostRun.WithServer(server =>
		{
			string subject = "dump " + Story + "/m_subject\n", keys = "dump Canvas/Footer/m_keysText\n";
			string run = HostRun.Run("start", HostRun.NewDataPath(), UnlockFirst + Read() + Answer + keys + "call " + Story + " UIWholeStory.NextEntry\nframes 200\n" + subject
				+ "dump UIBuyKeysPopup(Clone)\ncall Canvas/Header UIDiaryHeaderScript.ClaimKey\nframes 30\ndump Canvas/Header/m_numKeysText\n"
				+ "call " + Story + " UIWholeStory.NextEntry\nframes 200\n" + subject + keys + "dump " + Story + "/m_messagePanel\n"
				+ "call " + Story + " UIWholeStory.PreviousEntry\ncall " + Story + "/StoryScrollRect StoryNextPrevNormalize.OnStateEnter\n" + subject
				+ "call " + Story + " NormalizeIsTransitioning.OnStateEnter\ncall " + Story + " UIWholeStory.NextEntry\ncall " + Story + "/StoryScrollRect StoryNextPrevNormalize.OnStateEnter\n" + subject + keys,
				server.BaseUrl);
			string[] parts = run.Split("> dump " + Story + "/m_subject");
			Assert.Equal(5, parts.Length);
			Assert.Contains("m_keysText : Text \"0\"", parts[0]);
			Assert.Contains("m_subject : Text \"A new house\"", parts[1]);
			Assert.Matches("UIBuyKeysPopup\\(Clone\\) : .*UIBuyKeysScript", parts[1]);
			Assert.Contains("titleText : Text \"Buy keys\"", parts[1]);
			Assert.Contains("m_numKeysText : InputField \"1\"", parts[1]);
			Assert.Contains("m_subject : Text \"The old letter\"", parts[2]);
			Assert.Contains("m_keysText : Text \"0\"", parts[2]);
			Assert.Contains("m_imageTemplate(Clone) : Image <img_1>", parts[2]);
			Assert.Contains("m_subject : Text \"A new house\"", parts[3]);
			Assert.Contains("m_subject : Text \"The old letter\"", parts[4]);
			Assert.Contains("m_keysText : Text \"0\"", parts[4]);
		});
	}
}
