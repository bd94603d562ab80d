// Stand-in for the engine's ScrollRect: a drag moves the content (top-left anchored) within the view's bounds,
// Elastic content springs back after release, and every move fires onValueChanged with the normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		RectTransform m_Content;
		Vector2 m_PointerStart, m_ContentStart, m_PrevPosition;
		bool m_Dragging;
		public RectTransform viewport;
		public bool horizontal = true, vertical = true;
		public MovementType movementType = MovementType.Elastic;
		/// Seconds the content takes (about) to spring back.
		const float Elasticity = 0.1f;
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		/// The scrolled object; on a placeholder it is the first child (one named Content is added if there is none).
		public RectTransform content
		{
			get
			{
				if (m_Content == null && gameObject != null && gameObject.m_placeholder)
					m_Content = (transform.childCount > 0 ? transform.GetChild(0) : transform.Find("Content")) as RectTransform;
				return m_Content;
			}
			set { m_Content = value; m_PrevPosition = value != null ? value.anchoredPosition : Vector2.zero; }
		}

		Vector2 ViewSize { get { RectTransform v = viewport != null ? viewport : transform as RectTransform; return v != null ? v.rect.size : Vector2.zero; } }
		/// How much of the content lies outside the view, per axis.
		Vector2 Hidden { get { return content.sizeDelta - ViewSize; } }

		public float horizontalNormalizedPosition
		{
			get { if (content == null) return 0f; float h = Hidden.x, x = content.anchoredPosition.x; return h <= 0f ? (x < 0f ? 1f : 0f) : -x / h; }
			set { SetNormalized(0, value); }
		}
		public float verticalNormalizedPosition
		{
			get { if (content == null) return 0f; float h = Hidden.y, y = content.anchoredPosition.y; return h <= 0f ? (y < h ? 1f : 0f) : 1f - y / h; }
			set { SetNormalized(1, value); }
		}
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
		}

		void SetNormalized(int axis, float value)
		{
			if (content == null) return;
			Vector2 p = content.anchoredPosition;
			if (axis == 0) p.x = -value * Hidden.x; else p.y = (1f - value) * Hidden.y;
			Move(p);
		}

		/// Moves the content and fires onValueChanged if it moved.
		void Move(Vector2 p)
		{
			Vector2 old = content.anchoredPosition;
			if (!horizontal) p.x = old.x;
			if (!vertical) p.y = old.y;
			content.anchoredPosition = p;
			Moved();
		}
		void Moved()
		{
			if (content == null || content.anchoredPosition == m_PrevPosition) return;
			m_PrevPosition = content.anchoredPosition;
			onValueChanged.Invoke(normalizedPosition);
		}

		/// What brings p back within bounds: x in [-hidden, 0], y in [0, hidden].
		Vector2 Offset(Vector2 p)
		{
			Vector2 h = Hidden;
			return new Vector2(Mathf.Clamp(p.x, -Math.Max(0f, h.x), 0f) - p.x, Mathf.Clamp(p.y, 0f, Math.Max(0f, h.y)) - p.y);
		}
		static float Rubber(float overStretch, float viewSize)
		{
			return viewSize <= 0f ? 0f : (1f - 1f / (Math.Abs(overStretch) * 0.55f / viewSize + 1f)) * viewSize * Math.Sign(overStretch);
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsActive() || content == null) return;
			m_PointerStart = eventData.position;
			m_ContentStart = content.anchoredPosition;
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive() || content == null) return;
			Vector2 p = m_ContentStart + (eventData.position - m_PointerStart);
			Vector2 off = Offset(p);
			if (movementType == MovementType.Clamped) p += off;
			else if (movementType == MovementType.Elastic)
			{
				Vector2 view = ViewSize;
				if (off.x != 0f) p.x = p.x + off.x - Rubber(off.x, view.x);
				if (off.y != 0f) p.y = p.y + off.y - Rubber(off.y, view.y);
			}
			Move(p);
		}

		public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }

		protected virtual void LateUpdate()
		{
			if (content == null) return;
			Vector2 off = Offset(content.anchoredPosition);
			if (!m_Dragging && movementType != MovementType.Unrestricted && off != Vector2.zero)
			{
				Vector2 p = content.anchoredPosition;
				if (movementType == MovementType.Elastic && off.magnitude > 0.5f) p += off * Mathf.Clamp01(Time.deltaTime / Elasticity);
				else p += off;
				content.anchoredPosition = p;
			}
			Moved();
		}
	}
}
