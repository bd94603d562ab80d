using UnityEngine;
using UnityEngine.UI;
using ObriTro;
using System.Text.RegularExpressions;
using JsonFx.Json;

/// <summary>
/// This handler is put in both the login and register handler to handle a lot of the input functions.
/// </summary>
public class RegisterInputHandler : MonoBehaviour
{
    /// <summary>
    /// The input for username
    /// </summary>
    [SerializeField]
    private InputField m_username;
    /// <summary>
    /// The input for the email
    /// </summary>
    [SerializeField]
    private InputField m_email;
    /// <summary>
    /// The input for the password
    /// </summary>
    [SerializeField]
    private InputField m_password;
    /// <summary>
    /// The image that indicates if the password is too small using red and green color
    /// </summary>
    [SerializeField]
    private Image m_passwordInfo;
    /// <summary>
    /// The image that indicates if the password matches or not
    /// </summary>
    [SerializeField]
    private Image m_confirmPasswordInfo;
    /// <summary>
    /// The image that indicates if the email is correct using red or green color.
    /// </summary>
    [SerializeField]
    private Image m_emailInfo;
    /// <summary>
    /// The input that confirms if the password is correct.
    /// </summary>
    [SerializeField]
    private InputField m_confirmPassword;
    [SerializeField]
    private ScrollCanvasSlide m_canvasSlider; //!< Reference to the canvas that this input handler is attached to.

    private string m_emailRegex; //!< The regex string that is used to check if the email follows the correct format.
    private bool m_passwordsMatch; //!< If the two password inputs matches
    private bool m_emailCorrect; //!< If the email inputted is actually a valid email.
    private bool m_passwordCorrect; //!< If the password is at least 6 characters
    private bool m_isRegister; //!< If this canvas is the register canvas.

    /// <summary>
    /// Initializes the flags for if inputs are correct.
    /// </summary>
    void Start()
    {
        // All flags start false, so registering is refused until every check handler has run at
        // least once.
        m_passwordsMatch = false;
        m_passwordCorrect = false;
        m_emailCorrect = false;
        m_isRegister = false;

        //! This is the pattern for a regular expression that checks if an email is correctly entered as xxxx@xxxx.xxx
        m_emailRegex = @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*" +
                        @"@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$";
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        //! This script checks every frame if the password input is empty. If it is then it also disables the confirm password input
        if (m_password.text == string.Empty) // If password field is empty, de-activate confirm password field.
        {
            // Clearing the confirm text as well keeps a stale confirmation from surviving after
            // the password is emptied, so it has to be retyped.
            m_confirmPassword.text = string.Empty;
            m_confirmPassword.interactable = false;
        }
        else
        {
            m_confirmPassword.interactable = true;
        }

    }

    /// <summary>
    /// This function will be attached to an OnValueChanged event trigger. It checks if the password input meets the
    /// criteria, which is at least 6 characters.
    /// </summary>
    public void CheckPassword()
    {
        m_passwordInfo.gameObject.SetActive(true);
        // Fewer than 6 characters turns the marker red and clears the flag; at exactly 6 it turns
        // green and sets it.
        if (m_password.text.Length < 6) //! This indicates that the password is too weak as it is not at least 6 characters
        {
            m_passwordInfo.color = Color.red;
            m_passwordCorrect = false;
        }
        else
        {
            m_passwordInfo.color = Color.green;
            m_passwordCorrect = true;
        }
    }

    /// <summary>
    /// This function will be attached to an OnValueChanged event trigger. It checks if the user inputted password
    /// matches the first password input.
    /// </summary>
    public void CheckConfirmPassword()
    {
        
        // The confirm marker is only updated once the first password is non-empty and long enough,
        // so m_passwordsMatch can keep its old value while the first password is too short.
        if (m_password.text != string.Empty && m_passwordCorrect)
        {
            m_confirmPasswordInfo.gameObject.SetActive(true);
            // This turns on the checker logo for cross/check indication.
            if (m_confirmPassword.text != m_password.text) //! This indicates if both passwords match
            {
                m_confirmPasswordInfo.color = Color.red;
                m_passwordsMatch = false;
            }
            else
            {
                m_confirmPasswordInfo.color = Color.green;
                m_passwordsMatch = true;
            }
        }
    }

    /// <summary>
    /// This is the function attached to the button that shows the password input, this changes the content
    /// type of the input so that it shows the password.
    /// </summary>
    public void ShowPassword()
    {
        // Only the content type is switched; nothing here switches it back to a hidden type.
        m_password.contentType = InputField.ContentType.Standard;
    }

