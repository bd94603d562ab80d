/*
 * Downloads web images as sprites for SelfDownloadingImage. Each URL is fetched once: finished
 * sprites are kept in memory, and callers asking for a URL that is still loading wait on the same
 * download. Progress is reported as a boxed float from 0 to 100; a failure is reported on the
 * progress callback as the error text (not a float), and the sprite callback is then not called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObriTro;
using UnityExtensions;

public class ImageDownloadService : CSingleton<ImageDownloadService>
{
	private Dictionary<string, Sprite> m_cache = new Dictionary<string, Sprite>();
	/// <summary>
	/// Callers waiting for a URL that is being downloaded: (sprite callback, progress callback).
	/// </summary>
	private Dictionary<string, List<KeyValuePair<BELRENEXAction, BELRENEXAction>>> m_waiting
		= new Dictionary<string, List<KeyValuePair<BELRENEXAction, BELRENEXAction>>>();

	public void CallRoutine(string url, BELRENEXAction onSprite, BELRENEXAction onProgress)
	{
		Sprite sprite;
		if (m_cache.TryGetValue(url, out sprite))
		{
			onProgress.InvokeEvent(100f);
			onSprite.InvokeEvent(sprite);
			return;
		}
		bool loading = m_waiting.ContainsKey(url);
		if (!loading)
		{
			m_waiting[url] = new List<KeyValuePair<BELRENEXAction, BELRENEXAction>>();
		}
		m_waiting[url].Add(new KeyValuePair<BELRENEXAction, BELRENEXAction>(onSprite, onProgress));
		if (!loading)
		{
			StartCoroutine(Download(url));
		}
	}

	IEnumerator Download(string url)
	{
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			Report(url, www.progress * 100f);
			yield return null;
		}

		Sprite sprite = null;
		string error = www.error;
		if (string.IsNullOrEmpty(error))
		{
			Texture2D tex = www.texture;
			if (tex == null || tex.isBogus())
			{
				error = "not an image: " + url;
			}
			else
			{
				sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				sprite.name = url;
				m_cache[url] = sprite;
			}
		}

		if (sprite == null)
		{
			D.Warn("Image download failed: " + error);
		}
		List<KeyValuePair<BELRENEXAction, BELRENEXAction>> waiting = m_waiting[url];
		m_waiting.Remove(url);
		foreach (KeyValuePair<BELRENEXAction, BELRENEXAction> w in waiting)
		{
			if (sprite == null)
			{
				w.Value.InvokeEvent(error);
			}
			else
			{
				w.Value.InvokeEvent(100f);
				w.Key.InvokeEvent(sprite);
			}
		}
	}

	void Report(string url, float percent)
	{
		foreach (KeyValuePair<BELRENEXAction, BELRENEXAction> w in m_waiting[url])
		{
			w.Value.InvokeEvent(percent);
		}
	}
}
