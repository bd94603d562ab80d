/*
 * Receives a texture through MyCallBack and shows it as an override sprite on the scene object
 * named "Image" or "Image1", depending on this object's tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Caller : MonoBehaviour {

	[SerializeField] private Image imagefield;
	private bool downloadurl;
	ImageDownloadService GM;
	public static ImageDownloadService getimage;

	public Texture2D imagename;
	public Texture2D request;

	BELRENEXAction CallBack;

	void Awake()
	{
		downloadurl = false;
		GM = ImageDownloadService.Instance;
		
	}

	void OnEnable()
	{
		// The handler is added each time the component is enabled, so after re-enabling, one
		// invoke runs it again.
		CallBack += MyCallBack;
	}

	public void MyCallBack(object[] param)
	{
		// param[0] must be a Texture2D, or the cast throws; the sprite covers the whole texture
		// with a centred pivot.
		Texture2D s = (Texture2D)param[0];
        if (tag =="Finish")
        {
            Debug.Log("I HAVE IT(finish)");
            GameObject.Find("Image").GetComponent<Image>().overrideSprite = Sprite.Create(s, new Rect(0, 0, s.width, s.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            GameObject.Find("Image1").GetComponent<Image>().overrideSprite = Sprite.Create(s, new Rect(0, 0, s.width, s.height), new Vector2(0.5f, 0.5f));
            Debug.Log("I HAVE IT(else)");
        }
	}

	public void Call()
	{
      }
	
	
	public void Call2()
	{
	}

	void Update () {
	
	}
}
