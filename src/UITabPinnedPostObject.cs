/*
 * One page of the pinned carousel: it holds a thread's subject and id, loads its image when a URL
 * is given, tells the owning handler its subject when the snap reaches it, and opens that thread's
 * popup on click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using ObriTro;

public class UITabPinnedPostObject : HorizontalScrollSnapObject
{
    private string m_subject;
    private UITabPinnedPostHandler m_parent;
    [SerializeField] private SelfDownloadingImage m_image;
    private int m_id;

    // Use this for initialization
    public void Init(string subject, UITabPinnedPostHandler parent,string imageurl,int id)
    {
        m_subject = subject;
        m_parent = parent;
        if(imageurl != string.Empty)
        {
            m_image.Init(imageurl);
        }
        m_id = id;
    }

    public override void OnEnter()
    {
        // A page whose Init never ran has no parent and reports nothing.
        if (m_parent != null)
        {
            m_parent.OnContentChanged(m_subject);
        }
    }
    public void OnClick()
    {
        Service.Get<PopupService>().ShowThreadPopup(m_id, m_subject);
    }
}
