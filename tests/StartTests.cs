using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

public class StartTests
{
	/// SceneStarter loads or creates the player, fades the splash into the diary's start menu and saves the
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

		// A long-played save (answers to many entries) is written whole as well: the start after it still reads them.
		var random = new Random(1);
		DiaryServicesTests.EditSave(data, json =>
		{
			JsonNode player = JsonNode.Parse(json);
			for (int did = 1000; did < 2500; did++) player["DIDAns"][did.ToString()] = random.Next(3);
			return player.ToJsonString();
		});
		Assert.True(new FileInfo(save).Length > 4096);
		HostRun.Run("start", data, "frames 100");
		string answered = HostRun.Run("start", data, DiaryTests.Season1 + "dump Canvas/Footer/m_keysText\ndump " + DiaryTests.Row);
		Assert.Contains("m_keysText : Text \"0\"", answered);
		Assert.DoesNotContain("m_lockedMarker(Clone)", answered);
		DiaryServicesTests.EditSave(data, json => { Assert.Equal(1500, JsonNode.Parse(json)["DIDAns"].AsObject().Count); return json; });
	}
}
