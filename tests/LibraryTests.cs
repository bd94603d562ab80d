// Library parts that nothing in the game reaches yet, run in-process on the engine stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ObriTro;
using Spine;
using UnityEngine;
using UnityExtensions;
using Xunit;
using Task = ObriTro.Task;

public class LibraryTests : IClassFixture<LibraryTests.Engine>, IDisposable
{
	/// Gives the in-process engine a data folder of its own when PERSISTENT_DATA_PATH is not set (it is read once, at first use).
	public class Engine
	{
		public Engine()
		{
			if (Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") == null)
				Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", HostRun.NewDataPath());
		}
	}

	class Runner : MonoBehaviour { }

	readonly Runner m_host = new GameObject("library-test").AddComponent<Runner>();
	readonly List<string> m_log = new List<string>();

	public void Dispose()
	{
		UnityEngine.Object.Destroy(m_host.gameObject);
		EngineLoop.Step();
	}

	static void RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
			EngineLoop.Step();
			Thread.Sleep(1);
		}
	}

	/// Logs "name+" when it starts and "name-" after the given number of frames.
	IEnumerator Work(string name, int frames)
	{
		m_log.Add(name + "+");
		for (int i = 0; i < frames; i++) yield return null;
		m_log.Add(name + "-");
	}

	/// Before the first key nothing changes, between keys the segment's curve is blended by alpha (rotation
	/// the short way round), after the last key the last value; keyed scale multiplies the setup scale.
	[Fact]
	public void SpineTimelines()
	{
		var data = new SkeletonData();
		data.bones.Add(new BoneData("arm") { rotation = 10, scaleX = 2, scaleY = 1 });
		var skeleton = new Skeleton(data);
		Bone bone = skeleton.bones.Items[0];

		var rotate = new RotateTimeline(3);
		rotate.SetFrame(0, 0.5f, 0);
		rotate.SetFrame(1, 1.5f, 90);
		rotate.SetFrame(2, 2.5f, -170);
		rotate.SetStepped(0);
		bone.rotation = 33;
		rotate.Apply(skeleton, 0, 0.25f, null, 1);
		Assert.Equal(33, bone.rotation);
		rotate.Apply(skeleton, 0, 1f, null, 1);
		Assert.Equal(10, bone.rotation, 3); // stepped: the first key's 0 over the setup 10
		rotate.Apply(skeleton, 0, 2f, null, 0.5f);
		Assert.Equal(80, bone.rotation, 3); // 90 → -170 the short way passes 140; half way from 10 to 150
		bone.rotation = 10;
		rotate.Apply(skeleton, 0, 3f, null, 1);
		Assert.Equal(-160, bone.rotation, 3);

		var scale = new ScaleTimeline(3);
		scale.SetFrame(0, 1, 1, 1);
		scale.SetFrame(1, 2, 2, 3);
		scale.SetFrame(2, 3, 0.5f, 0.5f);
		scale.SetStepped(1);
		scale.Apply(skeleton, 0, 0.5f, null, 1);
		Assert.Equal((2f, 1f), (bone.scaleX, bone.scaleY));
		scale.Apply(skeleton, 0, 1.5f, null, 0.5f);
		Assert.Equal(2.5f, bone.scaleX, 3); // target 2 * 1.5 = 3, half way from 2
		Assert.Equal(1.5f, bone.scaleY, 3); // target 1 * 2 = 2, half way from 1
		scale.Apply(skeleton, 0, 2.5f, null, 1);
		Assert.Equal((4f, 3f), (bone.scaleX, bone.scaleY));
		scale.Apply(skeleton, 0, 4f, null, 1);
		Assert.Equal((1f, 0.5f), (bone.scaleX, bone.scaleY));
	}

	/// GameUtility's batches of ParallelTasks, a Task's pause and kill, TaskWrapper's timed steps, TaskMonitor,
	/// AudioTask and TreeTask in both of its modes.
	[Fact]
	public void Tasks()
	{
		// Five tasks in batches of two: each batch runs together, the next starts once all of it is done.
		var tasks = new List<Task>();
		foreach ((string name, int frames) in new[] { ("a", 3), ("b", 1), ("c", 1), ("d", 2), ("e", 1) })
			tasks.Add(new Task(m_host, Work(name, frames), false));
		List<Task> batches = GameUtility.generateParallelTaskList(m_host, tasks, 2);
		Assert.Equal(3, batches.Count);
		IEnumerator RunBatches() { foreach (Task batch in batches) { batch.Start(); yield return batch.UntilDone; } }
		Task all = m_host.StartTask(RunBatches());
		RunUntil(() => !all.Running);
		Assert.Equal("a+ b+ b- a- c+ d+ c- d- e+ e-", string.Join(" ", m_log));

		// A paused task is not stepped; a killed one stops.
		int count = 0;
		IEnumerator Count() { while (true) { count++; yield return null; } }
		Task counter = m_host.StartTask(Count());
		EngineLoop.RunFrames(3);
		counter.Pause();
		int paused = count;
		EngineLoop.RunFrames(3);
		Assert.Equal(paused, count);
		counter.UnPause();
		EngineLoop.RunFrames(2);
		Assert.Equal(paused + 2, count);
		counter.Kill();
		EngineLoop.RunFrames(2);
		Assert.Equal(paused + 2, count);
		Assert.False(counter.Running);

		// TaskWrapper: each action, then its wait in frames or seconds (0.25 s = 8 frames).
		var at = new List<int>();
		var wrapper = new TaskWrapper(m_host);
		wrapper.addCoroutine(2, p => at.Add(Time.frameCount));
		wrapper.addCoroutine(0.25f, p => at.Add(Time.frameCount));
		wrapper.addCoroutine(0, p => { at.Add(Time.frameCount); m_log.Add((string)p[0]); }, "last");
		wrapper.Start();
		RunUntil(() => !wrapper.Running);
		Assert.Equal(8, at[2] - at[1]);
		Assert.True(at[1] - at[0] >= 2);
		Assert.Equal("last", m_log[^1]);

		// TaskMonitor: pause and resume all together; allTasksDone ends once none runs, and then the list is cleared.
		var monitor = new TaskMonitor(m_host);
		monitor.startMonitorTask(Work("m1", 2));
		monitor.addTask(m_host.StartTask(Work("m2", 4)));
		monitor.pause();
		EngineLoop.RunFrames(5);
		Assert.DoesNotContain("m1-", m_log);
		monitor.unPause();
		bool monitored = false;
		IEnumerator WaitAll() { yield return monitor.allTasksDone; monitored = true; }
		m_host.StartCoroutine(WaitAll());
		Assert.True(monitor.areRunning);
		RunUntil(() => monitored);
		Assert.Contains("m2-", m_log);
		Assert.False(monitor.areRunning);
		Assert.Equal(0, monitor.count);

		// AudioTask plays its clip until it ends; a pause holds both the task and the source.
		AudioSource source = m_host.gameObject.AddComponent<AudioSource>();
		source.clip = new AudioClip("half-second", 0.5f);
		var audio = new AudioTask(m_host, source);
		audio.Start();
		Assert.True(source.isPlaying);
		audio.Pause();
		EngineLoop.RunFrames(30);
		Assert.True(audio.Running);
		Assert.False(source.isPlaying);
		audio.UnPause();
		Assert.True(source.isPlaying);
		float resumed = Time.time;
		RunUntil(() => !audio.Running);
		Assert.InRange(Time.time - resumed, 0.4f, 0.7f);

		// TreeTask: a → b → d → c, with x a branch of a (started when the tree moves past a); b and c have a as parent,
		// d a parent task with no branch; an empty tree appended adds nothing; the last node's branch z starts after it.
		string Tree(bool waitForBranches)
		{
			m_log.Clear();
			var tree = new TreeTask(m_host, waitForBranches);
			tree.addNode(Work("a", 2));
			TreeNodeTask a = tree.tipTrunk;
			a.addNextBranch(Work("x", 10));
			tree.addNode(Work("b", 2));
			tree.tipTrunk.setParent(a);
			tree.addTree(new TreeTask(m_host));
			tree.addNode(Work("d", 1));
			tree.tipTrunk.setParent(new Task(m_host));
			var c = new TreeNodeTask(m_host, Work("c", 2));
			c.setParent(a);
			c.addNextBranch(Work("z", 1));
			tree.addNode(c);
			Assert.Empty(m_log);
			tree.Start();
			RunUntil(() => !tree.isTrunkRunning);
			m_log.Add("trunk");
			RunUntil(() => !tree.Running);
			return string.Join(" ", m_log);
		}
		// Moving on needs only the trunk node to be done; the tree ends once the branch is done too.
		Assert.Equal("a+ a- x+ b+ b- d+ d- c+ c- z+ trunk z- x-", Tree(false));
		// Moving on waits for the branch as well.
		Assert.Equal("a+ a- x+ b+ b- x- d+ d- c+ c- z+ trunk z-", Tree(true));
	}

	class Listener : IMultiDownloader
	{
		public readonly List<string> calls = new List<string>();
		public bool complete;
		public void SingleDownloadSuccess(Downloader d, WWW www, string path) { calls.Add("ok " + d.GetFileName() + " " + File.ReadAllText(path)); }
		public void SingleDownloadFailed(Downloader d, WWW www) { calls.Add("failed " + d.GetFileName() + " " + (www.error != null)); }
		public void DownloadProgress(int done, int failed, int total) { calls.Add("progress " + done + "/" + failed + "/" + total); }
		public void AllDownloadComplete(int failed) { calls.Add("complete " + failed); complete = true; }
	}

	/// MultiDownloader fetches file URLs into persistentDataPath one after another or in parallel batches
	/// (gunzipped when asked), reports each result and the progress, and a retry fetches only the failed ones.
	[Fact]
	public void Downloads()
	{
		string source = HostRun.NewDataPath(), folder = "dl-" + Guid.NewGuid().ToString("N");
		File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
		File.WriteAllText(Path.Combine(source, "b.txt"), "beta");
		foreach (string name in new[] { "a", "b" })
			File.WriteAllBytes(Path.Combine(source, name + ".gz"), Ionic.Zlib.GZipStream.CompressString(name + " unzipped"));
		List<Downloader> List(string ext) => new List<Downloader>
		{
			new Downloader(new Uri(Path.Combine(source, "a" + ext)).AbsoluteUri, folder + "/a" + ext),
			new Downloader(new Uri(Path.Combine(source, "missing" + ext)).AbsoluteUri, folder + "/missing" + ext),
			new Downloader(new Uri(Path.Combine(source, "b" + ext)).AbsoluteUri, folder + "/b" + ext),
		};

		var one = new Listener();
		var sequential = new MultiDownloader(List(".txt"), one);
		sequential.StartDownloading();
		RunUntil(() => one.complete);
		Assert.Equal(new[] { "ok a.txt alpha", "progress 1/0/3", "failed missing.txt True", "progress 1/1/3", "ok b.txt beta",
			"progress 2/1/3", "complete 1" }, one.calls);
		Assert.Equal(1, sequential.GetFailedCount());
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, folder, "missing.txt")));

		// Once the missing file is there, a retry fetches only it and counts it alone.
		File.WriteAllText(Path.Combine(source, "missing.txt"), "found");
		one.calls.Clear();
		one.complete = false;
		sequential.retryFailedRequest();
		RunUntil(() => one.complete);
		Assert.Equal(new[] { "ok missing.txt found", "progress 1/0/1", "complete 0" }, one.calls);
		Assert.Equal("found", File.ReadAllText(Path.Combine(Application.persistentDataPath, folder, "missing.txt")));

		// Two at a time, gunzipped: in this mode only a success reports progress.
		var two = new Listener();
		var parallel = new MultiDownloader(List(".gz"), two);
		parallel.SetParallelTask(2, m_host);
		parallel.StartDownloading(true);
		RunUntil(() => two.complete);
		Assert.Contains("ok a.gz a unzipped", two.calls);
		Assert.Contains("ok b.gz b unzipped", two.calls);
		Assert.Contains("failed missing.gz True", two.calls);
		Assert.Equal("complete 1", two.calls[^1]);
		Assert.Equal(2, two.calls.FindAll(c => c.StartsWith("progress")).Count);
		Assert.StartsWith("progress 2/", two.calls.FindLast(c => c.StartsWith("progress")));
	}

	/// AssetService loads from Resources with or without the folder's slash, and bundles from the streaming assets;
	/// GameStatus writes its two versions encrypted and reads them back, and drops a file that does not decrypt.
	[Fact]
	public void AssetsAndVersionFile()
	{
		AssetService assets = m_host.gameObject.AddComponent<AssetService>();
		var json = assets.LoadFromResource("Spine", "m_lockAnimation") as TextAsset;
		Assert.Contains("\"bones\"", json.text);
		Assert.Same(json, assets.LoadFromResource("Spine/", "m_lockAnimation"));
		Assert.Same(json, assets.LoadFromResource("", "Spine/m_lockAnimation"));

		// A bundle asked from the streaming assets, alone or as a group, is looked for in that folder.
		Asset single = assets.LoadFromBundle("Theme", "Theme_0", true);
		var group = new AssetGroup(new AssetKey("Theme", "Theme_1"), new List<string> { "logo" });
		bool loaded = false;
		IEnumerator Load() { yield return single.UntilDone; yield return group.UntilDone; loaded = true; }
		m_host.StartCoroutine(Load());
		RunUntil(() => loaded);
		D.SaveLog();
		string log = File.ReadAllText(LocalPath.LogPath + "log.txt");
		foreach (string name in new[] { "Theme_0", "Theme_1" })
			Assert.Contains("Couldn't open file " + Path.Combine(Application.streamingAssetsPath, "Theme", name + ".assetbundle"), log);

		string file = LocalPath.DataPath + ObriTroConstants.VersionInfoFileName;
		try
		{
			GameStatus.DataSheetVersion = 3;
			GameStatus.PromoAssetsVersion = 7;
			GameStatus.SaveVersionInfo();
			Assert.DoesNotContain("3_7", File.ReadAllText(file));
			GameStatus.DataSheetVersion = GameStatus.PromoAssetsVersion = 0;
			GameStatus.LoadVersionInfo();
			Assert.Equal((3, 7), (GameStatus.DataSheetVersion, GameStatus.PromoAssetsVersion));

			File.WriteAllText(file, "not a cipher");
			GameStatus.LoadVersionInfo();
			Assert.False(File.Exists(file));
			Assert.Equal((3, 7), (GameStatus.DataSheetVersion, GameStatus.PromoAssetsVersion));
		}
		finally
		{
			GameStatus.DataSheetVersion = GameStatus.PromoAssetsVersion = 0;
			File.Delete(file);
		}
	}
}
