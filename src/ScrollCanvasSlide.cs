/*
 * Slides a popup panel in from off-screen right and back out, driving a child TweenMove. Slide-in
 * blocks input through PopupService. The shared finish callback reads m_isSlidingOut to either
 * release the block after slide-in or close the topmost popup after slide-out. SlideOut reuses the
 * start point recorded by SlideIn, so SlideIn must run first.
 */
using UnityEngine;
using ObriTro;
using UnityExtensions;
using UnityEngine.UI;

public class ScrollCanvasSlide : MonoBehaviour {

    [SerializeField] GameObject m_panel;

    Vector2 m_frompos;

    Vector2 m_topos;

    TweenMove m_ScrollViewChild;

    public bool autoSlideIn = true;

    private string[] m_paragraphs;

    bool m_isSlidingOut = false;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        m_ScrollViewChild = GetComponentInChildren<TweenMove>();
        if (autoSlideIn) {
            SlideIn();
        }
      
    }

    public void Update()
    {
        
    }

    public void SlideIn()
    {
        m_isSlidingOut = false;
        // Two screen widths puts the panel's starting x past the screen's right edge.
        float AllX = Screen.width * 2;
        m_frompos = new Vector2(AllX, m_panel.transform.position.y);
        m_topos = new Vector2(transform.position.x, m_panel.transform.position.y);

        m_panel.transform.position = m_frompos;
        m_ScrollViewChild.enabled = true;
        m_ScrollViewChild.fromPosition = m_frompos;
        m_ScrollViewChild.toPosition = m_topos;
        m_ScrollViewChild.objSpeed = 4f;

        PopupService _popService = Service.Get<PopupService>();
        _popService.ActiveBlocking(true);

        // The callback is named for slide-out but handles both directions, choosing by
        // m_isSlidingOut.
        m_ScrollViewChild.finishAction = new BELRENEXAction(OnEndSlideOut);
    }

    public void SlideOut()
    {
        m_isSlidingOut = true;
        m_ScrollViewChild.enabled = true;
        // Starts from this object's current position and returns to the off-screen point that
        // SlideIn stored.
        m_ScrollViewChild.fromPosition = transform.position;
        m_ScrollViewChild.toPosition = m_frompos;
        m_ScrollViewChild.objSpeed = 4f;
        m_ScrollViewChild.finishAction = new BELRENEXAction(OnEndSlideOut);
    }

    public void OnEndSlideOut(object[] param)
    {
        if (m_isSlidingOut)
        {
            PopupService _popService = Service.Get<PopupService>();
            _popService.CloseTopestPopup();
        }
        else {
            PopupService _popService = Service.Get<PopupService>();
            _popService.ActiveBlocking(false);
        }
    }
}
