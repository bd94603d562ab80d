/*
 * Fills the pinned-posts carousel with one image page and one pagination dot per pinned thread,
 * reusing them across calls. Both pools only grow: on each Init, entries beyond the new count are
 * hidden, existing ones are reinitialized and missing ones are cloned from the hidden templates.
 * The scroll snap is then re-initialized and sent to page one, and each page reports its subject
 * back through OnContentChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using JsonFx.Json;

public class UITabPinnedPostHandler : MonoBehaviour
{
    [SerializeField] private HorizontalScrollSnap m_scrollSnap;
    [SerializeField] private GameObject m_ImageTemplate;
    [SerializeField] private GameObject m_paginationTemplate;
    [SerializeField] private Text m_subjectText;
    [SerializeField] private GameObject m_paginationPanel;
    [SerializeField] private GameObject m_HorizontalScrollSnapContent;
    /// <summary>
    /// This list and m_images grow together, and Init uses this list's count for both.
    /// </summary>
    private List<GameObject> m_paginations;
    private List<GameObject> m_images;
    // Use this for initialization
    public void Init(List<JsonThreadDataDecoder> pinnedData)
    {
        gameObject.SetActive(true);
        if (m_paginations == null)
        {
            m_paginations = new List<GameObject>();
            
        }
        if(m_images == null)
        {
            m_images = new List<GameObject>();
        }
        m_ImageTemplate.SetActive(false);
        m_paginationTemplate.SetActive(false);
        DeactivateIfHaveMore(pinnedData.Count);
        
        // Example: 5 pooled pairs and 3 pinned threads reuse 0..2 and hide 3..4; 6 threads then
        // reuse 0..4 and clone a sixth pair.
        for(int i=0;i<pinnedData.Count;i++)
        {
            GameObject obj;
            if(i>=m_paginations.Count)
            {
                obj = Instantiate(m_ImageTemplate);
                obj.transform.SetParent(m_HorizontalScrollSnapContent.transform);
                obj.transform.localScale = Vector3.one;
                m_images.Add(obj);
                GameObject pagination = Instantiate(m_paginationTemplate);
                pagination.transform.SetParent(m_paginationPanel.transform);
                pagination.transform.localScale = Vector3.one;
                m_paginations.Add(pagination);
                obj.SetActive(true);
                pagination.SetActive(true);
            }
            else
            {
                m_paginations[i].SetActive(true);
                m_images[i].SetActive(true);
                obj = m_images[i];
            }
            obj.GetComponent<UITabPinnedPostObject>().Init(pinnedData[i].subject, this,pinnedData[i].image,pinnedData[i].tid);
        }
        m_scrollSnap.Init(false);
        m_scrollSnap.GoToPageOne();
    }



    private void DeactivateIfHaveMore(int count)
    {
        if(count<m_paginations.Count)
        {
            for (int i=count;i<m_paginations.Count;i++)
            {
                m_paginations[i].SetActive(false);
                m_images[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by a page when the snap reaches it, to show that page's subject in the shared text.
    /// </summary>
    public void OnContentChanged(string subject)
    {
        m_subjectText.text = subject;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
