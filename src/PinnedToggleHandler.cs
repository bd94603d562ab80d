using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PinnedToggleHandler : MonoBehaviour
{
    [SerializeField] private HorizontalScrollSnap m_horizontalSnap;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ChangePage()
    {
        // The toggle's position among its siblings is used as the page index, so toggles must be
        // ordered like the pages.
        m_horizontalSnap.ChangePage(gameObject.transform.GetSiblingIndex());
    }
}
