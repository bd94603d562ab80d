using UnityEngine;
using UnityEngine.UI;
using ObriTro;

/// <summary>
/// Settings panel; sliders are found by child position, so the hierarchy order must stay text
/// speed, music, effects.
/// </summary>
public class VNOptions : MonoBehaviour
{
	public GameObject m_closeButton, m_saveButton, m_defaultButton;
	Slider m_textSpdSlider, m_BGMSoundSlider, m_soundFXSlider;
	Toggle m_toggleDisplay;

	// Use this for initialization
	void Start ()
	{
		m_textSpdSlider = gameObject.transform.GetChild (0).GetChild (0).GetComponent <Slider>();
		m_textSpdSlider.value = PlayerPrefs.GetFloat ("TextSpeed");

		m_BGMSoundSlider = gameObject.transform.GetChild (0).GetChild (1).GetComponent<Slider>();
		m_BGMSoundSlider.value = PlayerPrefs.GetFloat ("BGMVolume");
		m_BGMSoundSlider.onValueChanged.AddListener(delegate {
			Service.Get<SoundService>().OnMusicVolumeChanged(m_BGMSoundSlider.value);
		});
		m_soundFXSlider = gameObject.transform.GetChild (0).GetChild (2).GetComponent<Slider>();
		m_soundFXSlider.value = PlayerPrefs.GetFloat ("SoundVolume");
		m_soundFXSlider.onValueChanged.AddListener(delegate {
			Service.Get<SoundService>().OnSFXVolumeChanged(m_soundFXSlider.value);
		});
		if (Screen.fullScreen) {
			m_toggleDisplay = GameObject.Find ("FullScreenToggle").GetComponent<Toggle> ();
			m_toggleDisplay.isOn = true;
		} else {
			m_toggleDisplay = GameObject.Find ("WindowToggle").GetComponent<Toggle> ();
			m_toggleDisplay.isOn = true;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	//adjust volume when we close the options menu (useful if user adjusted but did
	//not hit save, this snaps volume back to saved values)
	public void Close(){
		Service.Get <SoundService>().OnMusicVolumeChanged (PlayerPrefs.GetFloat ("BGMVolume"));
		Service.Get <SoundService>().OnSFXVolumeChanged (PlayerPrefs.GetFloat ("SoundVolume"));
		Destroy (gameObject);
	}

	public void SetDefault(){
		float TextSpd = 0.5f;
		float BGMSound = 0.75f;
		float SoundFX = 0.75f;
		m_textSpdSlider.value = TextSpd;
		m_BGMSoundSlider.value = BGMSound;
		m_soundFXSlider.value = SoundFX;
		m_toggleDisplay = GameObject.Find ("WindowToggle").GetComponent<Toggle> ();
		m_toggleDisplay.isOn = true;
	}

	public void SaveSettings(){
		//convert text speed into correct value
		float TextSpd = Mathf.Lerp (1.2f, 0.0f, m_textSpdSlider.value);
		PlayerPrefs.SetFloat ("TextSpeed", m_textSpdSlider.value);
		PlayerPrefs.SetFloat ("TextSpeedValue",TextSpd);

		//change volume and save
		PlayerPrefs.SetFloat ("BGMVolume", m_BGMSoundSlider.value);
		PlayerPrefs.SetFloat ("SoundVolume", m_soundFXSlider.value);

		//set correct screen mode
		m_toggleDisplay = GameObject.Find ("FullScreenToggle").GetComponent<Toggle> ();
		if (m_toggleDisplay.isOn) {
			if (!Screen.fullScreen) {
				//current mode isn't fullscreen so set to true;
				Screen.fullScreen = true;
			}
		} else {
			if (Screen.fullScreen) {
				//current mode is fullscreen so set to false;
				Screen.fullScreen = false;
			}
		}
		PlayerPrefs.Save ();
	}


}
