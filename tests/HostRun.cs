// Runs the program as a player would: the host in a process of its own, with typed commands on standard
// input, its own persistentDataPath, and the game server's address when one is given.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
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

	/// Starts the host on SCENE, types the commands, and returns everything it printed. A line `pause` in the commands
	/// waits until the host has reached it and runs the next of the pauses' actions (the test's part between two steps).
	public static string Run(string scene, string dataPath, string commands, string serverUrl = "http://127.0.0.1:9/", params Action[] pauses)
	{
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + scene)
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		info.Environment["PERSISTENT_DATA_PATH"] = dataPath;
		info.Environment["GAME_SERVER_URL"] = serverUrl;
		var output = new StringBuilder();
		using Process p = Process.Start(info);
		p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
		p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		string[] steps = ("\n" + commands.Replace("\r", "") + "\n").Split("\npause\n");
		for (int i = 0; i < steps.Length; i++)
		{
			p.StandardInput.Write(steps[i] + "\n");
			if (i == steps.Length - 1) break;
			p.StandardInput.Write("pause\n");
			p.StandardInput.Flush();
			for (int wait = 0; wait < 1200 && Occurrences(output, "> pause") <= i; wait++) System.Threading.Thread.Sleep(100);
			pauses[i]();
		}
		p.StandardInput.Close();
		Assert.True(p.WaitForExit(120000), "the host did not stop");
		p.WaitForExit();
		lock (output) return output.ToString();
	}

	static int Occurrences(StringBuilder output, string part) { lock (output) return output.ToString().Split(part).Length - 1; }

	/// Runs `run` with the game server stand-in started on a free loopback port, and stops the server after.
	public static T WithServer<T>(Func<GameServer, T> run)
	{
		var server = new GameServer();
		server.Start();
		try { return run(server); }
		finally { server.Stop(); }
	}

	public static void WithServer(Action<GameServer> run) => WithServer(server => { run(server); return 0; });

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
