/*
 * Loads a web image into this Image on demand: after Init supplies a URL, Update waits until the
 * object is near the canvas bounds, then asks ImageDownloadService for the sprite, sending
 * progress to an optional text label. m_isdownloading keeps Update from starting a second request,
 * and getimage disables the component once the sprite arrives, which ends all polling.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelfDownloadingImage : MonoBehaviour 
{
	private GameObject m_parentCanvas = null;
	private Bounds myparentbounds;
	private Bounds mybounds;
	private RectTransform mytrans = null;
	[SerializeField]
	protected Text m_myDownloadText = null;
	protected float m_downloadPercentage = 0.0f;
	protected bool m_isdownloading = false;
	private string m_url = null;
	private Image m_Image = null;
	private bool m_isInitialized = false;

	public void Init(string url){

		m_parentCanvas = FindObjectOfType<Canvas>().gameObject;
		m_isdownloading = false;
		m_downloadPercentage = 0.0f;
		RectTransform rt = m_parentCanvas.GetComponent<RectTransform>();
		mytrans = GetComponent<RectTransform>();
		// The canvas bounds are captured once here, so the proximity test uses the canvas size at
		// Init time.
		myparentbounds = new Bounds(rt.transform.InverseTransformVector(rt.anchoredPosition), rt.sizeDelta);

		if (m_myDownloadText != null) {
			m_myDownloadText.enabled = true;
		}
		m_url = url;
		m_isInitialized = true;
		m_Image = GetComponent<Image>();
	}

	public void Update (){
		if (m_isInitialized && !m_isdownloading) {
			mybounds = new Bounds (mytrans.transform.InverseTransformVector (mytrans.anchoredPosition), mytrans.sizeDelta);
			// A request starts only once the squared distance from this object's world position to
			// the canvas bounds is under 10.
			if (myparentbounds.SqrDistance (transform.position) < 10f && !m_isdownloading) {
				// An empty URL shows NONE and is marked as downloading, so it is never requested.
				if (m_url != string.Empty) {
					if(m_myDownloadText == null){
						ObriTro.Service.Get<ImageDownloadService> ().CallRoutine (m_url, getimage, null);
					}else{
						ObriTro.Service.Get<ImageDownloadService> ().CallRoutine (m_url, getimage, getpercentage);
					}
					m_isdownloading = true;
				} else {
					if (m_myDownloadText != null) {
						m_myDownloadText.text = "NONE";
					}
					m_isdownloading = true;
				}
			}
		}
			
	}
			
	public void CallDownloadRetry(){
		// Set before the call so Update cannot start another request for the same URL.
		m_isdownloading = true;
		if(m_myDownloadText == null){
			ObriTro.Service.Get<ImageDownloadService>().CallRoutine(m_url, getimage, null);
		}else{
			ObriTro.Service.Get<ImageDownloadService>().CallRoutine(m_url, getimage, getpercentage);
		}
	}

	public virtual void getimage(params object[] param){
		if (m_myDownloadText != null) {
			m_myDownloadText.enabled = false;

		}
		var sprite = param[0] as Sprite;
		GetComponent<Image>().overrideSprite = sprite;
		this.enabled = false;
		m_isdownloading = false;
	}
					
	public virtual void getpercentage(params object[] param){
		if (m_isdownloading) {
			try {
				// A progress value that isn't a boxed float throws InvalidCastException, which
				// leaves the last shown percentage unchanged.
				m_downloadPercentage = (float)param [0];
				if (m_myDownloadText != null) {
					m_myDownloadText.text = ((int)m_downloadPercentage).ToString ();
				}
			} catch (System.InvalidCastException) {
				if (m_myDownloadText != null) {
				}
			}
		}
	}
}
