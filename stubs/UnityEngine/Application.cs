// Stand-in for the engine's Application, PlayerPrefs, Debug, Input, Screen, SystemInfo and AudioListener.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage { English = 10, German = 15, Portuguese = 28, Spanish = 34 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string s_root, s_persistent;

		/// The folder holding Game.slnx, found from the working directory or the program's folder.
		internal static string RepoRoot
		{
			get
			{
				if (s_root != null) return s_root;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return s_root = d.FullName;
				return s_root = Directory.GetCurrentDirectory();
			}
		}
		internal static string SrcPath { get { return Path.Combine(RepoRoot, "src"); } }

		/// From the setting PERSISTENT_DATA_PATH, else ~/.diarygame.
		public static string persistentDataPath
		{
			get
			{
				if (s_persistent == null)
				{
					string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".diarygame");
					s_persistent = Path.GetFullPath(p);
					Directory.CreateDirectory(s_persistent);
				}
				return s_persistent;
			}
		}
		/// <summary>
		/// A Cache folder inside persistentDataPath, created on each read, where the engine gives a
		/// separate cache folder of the platform.
		/// </summary>
		public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; } }
		public static string streamingAssetsPath { get { return Path.Combine(SrcPath, "StreamingAssets"); } }
		/// <summary>
		/// Always English here, where the engine reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>
		/// Any network interface being up counts as a local network here, where the engine can also
		/// report a carrier data network.
		/// </summary>
		public static NetworkReachability internetReachability
		{
			get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		/// <summary>
		/// Only stored: frames are not paced by it here, while the engine aims for this rate.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// Prints the address instead of opening a browser.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	/// Kept in persistentDataPath/PlayerPrefs.txt, one "key<TAB>type<TAB>value" a line, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, (char type, string value)> s_prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, (char, string)> Prefs
		{
			get
			{
				if (s_prefs != null) return s_prefs;
				s_prefs = new Dictionary<string, (char, string)>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3 && p[1].Length == 1) s_prefs[Unescape(p[0])] = (p[1][0], Unescape(p[2]));
					}
				return s_prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, char type, string value) { Prefs[key] = (type, value); Save(); }
		static string Get(string key, char type) { return Prefs.TryGetValue(key, out var v) && v.Item1 == type ? v.Item2 : null; }

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v != null ? int.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v != null ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void Save()
		{
			var lines = new List<string>();
			foreach (var p in Prefs) lines.Add(Escape(p.Key) + "\t" + p.Value.Item1 + "\t" + Escape(p.Value.Item2));
			File.WriteAllLines(FilePath, lines);
		}
	}

	/// Prints one line a message to standard output, with its level.
	public static class Debug
	{
		static void Write(string level, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine("[" + level + "] " + text.Replace("\r", "").Replace("\n", "\\n"));
		}
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		/// <summary>
		/// Prints the exception's type, message and one frame on a single line, where the engine
		/// logs the whole stack trace.
		/// </summary>
		public static void LogException(Exception e)
		{
			// The first frame in the project's code (one with a source line), else the innermost.
			var frames = new System.Diagnostics.StackTrace(e, true).GetFrames();
			var frame = Array.Find(frames, f => f.GetFileLineNumber() > 0) ?? (frames.Length > 0 ? frames[0] : null);
			string at = frame?.GetMethod() != null ? " at " + frame.GetMethod().DeclaringType?.Name + "." + frame.GetMethod().Name + (frame.GetFileLineNumber() > 0 ? " (" + Path.GetFileName(frame.GetFileName()) + ":" + frame.GetFileLineNumber() + ")" : "") : "";
			Write("Exception", e.GetType().Name + ": " + e.Message + at);
		}
	}

	public enum KeyCode { Escape = 27, Z = 122, Menu = 319 }

	/// No keyboard or touches here: no key is ever down.
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	/// A fixed portrait phone screen.
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		/// <summary>
		/// Setting it only stores the value; width and height stay 1080 by 1920, where the engine
		/// turns the screen on a device.
		/// </summary>
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public static class SystemInfo
	{
		static string s_id;
		/// A stable hash of the machine and user names, as the engine's is of the device.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id != null) return s_id;
				byte[] h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return s_id = Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}

	public class AudioListener : Behaviour { }
}
