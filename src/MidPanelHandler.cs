using UnityEngine;
using UnityEngine.UI;
using ObriTro;

/// <summary>
/// A tile's click action depends on its sibling index, not on any stored field.
/// </summary>
public class MidPanelHandler : MonoBehaviour {
	[SerializeField] GameObject m_midSubValue;
	[SerializeField] GameObject m_midSubText;

	private enum MidPanel{
		FirstMidPanel,
		SecondMidPanel,
		ThirdMidPanel,
		FourthMidPanel,
	};

	// Use this for initialization
	void Start () {
		//add listener for global
		GetComponent<Button>().onClick.AddListener(() =>
			{
				onClickButton();
			});
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//update sub value
	public void SubValue(string label)
	{
		m_midSubValue.GetComponent<Text>().text = label;
	}

	//update sub text
	public void SubText(string label)
	{
		m_midSubText.GetComponent<Text>().text = label;
	}

	void onClickButton()
	{
		// Index 3, the credits tile, has no action.
		switch(transform.GetSiblingIndex())
		{
			case (int)MidPanel.FirstMidPanel:
				FirstMidPanelAction();
				break;

			case (int)MidPanel.SecondMidPanel:
				SecondMidPanelAction();
				break;

			case (int)MidPanel.ThirdMidPanel:
				ThirdMidPanelAction();
				break;
			case (int)MidPanel.FourthMidPanel:
				break;

			default:
				break;
		}
	}

	//open pop up for my threads
	void FirstMidPanelAction()
	{
		if(!GameUtility.GetGamePlayer().is_logged_in)
		{
			Service.Get<PopupService>().LoginPopup();
		}
		else
		{
			Service.Get<PopupService>().ShowMyThreadPopup();
		}
	}

	//open pop up for my favorites
	void SecondMidPanelAction()
	{
		if(!GameUtility.GetGamePlayer().is_logged_in)
		{
			Service.Get<PopupService>().LoginPopup();
		}
		else
		{
			Service.Get<PopupService>().ShowFavoritePopup();
		}

	}

	//open pop up for my posts
	void ThirdMidPanelAction()
	{
		if(!GameUtility.GetGamePlayer().is_logged_in)
		{
			Service.Get<PopupService>().LoginPopup();
		}
		else
		{
			Service.Get<PopupService>().ShowMyPostPopup();
		}
		
	}
}
