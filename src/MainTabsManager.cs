/*
 * Builds the forum tab strip: hands the player's forum list to the list handler, clones the
 * template tab once per forum with its fid, enters the first tab, then removes the template and
 * starts the scroll snap.
 */
using UnityEngine;
using UnityEngine.UI;

using ObriTro;

public class MainTabsManager : MonoBehaviour
{
	[SerializeField]
	private	GameObject				m_TemplateTab = null;
	[SerializeField]
	private GameObject				m_scrollSnapContent = null;
	[SerializeField]
	private ForumListHandler		m_forumListTabs = null;
	[SerializeField]
	private UnityEngine.UI.Extensions.HorizontalScrollSnap		m_scrollSnap = null;
	
	public void Init() {

        Service.Get<PopupService>().MainTabsObject = this.gameObject;

		m_forumListTabs.AddForumList(GameUtility.GetGamePlayer().forum_data);

		for(int i = 0; i < GameUtility.GetGamePlayer().forum_data.Count; i++) {
			GameObject Tabs = Instantiate(m_TemplateTab);
			// SetParent keeps the world transform here, so the clone's scale is reset to one on
			// the next line.
			Tabs.transform.SetParent(m_scrollSnapContent.transform);

			Tabs.transform.localScale = Vector3.one;
			// Each tab's script sits on its first child, and it is keyed by the forum's fid.
			Tabs.transform.GetChild(0).GetComponent<UIScrollTab>().Init(GameUtility.GetGamePlayer().forum_data[i].fid);
			if(i == 0) {
				Tabs.transform.GetChild(0).GetComponent<UIScrollTab>().onTabEnter();
			}
		}

		Destroy (m_TemplateTab);
		m_scrollSnap.Init (true);
	}

	void Update () {
	}
}
