/*
 * Opens the native picker through ImagePicker and shows a path it is given in a text field.
 * UseImage later decodes the PNG saved as temp.png under the persistent data path into a sprite on
 * m_Image.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class ImagePickerIOS : MonoBehaviour {

	Texture2D texture2D;
	string imagePath;

	[SerializeField] UnityEngine.UI.Image m_imageObject;
	[SerializeField] Text m_checktext;
	[SerializeField] Text m_DebugText;
	[SerializeField] UnityEngine.UI.Image m_Image;
	string imagechosen = null;

	// Use this for initialization
	void Start () {
		imagechosen = null;
	}

	public void GetImageTrial()
	{
		   ImagePicker.ImagePickerOpen();

		m_checktext.text = imagechosen;
	}

	public void GetFilePath(string path)
	{
		m_checktext.text = path;
	}

	public void UseImage()
	{
		byte[] bytes;
		Texture2D texture2D = null;
		string temp = string.Empty;
		string tempPath = Application.persistentDataPath + "/temp.png";

			bytes = File.ReadAllBytes(tempPath);
			
			texture2D = new Texture2D(128, 128, TextureFormat.ASTC_RGBA_12x12, false);
			// LoadImage replaces the texture's size with the decoded image's, so the sprite rect
			// below uses the real image size rather than 128x128.
			texture2D.LoadImage(bytes);
			m_Image.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
	}
}
