// Runs the program as a player would: the host in a process of its own, with typed commands on standard
// input, its own persistentDataPath, and the game server's address when one is given.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class HostRun
{
	/// A new empty data folder (the device's storage for one player).
	public static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "diarytest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// Starts the host on SCENE, types the commands, and returns everything it printed.
	public static string Run(string scene, string dataPath, string commands, string serverUrl = "http://127.0.0.1:9/")
	{
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + scene)
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		info.Environment["PERSISTENT_DATA_PATH"] = dataPath;
		info.Environment["GAME_SERVER_URL"] = serverUrl;
		using Process p = Process.Start(info);
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace("\r", "") + "\n");
		p.StandardInput.Close();
		Assert.True(p.WaitForExit(120000), "the host did not stop");
		return output.Result + err.Result;
	}

	/// Each part appears in the output, in this order.
	public static void InOrder(string output, params string[] parts)
	{
		int at = 0;
		foreach (string part in parts)
		{
			at = output.IndexOf(part, at);
			Assert.True(at >= 0, "missing, or out of order: " + part);
		}
	}
}
