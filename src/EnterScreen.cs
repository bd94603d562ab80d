/*
 * Asks the scroll view for more threads once this object comes near its parent canvas's bounds. A
 * static flag blocks repeat requests across all instances.
 */
using UnityEngine;

public class EnterScreen : MonoBehaviour {
    [SerializeField] private GameObject m_parentCanvas;
    Bounds m_parentBounds;

    [SerializeField] private GameObject m_Scrollview;
    Bounds mybounds;
    public static bool m_isGettingThreads;

    RectTransform mytrans;

    void Start () 
    {
        m_isGettingThreads = false;
        RectTransform r = m_parentCanvas.GetComponent<RectTransform>();
        mytrans = GetComponent<RectTransform>();
        // Parent bounds are computed once in Start, so later moves or resizes of the parent canvas
        // are not reflected.
        m_parentBounds = new Bounds(r.transform.InverseTransformVector(r.anchoredPosition), r.sizeDelta);
    }
	
	void Update ()
    {
        mybounds = new Bounds(mytrans.transform.InverseTransformVector(mytrans.anchoredPosition), mytrans.sizeDelta);            

        // A squared distance under 10 means a real distance under about 3.16; after the request,
        // only Start sets the flag back to false.
        if (m_parentBounds.SqrDistance(transform.position) < 10 && !m_isGettingThreads)
        {
            m_Scrollview.GetComponent<UIScrollTab>().CallMoreThread();
            m_isGettingThreads = true;
        }
    }
}
