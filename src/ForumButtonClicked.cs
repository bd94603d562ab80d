/*
 * Handles a click on one forum tab. It resets every tab through the shared ForumListHandler, marks
 * this one, and, when the button lies outside the canvas bounds, scrolls the parent panel so the
 * tab comes into view. Start caches the canvas width, a quarter of it as the per-button step, and
 * this button's starting x; ForumClicked returns early until Start has run. The scroll target
 * comes from the canvas-width page the button starts on plus its list index modulo 4, and a
 * coroutine eases the panel there in about a fifth of a second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ForumButtonClicked : MonoBehaviour 
{
    [SerializeField] private GameObject m_Canvas;
    [SerializeField] private ForumListHandler m_myForumHandler;
    [SerializeField] private Text m_myButtonText;
    [SerializeField] private GameObject m_myBottomImage;
    [SerializeField] private UnityEngine.UI.Extensions.HorizontalScrollSnap m_horizontalSnap;
    [SerializeField] private GameObject m_parentPanel;

    private RectTransform m_ParentTransform, m_myTransform;
    private Bounds m_ParentBounds;
    private Bounds m_myBounds;
    /// <summary>
    /// Interpolation factor for Movement. It is reset to 0 on each click and rises by 5 per second,
    /// so the ease ends after about 0.2 seconds.
    /// </summary>
    private float LerpT;
    public bool m_isClicked;
    private float m_startMove, m_startPos;
    private float m_buttonMove;

    private float m_canvasWidth;
    private bool initialized = false;

    // Use this for initialization
    void Start()
    {
	    initialized = true;
        m_buttonMove = m_Canvas.GetComponent<RectTransform>().rect.width * 0.25f;
        m_canvasWidth = m_Canvas.GetComponent<RectTransform>().rect.width;
        LerpT = 0;
        m_isClicked = false;
        m_ParentTransform = m_Canvas.GetComponent<RectTransform>();
        m_ParentBounds = new Bounds(m_ParentTransform.transform.InverseTransformPoint(m_ParentTransform.transform.position), m_ParentTransform.sizeDelta);
        m_myTransform = (RectTransform)GetComponent(typeof(RectTransform));
        m_startPos = GetComponent<RectTransform>().anchoredPosition.x;
    }

    IEnumerator Movement(float movement)
    {
        while (true)
        {
            yield return new WaitForSeconds(0);
            LerpT += 5f * Time.deltaTime;
            // The loop breaks before applying the step at which the factor reaches 1, and it
            // clears m_isClicked on the way out.
            if (LerpT >= 1)
            {
                m_isClicked = false;
                break;
            }
            // Each frame lerps from the panel's current position with a growing factor, so it
            // closes in quickly; only x moves and y is kept.
            m_parentPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(m_parentPanel.GetComponent<RectTransform>().anchoredPosition, new Vector2(movement, m_parentPanel.GetComponent<RectTransform>().anchoredPosition.y), LerpT);
        }
        yield return null;
    }

    public void ForumClicked()
    {
	    if (!initialized)
	    {
		    return;
	    }
        // Resets every tab first, including this one's flag and bottom image, so only this tab is
        // marked once the lines below run.
        m_myForumHandler.ForumClicked();
        m_myBottomImage.SetActive(true);
        m_isClicked = true;
        m_horizontalSnap.ChangeScreenPosition();
        LerpT = 0f;
		int index = m_myForumHandler.GetIndex(m_myButtonText.text);
        m_myBounds = new Bounds(m_myTransform.InverseTransformPoint(m_ParentTransform.transform.position), new Vector2(m_myTransform.sizeDelta.x * 0.05f,m_myTransform.sizeDelta.y));
        if (!m_ParentBounds.Intersects(m_myBounds))
        {
            // Page of the button's starting x in canvas widths: with a 1000-wide canvas,
            // m_startPos 2300 gives page 2.
            int position = (int) (m_startPos / m_canvasWidth);
            if (transform.position.x <= 0)
            {
                m_startMove = position * m_canvasWidth;

                // Example: page 2, canvas 1000, step 250, index 6 gives 6 % 4 = 2, so the target x
                // is -2000 - 2 * 250 = -2500.
                StartCoroutine(Movement(-m_startMove - index % 4 * m_buttonMove));
            }
            else
            {
                // On page 0, m_startMove keeps the value from an earlier click, or 0 if there was
                // none.
                if(position > 0){

                m_startMove = (position-1) * m_canvasWidth;
                }
                StartCoroutine(Movement(-m_startMove - (index % 4 + 1) * m_buttonMove));
            }

        }
    }
}
