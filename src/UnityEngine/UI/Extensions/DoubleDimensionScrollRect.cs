/*
 * A vertical ScrollRect that shares drags with a HorizontalScrollSnap. Each drag begins in a
 * resolving state, and the first axis whose movement passes a fraction of the screen width takes
 * the rest of that drag. Begin, drag and end events then go only to the chosen scroller, and
 * OnEndDrag returns the state to idle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class DoubleDimensionScrollRect : ScrollRect
	{
		#region Members and Properties
		/// <summary>
		/// A fraction of Screen.width: at the default 0.01 on a 1080-pixel-wide screen, a move of
		/// more than 10.8 pixels picks the axis.
		/// </summary>
		[SerializeField] private float 				m_threshould	= 0.01f;
		[SerializeField] private HorizontalScrollSnap 	m_horizontalRect;
		/// <summary>
		/// Kept from OnBeginDrag because the chosen scroller receives its begin event later, in
		/// OnDrag, once the axis is known.
		/// </summary>
		private 						 	PointerEventData 	m_beginData;
		private ScrollRectResolverState m_currentState;

		private enum ScrollRectResolverState{
			IDLE,
			RESOLVING,
			SCROLLING_HORIZONTAL,
			SCROLLING_VERTICAL
		}
		#endregion p_Members and Properties

		#region ScrollRect Overridden Functions
		public override void OnDrag( PointerEventData eventData ){
			switch(m_currentState){
				case( ScrollRectResolverState.RESOLVING ):
					// A move past both limits at once takes the horizontal axis, which has had its
					// begin event, so its end event follows.
					if(Mathf.Abs(m_beginData.pressPosition.x - eventData.position.x) > Screen.width* m_threshould){
						m_horizontalRect.scroll_rect.OnBeginDrag( m_beginData );
						m_horizontalRect.OnBeginDrag( m_beginData );
						m_currentState = ScrollRectResolverState.SCROLLING_HORIZONTAL;
						
					}
					// The vertical distance is also measured against Screen.width.
					else if(Mathf.Abs(m_beginData.pressPosition.y - eventData.position.y) > Screen.width* m_threshould){
						base.OnBeginDrag( m_beginData );
						m_currentState = ScrollRectResolverState.SCROLLING_VERTICAL;
					}
					break;
					
				case( ScrollRectResolverState.SCROLLING_HORIZONTAL):
					m_horizontalRect.scroll_rect.OnDrag( eventData );
					m_horizontalRect.OnDrag( eventData );
					break;
					
				case( ScrollRectResolverState.SCROLLING_VERTICAL):
					base.OnDrag( eventData );
					break;
				default:
					break;
			}
		}
		
		public override void OnBeginDrag(PointerEventData eventData){
			// A new begin during an active drag is ignored, so m_beginData keeps the first press.
			if(m_currentState != ScrollRectResolverState.IDLE){
				return;
			}

			m_beginData 	= eventData;
			m_currentState 	= ScrollRectResolverState.RESOLVING;
		}
		
		public override void OnEndDrag( PointerEventData eventData ){
			switch(m_currentState){
				case( ScrollRectResolverState.SCROLLING_HORIZONTAL ):
					m_horizontalRect.scroll_rect.OnEndDrag( eventData );
					m_horizontalRect.OnEndDrag( eventData );
					break;	
				case( ScrollRectResolverState.SCROLLING_VERTICAL ):
					base.OnEndDrag( eventData );
					break;	
				default:
					break;
			}
			
			// Returns to idle from any state, including a drag that never passed the threshold.
			m_currentState	= ScrollRectResolverState.IDLE;
		}
		#endregion p_ScrollRect Overridden Functions
	}
}
