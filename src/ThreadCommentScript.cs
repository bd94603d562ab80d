/*
 * Handles replies inside a thread. Init stores the thread id and subject and submits the
 * quick-reply field when editing ends. A quick reply goes straight to the server as a single text
 * block, while the full post button opens an edit popup. Both buttons require a logged-in player.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ObriTro;
using LitJson;

public class ThreadCommentScript : MonoBehaviour
	{

		[SerializeField] private InputField m_quickInputField;

		private int m_tid;
		private string m_subject;

		public void Init(int tid, string subject)
		{
			m_tid = tid;
			m_subject = subject;
			m_quickInputField.onEndEdit.AddListener((a) => SubmitQuickReply(m_quickInputField));
		}

		void Update()
		{

		}

		public void OnQuickSendClicked()
		{ 
		if (!GameUtility.GetGamePlayer().is_logged_in) {
			
		Service.Get<PopupService> ().ShowToast ("请先登入才能发帖!");
			return;
		}
			m_quickInputField.ActivateInputField();
		}

		public void OnMakePostClicked()
		{ 
		if (!GameUtility.GetGamePlayer().is_logged_in) {
			
			Service.Get<PopupService> ().ShowToast ("请先登入才能发帖!");
			return;
		}
			Service.Get<PopupService>().ShowEditPostPopup(m_subject, m_tid);
		}

		void SubmitQuickReply(InputField input)
		{
			string characters = input.text;
			// Input shorter than two characters is rejected with a toast, and no request is sent.
			if (characters.Length < 2) {
				Service.Get<PopupService>().ShowToast("帖子至少需要两个字!");
				return;
			}

			// The body is a one-element list holding a type/data block with the raw input text.
			Dictionary< string, object> textBlock = new Dictionary<string, object>();
			textBlock.Add( "type", 1 );
			textBlock.Add( "data", characters );
			Service.Get<ServerService> ().InsertPost(0, m_tid, new List<object>(){ textBlock }, OnQuickReplyFinished);
			Service.Get<PopupService>().ShowPolling();
		}

		void OnQuickReplyFinished(object[] param)
		{
			HttpResponse response = (HttpResponse)param[0];
			Service.Get<PopupService>().HidePolling();

			if (response.IsSuccess()) {
				Service.Get<PopupService> ().ShowToast ("回帖成功!");
				m_quickInputField.text = string.Empty;
				// On success, the local post count rises by one. The response's mission and
				// regular credit lists are then handed to the player, with 101 as the task this
				// reply counts toward.
				GameUtility.GetGamePlayer ().setPostCount (GameUtility.GetGamePlayer ().post_count + 1);

				MCreditData data = JsonFx.Json.JsonReader.Deserialize<MCreditData>(response.GetDecodedResponse());
				int taskID = 101;
				List<JsonCreditData> CreditMissionListData = data.mission;
				GameUtility.GetGamePlayer ().manageMissionCredit (CreditMissionListData,taskID);
				List<JsonCreditData> CreditList = data.credit;
				GameUtility.GetGamePlayer ().manageRegularCredit (CreditList);
			} else {
				
				Service.Get<PopupService> ().ShowToast ("发生不明错误!");
			}
		}
	}
