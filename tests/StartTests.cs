using System.IO;
using Xunit;

public class StartTests
{
	/// J1: SceneStarter loads or creates the player, fades the splash into the diary's start menu and saves the
	/// player encrypted under State/; the next start reads that save back.
	[Fact]
	public void StartOpensTheDiaryAndTheNextStartReadsTheSave()
	{
		string data = HostRun.NewDataPath();
		string first = HostRun.Run("start", data, "frames 200\ndump Canvas/DiaryMenu");
		Assert.Contains("enter main", first);
		Assert.Contains("DiaryMenu :", first);
		string save = Path.Combine(data, "State", "game_state99");
		Assert.True(File.Exists(save));
		Assert.DoesNotContain("numofKeys", File.ReadAllText(save));

		// A key spent on the first entry stays spent and the entry stays open at the next start.
		Assert.Contains("m_keysText : Text \"0\"", HostRun.Run("start", data, DiaryTests.UnlockFirst + "dump Canvas/Footer/m_keysText"));
		string next = HostRun.Run("start", data, DiaryTests.Season1 + "dump Canvas/Footer/m_keysText\ndump " + DiaryTests.Row);
		Assert.Contains("m_keysText : Text \"0\"", next);
		Assert.Contains("m_newMarker(Clone)", next);
		Assert.DoesNotContain("m_lockedMarker(Clone)", next);
	}
}
