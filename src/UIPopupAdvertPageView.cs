/*
 * Builds a paged image carousel from a list of URLs. The first child of each panel serves as the
 * template and loads data[0], and every further URL gets a cloned page and pagination marker. The
 * close button moves onto the last page, and closing fades the panel before the popup is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;
using ObriTro;

public class UIPopupAdvertPageView : MonoBehaviour
{

	[SerializeField] private  GameObject paginationPanel;
	[SerializeField] private GameObject HorizontalScrollSnapContent;
	[SerializeField] private  GameObject CloseButton;
	[SerializeField] private  TweenFade tweenPanel;
	[SerializeField] private  HorizontalScrollSnap scrollSnap;
	
	private GameObject paginationTemplate;
	private GameObject imageTemplate;

	public void Init (List<string> data)
	{
		Debug.LogError(data.Count);

		GameObject paginationTemplate = paginationPanel.transform.GetChild (0).gameObject;
		GameObject imageTemplate = HorizontalScrollSnapContent.transform.GetChild (0).gameObject;

		// data needs at least one URL. With exactly one, no clones are made and the close button
		// stays where it was.
		imageTemplate.GetComponent<SelfDownloadingImage>().Init(data[0]);
		
		for (int i = 1; i < data.Count; i++) {

			GameObject pagination = Instantiate (paginationTemplate);
			pagination.transform.SetParent (paginationPanel.transform);
			pagination.transform.localScale = Vector3.one;

			GameObject newImage = Instantiate (imageTemplate);

			newImage.transform.SetParent (HorizontalScrollSnapContent.transform);
			newImage.transform.localScale = Vector3.one;
			newImage.GetComponent<SelfDownloadingImage>().Init(data[i]);

			if(i == data.Count - 1) {
						CloseButton.transform.SetParent (newImage.transform);
						CloseButton.transform.localScale = Vector3.one;
						CloseButton.transform.localPosition = new Vector2(0,400);
					}

		}

		scrollSnap.Init ();

	}

	public void onCloseButtonClicked()
	{
		// Enabling the tween starts the fade; the popup itself is closed later in onFadeDone.
		tweenPanel.enabled = true;
	}

	public void onFadeDone()
	{
		Service.Get<PopupService> ().CloseTopestPopup ();
	}
}
