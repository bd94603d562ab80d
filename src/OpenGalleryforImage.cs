/*
 * Lets the player add up to five photos as thumbnails in a panel. On Android, OpenGallery asks a
 * native plugin to open the picker, and LoadPNG later receives a file path. On iOS, GetImageIOS
 * reads an image already saved to persistent storage. Both paths clone the hidden image template
 * into the panel ahead of the add button, cap the texture's longer side at 1024, fit the thumbnail
 * into the template's preferred box keeping its aspect ratio, and count the image in m_numImages.
 * ControlAddButton uses that count to show the hint text and to hide the add button once five
 * images are in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using ObriTro;

public class OpenGalleryforImage : MonoBehaviour {


	#region AndroidJavaObject nativeObject;
	public AndroidJavaObject m_ajo;
	private AndroidJavaObject m_activityContext;
    public AndroidJavaClass m_intentClass;


	#endregion

	[SerializeField]private GameObject m_panelUI;
	[SerializeField]private GameObject m_imageUI;
	[SerializeField]private GameObject m_buttonUI;
    [SerializeField]private GameObject m_notifyText;

    [HideInInspector] public int m_numImages;
    [HideInInspector] public List<GameObject> m_images;

	float m_canvasHeight;
	float m_canvasWidth;

	Vector2 imageDefaultSize;

	void Start()
	{
		m_images = new List<GameObject>();
		// The template's preferred layout size is the box that every thumbnail is fitted into.
		imageDefaultSize = new Vector2(m_imageUI.GetComponent<LayoutElement>().preferredWidth, m_imageUI.GetComponent<LayoutElement>().preferredHeight);
        // Counting starts at 1 so the count doubles as the sibling index for the next image,
        // leaving index 0 for the panel's first child.
        m_numImages = 1;
		m_imageUI.SetActive(false);

	}

	void Update(){



	}

	public void OpenGallery()
	{
		m_ajo = null;

		if (m_ajo == null) {
			// The current activity is needed because the plugin call is posted to the Android UI
			// thread through runOnUiThread.
			using (AndroidJavaClass ajc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				m_activityContext = ajc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
			using (AndroidJavaClass pluginClass = new AndroidJavaClass ("com.onevcat.uniwebview.AndroidPlugin")) {
				if (pluginClass != null) {
					m_ajo = pluginClass.CallStatic<AndroidJavaObject> ("instance");
					m_activityContext.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
						m_ajo.Call("GetImage");
					}));
				}
			}
		}

	}

	public void LoadPNG(string filePath)
	{
        m_notifyText.SetActive(false);
		if (File.Exists(filePath))
		{
			StartCoroutine(GetImageFromPath(filePath));

		}
		else
		{
			Debug.LogError("IMAGE NOT FOUND");
		}
	}

	IEnumerator GetImageFromPath(string path)
	{
		Texture2D tex = null;
		WWW www = new WWW("file://" + path);
		
		yield return www;

		if (www.isDone == true){
			
			// Activating the template before cloning makes the clone start active; the template is
			// deactivated again below.
			m_imageUI.SetActive(true);
			tex = new Texture2D(128, 128, TextureFormat.ASTC_RGBA_12x12, false);
			www.LoadImageIntoTexture(tex);
			m_panelUI.transform.SetParent(transform.parent);
			GameObject tempObject = Instantiate(m_imageUI);
			m_images.Add(tempObject);
			tempObject.transform.SetParent(m_panelUI.transform);
            // The new image goes at index m_numImages and the add button right after it, so the
            // button always trails the thumbnails. The second image, for example, gets index 2 and
            // the button gets 3.
            tempObject.transform.SetSiblingIndex(m_numImages);

			tempObject.transform.localScale = Vector3.one;
			m_buttonUI.transform.SetSiblingIndex(m_numImages+1);
			m_panelUI.transform.SetParent(transform);

			Image tempImage = tempObject.transform.GetChild(0).GetComponent<Image>();
			Vector2 sizeVector = new Vector2();

			// Caps the longer side at 1024 while keeping the ratio, so a 3000x2000 photo is asked
			// for at 1024x682.
			if(tex.width>tex.height){
				if(tex.width>1024){
					TextureScale.Bilinear(tex,1024,(int)(1024f/tex.width*tex.height));
				}
			}else{
				if(tex.height>1024){
					TextureScale.Bilinear(tex,(int)(1024f/tex.height*tex.width),1024);
				}
			}

			float scalex_y = imageDefaultSize.x/imageDefaultSize.y;
			float texX_Y = 1.0f*tex.width/tex.height;

			// Fits the image to the box. With a 200x150 box (ratio 1.33) and a 1024x682 texture
			// (ratio 1.5), the width becomes 200 and the height 682*200/1024 ≈ 133.
			if(scalex_y<texX_Y){
				sizeVector.x = imageDefaultSize.x;
				sizeVector.y = tex.height * (imageDefaultSize.x/tex.width);
			}else{
				sizeVector.y = imageDefaultSize.y;
				sizeVector.x = tex.width * (imageDefaultSize.y/tex.height);
			}

			tempImage.GetComponent<RectTransform>().sizeDelta = sizeVector;
			tempImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			m_imageUI.SetActive(false);
            m_numImages++;
            // Runs after the increment, so five loaded images give a count of 6 and hide the add
            // button.
            ControlAddButton();
		}
		www.Dispose();
	}

	public void GetImageIOS(string temp)
	{
		// Always reads the fixed file temp.png in persistent storage, so that file must already
		// exist there, since File.ReadAllBytes throws if it does not.
		string link = Application.persistentDataPath+"/temp.png";
        m_notifyText.SetActive(false);
		byte[] fileData;
		Texture2D tex = null;
		m_imageUI.SetActive(true);

		fileData = File.ReadAllBytes(link);
		tex = new Texture2D(128, 128, TextureFormat.ASTC_RGBA_12x12, false);
		// LoadImage replaces the texture's size and format with those of the decoded file.
		tex.LoadImage(fileData);
		m_panelUI.transform.SetParent(transform.parent);
		GameObject tempObject = Instantiate(m_imageUI);
		m_images.Add(tempObject);
		tempObject.transform.SetParent(m_panelUI.transform);
		tempObject.transform.SetSiblingIndex(m_numImages);

		tempObject.transform.localScale = Vector3.one;
		m_buttonUI.transform.SetSiblingIndex(m_numImages+1);
		m_panelUI.transform.SetParent(transform);

		Image tempImage = tempObject.transform.GetChild(0).GetComponent<Image>();
		Vector2 sizeVector = new Vector2();

		if(tex.width>tex.height){
			if(tex.width>1024){
				TextureScale.Bilinear(tex,1024,(int)(1024f/tex.width*tex.height));
			}
		}else{
			if(tex.height>1024){
				TextureScale.Bilinear(tex,(int)(1024f/tex.height*tex.width),1024);
			}
		}

		float scalex_y = imageDefaultSize.x/imageDefaultSize.y;
		float texX_Y = 1.0f*tex.width/tex.height;

		if(scalex_y<texX_Y){
			sizeVector.x = imageDefaultSize.x;
			sizeVector.y = tex.height * (imageDefaultSize.x/tex.width);
		}else{
			sizeVector.y = imageDefaultSize.y;
			sizeVector.x = tex.width * (imageDefaultSize.y/tex.height);
		}

		tempImage.GetComponent<RectTransform>().sizeDelta = sizeVector;
        tempImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        m_imageUI.SetActive(false);
        m_numImages++;
        ControlAddButton();
	}

	public void GetMessage(string message)
	{
		m_notifyText.GetComponent<Text>().text = message;
	}

	public void ControlAddButton()
	{
        // A count of 1 means no image has been added yet, so the hint text is shown.
        if (m_numImages == 1)
        {
            m_notifyText.SetActive(true);
        }
        if (m_numImages > 5)
        {
            m_buttonUI.SetActive(false);
        }
        else
        {
            m_buttonUI.SetActive(true);
        }
	}
}
