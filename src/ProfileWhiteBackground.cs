/*
 * Copies the profile parent's anchored position onto this rect in Start and in every LateUpdate.
 * LateUpdate runs after that frame's animations are applied, so the background follows the parent.
 */
using UnityEngine;

public class ProfileWhiteBackground : MonoBehaviour {
    [SerializeField] private RectTransform m_RectTransform;
    [SerializeField] private RectTransform m_ProfileParentPos;

    void Start()
    {
        m_RectTransform.anchoredPosition = m_ProfileParentPos.anchoredPosition;
    }

    void LateUpdate()
    {
        m_RectTransform.anchoredPosition = m_ProfileParentPos.anchoredPosition;
    }
}
