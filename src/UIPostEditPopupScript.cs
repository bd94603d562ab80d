/*
 * The post editor. On the footer's post screen it writes a new thread: subject, message, the forum
 * picked in the forum selector and the photos in the gallery, sent through
 * ServerService.InsertThread. Opened by PopupService.ShowEditPostPopup, InitReplyForPost turns it
 * into a reply to one thread, sent through InsertPost, and the popup closes once the reply is in.
 * Post bodies are lists of blocks: {type 1, data text} and {type 2, data Base64 PNG}.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using JsonFx.Json;

public class UIPostEditPopupScript : MonoBehaviour
{
	[SerializeField] private CustomizeInputField m_subjectInput;
	[SerializeField] private InputField m_messageInput;
	[SerializeField] private GameObject m_forumSelector;
	[SerializeField] private OpenGalleryforImage m_gallery;

	/// <summary>
	/// The thread replied to; 0 while writing a new thread.
	/// </summary>
	private int m_tid;

	public void InitReplyForPost(string subject, int tid)
	{
		m_tid = tid;
		m_subjectInput.text = "回复: " + subject;
		m_subjectInput.interactable = false;
		m_messageInput.text = string.Empty;
		m_forumSelector.SetActive(false);
	}

	public void OnForumSelectorClicked()
	{
		if (m_tid == 0)
		{
			m_forumSelector.SetActive(true);
		}
	}

	public void OnSendClicked()
	{
		PopupService popup = Service.Get<PopupService>();
		if (!GameUtility.GetGamePlayer().is_logged_in)
		{
			popup.ShowToast("请先登入才能发帖!");
			return;
		}
		string message = m_messageInput.text;
		if (m_tid == 0 && m_subjectInput.text.Trim().Length == 0)
		{
			popup.ShowToast("请输入标题!");
			return;
		}
		if (m_tid == 0 && m_subjectInput.fid == 0)
		{
			popup.ShowToast("请选择版块!");
			return;
		}
		if (message.Length < 2)
		{
			popup.ShowToast("帖子至少需要两个字!");
			return;
		}

		List<object> body = new List<object>();
		body.Add(new Dictionary<string, object>() { { "type", 1 }, { "data", message } });
		if (m_gallery.m_images != null)
		{
			foreach (GameObject image in m_gallery.m_images)
			{
				Texture2D tex = image.transform.GetChild(0).GetComponent<Image>().sprite.texture;
				body.Add(new Dictionary<string, object>() { { "type", 2 }, { "data", Convert.ToBase64String(tex.EncodeToPNG()) } });
			}
		}

		if (m_tid == 0)
		{
			Service.Get<ServerService>().InsertThread(0, m_subjectInput.text, body, m_subjectInput.fid, OnPosted);
		}
		else
		{
			Service.Get<ServerService>().InsertPost(0, m_tid, body, OnPosted);
		}
		popup.ShowPolling();
	}

	void OnPosted(object[] param)
	{
		HttpResponse response = (HttpResponse)param[0];
		PopupService popup = Service.Get<PopupService>();
		popup.HidePolling();
		if (!response.IsSuccess())
		{
			popup.ShowToast("发生不明错误!");
			return;
		}

		GamePlayer player = GameUtility.GetGamePlayer();
		MCreditData data = JsonReader.Deserialize<MCreditData>(response.GetDecodedResponse());
		if (m_tid == 0)
		{
			popup.ShowToast("发帖成功!");
			player.setThreadCount(player.thread_count + 1);
			// Mission 102 is posting a new thread.
			player.manageMissionCredit(data.mission, 102);
		}
		else
		{
			popup.ShowToast("回帖成功!");
			player.setPostCount(player.post_count + 1);
			// Mission 101 is replying to a thread.
			player.manageMissionCredit(data.mission, 101);
		}
		player.manageRegularCredit(data.credit);

		// The editor may have been closed while the request ran.
		if (this == null)
		{
			return;
		}
		if (m_tid != 0)
		{
			popup.CloseTopestPopup();
			return;
		}
		m_subjectInput.text = string.Empty;
		m_messageInput.text = string.Empty;
		foreach (GameObject image in m_gallery.m_images)
		{
			Destroy(image);
		}
		m_gallery.m_images.Clear();
		m_gallery.m_numImages = 1;
		m_gallery.ControlAddButton();
	}
}
