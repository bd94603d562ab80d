/*
 * The game's logger: prints through the engine's Debug log and buffers each line with its time and
 * level, so SaveLog can append the buffer to a file under LocalPath.LogPath.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class D
{
	private const string LogFileName = "log.txt";
	private static readonly StringBuilder s_buffer = new StringBuilder();

	/// <summary>
	/// With save false the line is only printed, not kept for the log file.
	/// </summary>
	public static void Log(object message, bool save = true)
	{
		Debug.Log(message);
		Keep("LOG", message, save);
	}

	public static void Warn(object message, bool save = true)
	{
		Debug.LogWarning(message);
		Keep("WARN", message, save);
	}

	public static void Error(object message, bool save = true)
	{
		Debug.LogError(message);
		Keep("ERROR", message, save);
	}

	private static void Keep(string level, object message, bool save)
	{
		if (!save)
		{
			return;
		}
		lock (s_buffer)
		{
			s_buffer.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(' ')
				.Append(level).Append(": ").Append(message).Append('\n');
		}
	}

	/// <summary>
	/// Appends the buffered lines to the log file and empties the buffer; nothing is written when
	/// the buffer is empty, and a failed write keeps the lines for the next save.
	/// </summary>
	public static void SaveLog()
	{
		lock (s_buffer)
		{
			if (s_buffer.Length == 0)
			{
				return;
			}
			try
			{
				Directory.CreateDirectory(LocalPath.LogPath);
				File.AppendAllText(LocalPath.LogPath + LogFileName, s_buffer.ToString());
				s_buffer.Length = 0;
			}
			catch (Exception e)
			{
				Debug.LogWarning("D.SaveLog failed: " + e.Message);
			}
		}
	}
}
