using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// The visual novel (scene `vn`): opened on its own it runs the start-up, whose end opens the VN scene; 50 frames
/// bring the first chapter's fade to its end. Chapters: src/Resources/XMLFiles/1.xml and 2.xml.
public class VisualNovelTests
{
	const string Start = "frames 50\n", Tap = "click VNCanvas/TextBox\n", Skip = "click VNCanvas/m_VNSkipButton\n";
	const string Choose = "call QuestionCanvas(Clone)/Child2(Clone){0} QuestionButton.OnClick\n";
	const string Library = "The librarian keeps everything", Gym = "The gym has been locked", Trusted = "Thank you for trusting me", Alone = "Maybe I should look on my own";

	static string[] Texts(string output) => Regex.Matches(output, "^ *Text : Text \"(.*)\"$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

	/// Taps play chapter 1 (the typewriter finished by a tap, names and portraits, characters, sounds, a wait,
	/// the question), its gotochapter fades into chapter 2 (a fadein, a new background, a fadeout), whose last line runs past
	/// the end: NextChapter 0 ends the story. A character its chardel removed can be added again under the same key.
	[Fact]
	public void TapsPlayChapterOneIntoChapterTwoToTheEnd()
	{
		string output = HostRun.Run("vn", HostRun.NewDataPath(), Start + Tap + "frames 20\ndump VNCanvas/TextBox\n" + Tap + "dump VNCanvas/TextBox\n"
			+ Tap + "frames 100\n" + Tap + "frames 130\n" + Tap + "frames 5\ndump QuestionCanvas(Clone)\ncall CharSprite(Clone)#2 Transform.get_localScale\n" + string.Format(Choose, "")
			+ "frames 90\n" + Tap + "frames 90\n" + Tap + "frames 90\n" + Tap + "frames 45\n" + Tap + "frames 100\ndump VNCanvas/TextBox\n"
			+ Tap + "frames 90\n" + Tap + "frames 20\ncall Fade(Clone) TweenFade.get_alpha\nframes 120\ndump VNCanvas/TextBox\n"
			+ "call VNCanvas VNUIManager.InstantiateSprite 0 50 Lilian\n" + Tap + "frames 40\n");
		string[] texts = Texts(output);
		const string first = "Morning! Did you write in the diary last night? ";
		Assert.True(texts[0].Length > 0 && first.StartsWith(texts[0]) && texts[0] != first, texts[0]);
		Assert.Equal(first, texts[1]);
		Assert.Contains("Name : Text \"Alex\"", output);
		Assert.Contains("Portrait : Image <smile>", output);
		Assert.Contains("ID: 14. Line Number: 13", output);
		Assert.Contains("textbox : Text \"Where should they look for the page?\"", output);
		Assert.Contains("Child2(Clone)#2 : Text \"The old gym\"", output);
		Assert.Contains("get_localScale\n= (1.2, 1.2, 0.0)", output.Replace("\r", ""));
		Assert.Contains("Value: " + Library, output);
		Assert.Equal("Do you really think we will find it? ", texts[2]);
		Assert.Contains("Portrait : Image <worried>", output);
		Assert.Contains("TweenFade.get_alpha\n= 1\n", output.Replace("\r", ""));
		Assert.Equal("The page was never found, and the diary kept its secret. ", texts[3]);
		Assert.Contains("The End", output);
		Assert.DoesNotContain("[Exception]", output);
	}

	/// The question's choice sets the player's values (library=1/0, trust+2/-1); the later conditions, in chapter 1
	/// ("library=1") and chapter 2 ("trust>0"), go one way for the first choice and the other way for the second.
	[Fact]
	public void EachChoiceLeadsTheLaterConditionsItsOwnWay()
	{
		foreach (bool first in new[] { true, false })
		{
			string output = HostRun.Run("vn", HostRun.NewDataPath(), Start + Skip + "frames 60\n" + string.Format(Choose, first ? "" : "#2") + "frames 2\n" + Skip + "frames 150\n");
			Assert.Contains("The End", output);
			foreach (string line in new[] { Library, Trusted }) Assert.Equal(first, output.Contains("Value: " + line));
			foreach (string line in new[] { Gym, Alone }) Assert.Equal(!first, output.Contains("Value: " + line));
		}
	}

	/// The options panel keeps text speed and volumes in PlayerPrefs, which the next start reads back; auto mode
	/// advances the lines by itself, the backlog lists the lines said, skip runs on to the question.
	[Fact]
	public void OptionsPersistAutoAdvancesBacklogListsAndSkipReachesTheQuestion()
	{
		string data = HostRun.NewDataPath();
		const string options = "click VNCanvas/m_VNOptions\nframes 2\n", panel = "call OptionsPanel(Clone)";
		string output = HostRun.Run("vn", data, Start + options + panel + "/Sliders/TextSpeed Slider.set_value 0.75\n" + panel + "/Sliders/Music Slider.set_value 0.5\n"
			+ panel + " VNOptions.SaveSettings\n" + panel + " VNOptions.Close\nclick VNCanvas/m_VNAutoButton\nframes 200\nclick VNCanvas/m_VNAutoButton\n"
			+ "click VNCanvas/m_VNBacklog\nframes 2\ndump BacklogPanel(Clone)\n");
		Assert.Contains("Line(Clone) : Text \"Alex : Morning! Did you write in the diary last night?\"", output);
		Assert.Contains("Line(Clone)#2 : Text \"Lilian : I tried, but someone tore the last page out.\"", output);

		output = HostRun.Run("vn", data, Start + options + panel + "/Sliders/TextSpeed Slider.get_value\n" + panel + "/Sliders/Music Slider.get_value\n"
			+ panel + " VNOptions.Close\n" + Skip + "frames 60\ndump QuestionCanvas(Clone)\n");
		Assert.Contains("= 0.75", output);
		Assert.Contains("= 0.5", output);
		Assert.Contains("textbox : Text \"Where should they look for the page?\"", output);
	}

	/// A slot saved while the question is open keeps that moment: after another choice and a load of the slot
	/// (GameLoader.LoadGame → VNSceneScreen → UILoad, with no new server handshake) the question, text and characters
	/// (at their places and sizes) are back, the loaded question saves again, the values are the slot's, and the other
	/// choice leads the conditions its way.
	[Fact]
	public void ASavedSlotLoadsBackTheMomentItWasSaved()
	{
		const string panel = "frames 2\nclick SaveLoadPanel(Clone)/Slot1\ncall SaveLoadPanel(Clone) VNSaveLoadHandler.", Lilian = "call CharSprite(Clone)#2 Transform.get_";
		string output = HostRun.Run("vn", HostRun.NewDataPath(), Start + Skip + "frames 60\nclick VNCanvas/m_VNSaveButton\n" + panel + "SaveGame\n"
			+ "call SaveLoadPanel(Clone) VNSaveLoadHandler.ClosePanel\n" + string.Format(Choose, "") + "frames 60\nclick VNCanvas/m_VNLoadButton\n"
			+ "frames 2\ndump SaveLoadPanel(Clone)\n" + panel + "LoadGame\nframes 30\ndump\n" + Lilian + "position\n" + Lilian + "localScale\n"
			+ "click VNCanvas/m_VNSaveButton\n" + panel + "SaveGame\ncall SaveLoadPanel(Clone) VNSaveLoadHandler.ClosePanel\n" + string.Format(Choose, "#2") + "frames 2\n" + Skip + "frames 150\n").Replace("\r", "");
		Assert.Contains("Slot1 : QuestionButton; Toggle off\n    Label : Text \"Saved File 1\"", output);
		Assert.Contains("Slot0 : QuestionButton; Toggle off\n    Label : Text \"Empty Slot\"", output);
		string loaded = output.Substring(output.IndexOf("VNSaveLoadHandler.LoadGame\n"));
		Assert.DoesNotContain("No connection", loaded);
		Assert.Contains("Text : Text \"Rain taps on the window while they look at each other. \"", loaded);
		Assert.Contains("textbox : Text \"Where should they look for the page?\"", loaded);
		Assert.Contains("CharSprite(Clone)#2", loaded);
		Assert.Contains("get_position\n= (0.5, -1.0, 0.0)\n> " + Lilian + "localScale\n= (1.2, 1.2, 0.0)", loaded);
		Assert.Contains("Value: " + Gym, loaded);
		Assert.Contains("Value: " + Alone, loaded);
		Assert.DoesNotContain("Value: " + Trusted, loaded);
		Assert.DoesNotContain("[Exception]", output);
	}
}
