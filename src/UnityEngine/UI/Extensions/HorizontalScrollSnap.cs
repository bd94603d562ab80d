/*
 * A modified copy of the UI Extensions HorizontalScrollSnap. The pages are the active children of
 * scroll_rect's content, laid side by side one view width apart in a content made as wide. A drag
 * moves the content with the pointer; on release the nearest page is chosen (a swipe longer than
 * m_fastSwipeThreshold goes at least one page its way) and the content eases to it. The page
 * reached is entered: its HorizontalScrollSnapObject.OnEnter runs and the pagination toggles
 * follow; in forum-tab mode (Init(true)) its UIScrollTab loads and the forum button of the same
 * index is selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		public ScrollRect scroll_rect;
		/// <summary>
		/// Optional: child i's Toggle is on while page i is current.
		/// </summary>
		[SerializeField] private GameObject m_pagination;
		/// <summary>
		/// Forum-tab mode: the forum buttons, child i for page i.
		/// </summary>
		[SerializeField] private ForumListHandler m_forumList;
		[SerializeField] private float m_fastSwipeThreshold = 100f;

		private bool m_isForumTabs;
		private int m_currentPage;
		private bool m_lerp;
		private Vector3 m_lerpTarget;
		private Vector3 m_dragStart;
		private bool m_settingPagination;

		/// <summary>
		/// Lays the pages out again (call after adding or hiding pages) and puts the content on the
		/// current page, kept within the new page count.
		/// </summary>
		public void Init(bool isForumTabs = false)
		{
			m_isForumTabs = isForumTabs;
			if (scroll_rect == null)
			{
				scroll_rect = GetComponent<ScrollRect>();
			}
			MoveTo(m_currentPage, true, false);
			if (isForumTabs)
			{
				StartCoroutine(EnterCurrentPage());
			}
		}

		/// <summary>
		/// Forum-tab mode: the current page is entered a frame later, once the forum buttons made with the
		/// tabs have started (a button ignores clicks before), so its button is marked.
		/// </summary>
		IEnumerator EnterCurrentPage()
		{
			yield return null;
			MoveTo(m_currentPage, true, true);
		}

		public void GoToPageOne()
		{
			MoveTo(0, true, true);
		}

		public void ChangePage(int page)
		{
			// Ignores the toggles' own events while the pagination is being updated.
			if (!m_settingPagination)
			{
				MoveTo(page, false, false);
			}
		}

		/// <summary>
		/// Forum-tab mode: goes to the page of the forum button that is marked clicked.
		/// </summary>
		public void ChangeScreenPosition()
		{
			if (m_forumList == null)
			{
				return;
			}
			for (int i = 0; i < m_forumList.transform.childCount; i++)
			{
				if (m_forumList.transform.GetChild(i).GetComponent<ForumButtonClicked>().m_isClicked)
				{
					MoveTo(i, false, false);
					return;
				}
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_lerp = false;
			m_dragStart = Content.localPosition;
		}

		public void OnDrag(PointerEventData eventData)
		{
			m_lerp = false;
			Content.localPosition = new Vector3(m_dragStart.x + eventData.position.x - eventData.pressPosition.x, m_dragStart.y, m_dragStart.z);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			float moved = eventData.position.x - eventData.pressPosition.x;
			int page = Mathf.RoundToInt(-Content.localPosition.x / PageWidth());
			if (page == m_currentPage && Mathf.Abs(moved) > m_fastSwipeThreshold)
			{
				page += moved < 0 ? 1 : -1;
			}
			MoveTo(page, false, false);
		}

		void Update()
		{
			if (!m_lerp)
			{
				return;
			}
			Content.localPosition = Vector3.Lerp(Content.localPosition, m_lerpTarget, 7.5f * Time.deltaTime);
			if (Vector3.Distance(Content.localPosition, m_lerpTarget) < 0.5f)
			{
				Content.localPosition = m_lerpTarget;
				m_lerp = false;
			}
		}

		RectTransform Content
		{
			get { return scroll_rect != null ? scroll_rect.content : null; }
		}

		float PageWidth()
		{
			RectTransform view = scroll_rect.viewport != null ? scroll_rect.viewport : scroll_rect.transform as RectTransform;
			float width = view != null ? view.rect.width : 0f;
			return width > 0f ? width : Screen.width;
		}

		List<Transform> Pages()
		{
			List<Transform> pages = new List<Transform>();
			if (Content != null)
			{
				foreach (Transform child in Content)
				{
					if (child.gameObject.activeSelf)
					{
						pages.Add(child);
					}
				}
			}
			return pages;
		}

		/// <summary>
		/// Lays the pages out, then moves the content to the page (at once, or easing in Update).
		/// The page is entered when it changes, or always with forceEnter.
		/// </summary>
		void MoveTo(int page, bool immediate, bool forceEnter)
		{
			List<Transform> pages = Pages();
			if (pages.Count == 0)
			{
				return;
			}
			page = Mathf.Clamp(page, 0, pages.Count - 1);
			float width = PageWidth();
			for (int i = 0; i < pages.Count; i++)
			{
				pages[i].localPosition = new Vector3(i * width, 0f, 0f);
			}
			// The content spans all pages, so the scroll rect lets it reach the last one.
			Content.sizeDelta = new Vector2(pages.Count * width, Content.sizeDelta.y);
			m_lerpTarget = new Vector3(-page * width, Content.localPosition.y, Content.localPosition.z);
			m_lerp = !immediate;
			if (immediate)
			{
				Content.localPosition = m_lerpTarget;
			}

			bool changed = page != m_currentPage;
			m_currentPage = page;
			if (changed || forceEnter)
			{
				Enter(pages[page], page);
			}
		}

		void Enter(Transform page, int index)
		{
			if (m_isForumTabs)
			{
				page.GetChild(0).GetComponent<UIScrollTab>().onTabEnter();
				if (m_forumList != null && index < m_forumList.transform.childCount)
				{
					ForumButtonClicked button = m_forumList.transform.GetChild(index).GetComponent<ForumButtonClicked>();
					if (!button.m_isClicked)
					{
						button.ForumClicked();
					}
				}
			}
			else
			{
				HorizontalScrollSnapObject snapObject = page.GetComponent<HorizontalScrollSnapObject>();
				if (snapObject != null)
				{
					snapObject.OnEnter();
				}
			}

			if (m_pagination != null)
			{
				m_settingPagination = true;
				for (int i = 0; i < m_pagination.transform.childCount; i++)
				{
					Toggle toggle = m_pagination.transform.GetChild(i).GetComponent<Toggle>();
					if (toggle != null)
					{
						toggle.isOn = i == index;
					}
				}
				m_settingPagination = false;
			}
		}
	}
}