    /// <summary>
    /// Function that is attached to an OnValueChanged event. It checks if the inputted email follows the regex expression for 
    /// validity.
    /// </summary>
    public void CheckEmail()
    {
        m_emailInfo.gameObject.SetActive(true);
        // An empty email leaves the marker colour as it was, and is not correct.
        m_emailCorrect = false;
        if (m_email.text != string.Empty) //! This checks validity based on emailRegex
        {
            if (Regex.IsMatch(m_email.text, m_emailRegex))
            {
                m_emailInfo.color = Color.green;
                m_emailCorrect = true;
            }
            else
            {
                m_emailInfo.color = Color.red;
                m_emailCorrect = false;
            } 
        }
        
    }

    /// <summary>
    /// This function is the one that calls a register to the database using the received inputs.
    /// </summary>
    public void RegisterAccount()
    {
        // Check Username
        if (m_username.text.Length < 3)
        {
            Service.Get<PopupService>().ShowToast("用户名至少需要3个字.");
            return;
        }

        // Check Email
        if (!m_emailCorrect)
        {
            Service.Get<PopupService>().ShowToast("电子邮件不符合标准.");
            return;
        }

        // Check Password
        if (!m_passwordCorrect)
        {
            Service.Get<PopupService>().ShowToast("密码至少需要6个字.");
            return;
        }
        
        // Check Confirm Password
        if (!m_passwordsMatch)
        {
            Service.Get<PopupService>().ShowToast("您输入两个密码不同.");
            return;
        }

        // The polling popup shown here is hidden again in RegisterCallback, whichever way the
        // response turns out.
        Service.Get<PopupService>().ShowPolling();

        Service.Get<ServerService>().RegisterAccount(0, m_username.text, m_email.text, m_password.text,
                                             new BELRENEXAction(RegisterCallback));

    }

    /// <summary>
    /// The login canvas's button: logs in with the typed username and password.
    /// </summary>
    public void LoginAccount()
    {
        Service.Get<PopupService>().ShowPolling();
        Service.Get<ServerService>().LoginAccount(0, m_username.text, m_password.text, new BELRENEXAction(LoginCallback));
    }

    /// <summary>
    /// On success the player takes the reply as logged in, the canvas closes and the profile is refreshed.
    /// </summary>
    public void LoginCallback(object[] param)
    {
        HttpResponse httpResponse = (HttpResponse)param[0];
        Service.Get<PopupService>().HidePolling();
        if (!httpResponse.IsSuccess())
        {
            Service.Get<PopupService>().ShowToast(httpResponse.Status == StatusCode.USER_PASSWORD_MISMATCH ? "用户名或密码错误." : "发生错误!");
            return;
        }
        GameUtility.GetGamePlayer().processServerResponseLogin(JsonReader.Deserialize<LoginResponse>(httpResponse.GetDecodedResponse()));
        Service.Get<PopupService>().ShowToast("成功登入!");
        MoveOutRegisterCanvas();
        if (MainControl.Instance != null)
        {
            MainControl.Instance.Init();
        }
    }

    /// <summary>
    /// This function is to animate the UI canvas to the right pivot point, in this case the left side of the canvas is
    /// brought in into the visible canvas.
    /// </summary>
    public void MoveOutRegisterCanvas()
    {
        m_canvasSlider.SlideOut();
    }

    /// <summary>
    /// The callback event for when the net server service receives a response from the server regarding whether they have registered succesfully
    /// </summary>
    /// <param name="param">The received parameter from the net service event</param>
    public void RegisterCallback(object[] param)
    {
        // The first callback parameter is taken to be the HttpResponse; the cast throws if it is
        // anything else.
        HttpResponse httpResponse = (HttpResponse)param[0];

        Service.Get<PopupService>().HidePolling();

        if(httpResponse.IsSuccess())
        {
            Service.Get<PopupService>().ShowToast("注册成功!");
            // This preference flag is written only after a successful register.
            PlayerPrefs.SetInt("hadLoggedInOrRegistered", 1);
            MoveOutRegisterCanvas();
        }
        else
        {
            switch (httpResponse.Status)
            {
                // Only a duplicate username gets its own message; every other failure status
                // shares the generic toast.
                case StatusCode.USERNAME_ALREADY_EXISTS:
                    Service.Get<PopupService>().ShowToast("用户名已被别人使用了,请输入别的.");
                    break;

                default:
                    Service.Get<PopupService>().ShowToast("发生错误!");
                    break;
            }
        }
    }
}
