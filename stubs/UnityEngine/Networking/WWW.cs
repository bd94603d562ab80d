// Stand-in for the engine's WWW: a real HTTP GET/POST (or file:// read) through .NET's HttpClient, run in the background;
// a coroutine that yields it resumes on the first frame after it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		/// Requests not yet done (the frame loop may wait on them).
		internal static int s_pending;

		sealed class Result { public byte[] bytes = new byte[0]; public string error; }

		readonly Task<Result> m_task;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile float m_progress;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		/// A POST when postData is given, else a GET.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Interlocked.Increment(ref s_pending);
			m_task = Task.Run(() => Fetch(url, postData, headers));
			m_task.ContinueWith(t => Interlocked.Decrement(ref s_pending));
		}

		async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var r = new Result();
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = new Uri(url).LocalPath;
					if (!File.Exists(path)) { r.error = "Couldn't open file " + path; return r; }
					r.bytes = await File.ReadAllBytesAsync(path, m_cancel.Token);
					return r;
				}
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
					{
						if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
						{
							request.Content.Headers.Remove("Content-Type");
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
				{
					long? length = response.Content.Headers.ContentLength;
					var body = new MemoryStream();
					using (Stream s = await response.Content.ReadAsStreamAsync(m_cancel.Token))
					{
						var buffer = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buffer, 0, buffer.Length, m_cancel.Token)) > 0)
						{
							body.Write(buffer, 0, n);
							if (length > 0) m_progress = Math.Min(1f, (float)body.Length / length.Value);
						}
					}
					r.bytes = body.ToArray();
					if ((int)response.StatusCode >= 400) r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException) { r.error = "Request aborted"; }
			catch (HttpRequestException e) { r.error = e.InnerException != null ? "Cannot connect to destination host" : e.Message; }
			catch (Exception e) { r.error = e.Message; }
			return r;
		}

		public bool isDone { get { return m_task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public float progress { get { return isDone ? 1f : m_progress; } }
		/// Null while running and after success.
		public string error { get { return isDone ? m_task.Result.error : null; } }

		/// As the engine: a local file is waited for; reading a download before it is done logs an error and gives nothing.
		bool Ready()
		{
			if (isDone) return true;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { m_task.Wait(); return true; }
			Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
			return false;
		}
		public byte[] bytes { get { return Ready() ? m_task.Result.bytes : new byte[0]; } }
		/// The body as UTF-8 (a byte-order mark dropped).
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		/// A new texture from the body (the 8x8 error texture when it is not a PNG or JPEG).
		public Texture2D texture
		{
			get { var t = new Texture2D(2, 2); if (Ready()) t.LoadImage(m_task.Result.bytes); return t; }
		}
		/// Loads the body into an existing texture, as LoadImage does.
		public void LoadImageIntoTexture(Texture2D tex) { if (Ready()) tex.LoadImage(m_task.Result.bytes); }
		/// Bundles are built by the engine's editor and none can be read here: as for any data that is not a bundle, null.
		public AssetBundle assetBundle
		{
			get { if (Ready()) Debug.LogError("The AssetBundle '" + url + "' can't be loaded because it is not a valid bundle."); return null; }
		}

		/// Aborts a running request.
		public void Dispose() { if (!isDone) m_cancel.Cancel(); }
	}

	/// An engine asset bundle (none can be loaded here; see WWW.assetBundle).
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
		AssetBundle() { }
		public Object mainAsset { get; private set; }
		public bool Contains(string name) { return m_assets.ContainsKey(name); }
		public Object LoadAsset(string name) { Object o; return m_assets.TryGetValue(name, out o) ? o : null; }
		public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) m_assets.Clear(); }
	}
}
