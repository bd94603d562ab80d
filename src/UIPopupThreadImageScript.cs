/*
 * A downloading image for thread popups. It sizes its layout height to the picture's aspect ratio
 * and shows a fallback texture when the progress value is not a float.
 */
using UnityEngine;
using ObriTro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityExtensions;
using LitJson;
using System;

public class UIPopupThreadImageScript : SelfDownloadingImage
{
	[SerializeField] private Texture2D failedTexture;
	[SerializeField] private Image m_image;
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		base.Update ();

	}

	public override void getimage (object[] param)
	{
		base.getimage (param);

		if (param== null || this == null) {

			return;
		}

		var sprite = param [0] as Sprite;
		var myImg = GetComponent<LayoutElement>();
		// Height keeps the texture's aspect at the preferred width. For example, width 600 with a
		// 1200x800 texture gives 400.
		myImg.preferredHeight = myImg.preferredWidth / sprite.texture.width * sprite.texture.height;

	}

	public override void getpercentage (object[] param)
	{
		if (m_isdownloading) {
			try {
				m_downloadPercentage = (float)param [0];
				if (m_myDownloadText != null) {
					m_myDownloadText.text = ((int)m_downloadPercentage).ToString ();
				}
			} catch (InvalidCastException) {
				if (m_myDownloadText != null) {
					m_image.overrideSprite = Sprite.Create(failedTexture, new Rect(0,0,failedTexture.width,failedTexture.height) ,new Vector2(0.5f,0.5f));
					m_myDownloadText.gameObject.SetActive (false);
				}	
			}		
		}
	}
}
