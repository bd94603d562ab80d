/*
 * Settings canvas actions: logout marks the player logged out, slides the canvas out and calls
 * Init on the MainControl passed to Init, which must be called first.
 */
using UnityEngine;
using ObriTro;

public class SettingsMainScript : MonoBehaviour 
{
    MainControl m_parent;

	void Start () 
    {
	
	}
	

	void Update () 
    {
	
	}

    public void Init(MainControl parent)
    {
        m_parent = parent;
    }

    public void LogoutClicked()
    {
        GameUtility.GetGamePlayer().is_logged_in = false;
        Service.Get<PopupService>().ShowToast("成功登出!");
        GetComponent<ScrollCanvasSlide>().SlideOut();
        m_parent.Init();
    }

    public void UploadPictureClicked()
    {
        Service.Get<PopupService>().ShowUploadCanvas();
        }

    }
