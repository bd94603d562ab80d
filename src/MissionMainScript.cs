/*
 * Builds the mission list screen. Init fills three parallel lists (task ids, titles and
 * descriptions) in matching order, shows the loading panel and asks the server for task status.
 * The callback either builds one row per mission and swaps to the mission panel, or shows the
 * retry panel. The retry button sends the same request again. A mission counts as done when the
 * server's task data contains its id.
 */
using UnityEngine;
using System.Collections.Generic;
using ObriTro;
using System.Linq;
using UnityExtensions;

public class MissionMainScript : MonoBehaviour
{
	[SerializeField] private GameObject m_myMissionPanel;
	[SerializeField] private GameObject m_myMission;
	[SerializeField] private GameObject m_addButton;
	[SerializeField] private InfiniteRotation m_moreLoadingImage;
	[SerializeField] private GameObject m_RetryPanel;
	[SerializeField] private GameObject m_LoadingPanel;
	[SerializeField] private UnityEngine.UI.Image m_LoadingPanelImage;
	[SerializeField] private UnityEngine.UI.Text m_LoadingPanelText;

	private int m_lastThreadTid;

	private int indextouse;

	private Bounds myparentbounds;
	private Bounds mybounds;

	private bool m_isGettingThreads;

	private List<string> m_tempMissions;

	private List<string> m_MissionDesc;

	private List<int> m_taskid;

	public void Init()
	{ 

		m_myMissionPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);

		// Index i in m_taskid, m_tempMissions and m_MissionDesc describes the same mission, so the
		// three lists must stay in step. The ids 100, 101 and 102 are what the server entries are
		// matched against.
		m_taskid = new List<int> ();

		m_taskid.Add (100);
		m_taskid.Add (101);
		m_taskid.Add (102);
		m_tempMissions = new List<string>();
		m_tempMissions.Add("崭露头脸！");
		m_tempMissions.Add("入乡知俗！");
		m_tempMissions.Add("闯荡社区！");

		m_MissionDesc = new List<string>();

		m_MissionDesc.Add("欢迎来到菲律宾华语社区， 在您开始闯荡社区之前让大家对你印象深刻是必不可少的一步！上传一张帅气／漂亮的头像为您的成名之路奠下基石！");
		m_MissionDesc.Add("为了让您地社区经历更愉快，请到城门区的公告栏阅读 ［用户必读］社区总版规， 并回帖。");
		m_MissionDesc.Add("该去社区闯荡一番了！ 任务内容： 请到社区城门的新手签到版块发表一个新主题并作一个自我介绍. 让大家认识你吧！");

		// The lists are filled before this request because its callback reads them.
		CallGetTaskStatusService ();

		RectTransform parentRect = this.GetComponent<RectTransform> ();
		myparentbounds = new Bounds (parentRect.transform.InverseTransformVector (parentRect.anchoredPosition), parentRect.sizeDelta);

	}

	void enableThreads(){
		m_myMissionPanel.SetActive (true);
		m_RetryPanel.SetActive (true);
		m_LoadingPanel.SetActive (false);
		m_RetryPanel.SetActive (false);
	}


	private void CallGetTaskStatusService()
	{ 
		Service.Get<ServerService> ().GetTaskStatus(0, getRequestedMyTask);
	}


	private void getRequestedMyTask(object[] param)
	{
		HttpResponse response = param [0] as HttpResponse;

		// On failure only the panels change: no rows are built, and OnRetryClicked resends the
		// request.
		if (response.IsSuccess ()) {

			m_moreLoadingImage.enabled = false;

			Debug.Log ("RESPONSE SUCCESSFUL");

			MMissionData data = JsonFx.Json.JsonReader.Deserialize<MMissionData>(response.GetDecodedResponse());
		
			enableThreads ();
			InstantiateMission (data);

		} else {

			m_LoadingPanel.SetActive (false);
			m_RetryPanel.SetActive (true);

		}
	}

	void InstantiateMission(MMissionData currentData){

		for (int i = 0; i < m_tempMissions.Count; i++) {

			int numOfCredits = 20; 
			string subject = m_tempMissions [i];
			// Each row is cloned from the m_myMission template, which is hidden after the loop, so
			// every clone is set active explicitly.
			GameObject newMission = Instantiate (m_myMission, Vector2.zero, Quaternion.identity);
			newMission.transform.SetParent (m_myMissionPanel.transform, false);
			newMission.SetActive (true);

			// Completion is matched by id: the mission is done when any server entry has its taskid.
			if (currentData.mytask_data.Exists (task => task.taskid == m_taskid [i])) {
				subject += " （已完成）";
			}
				// The loop index doubles as the image index, so mission i shows sprite i of the
				// row's image list.
				newMission.GetComponent<MissionHandler>().MyTextsContent (subject, m_MissionDesc [i],numOfCredits,i);
				newMission.transform.SetSiblingIndex (i);
		}

		m_myMission.SetActive (false);
		indextouse += m_tempMissions.Count;

		if (m_tempMissions.Count < 10) {
			m_isGettingThreads = false;
		} else {
			m_isGettingThreads = true;
		}

	}

	void Update()
	{
		
	}

	public void OnRetryClicked()
	{

		m_LoadingPanel.SetActive (true);
		m_RetryPanel.SetActive (false);

		Service.Get<ServerService> ().GetTaskStatus (0, getRequestedMyTask);
	}
}
