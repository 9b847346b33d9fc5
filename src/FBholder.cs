/*
 * Drives Facebook sign-in from the login screen. It makes sure the SDK is initialised and logged
 * in, reads the user's id, first name and email, then the profile picture, then the device id, and
 * posts them to register_via_fb. The server status picks the next step: finishing a new account
 * through the username panel (updateEmailVoid then updateEmail), showing the server message, or
 * registering with tukarpoin_register and logging in through lc. Each step is an SDK callback or
 * coroutine that starts the next one.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using UI.PopUp;
using Utils;

public class FBholder : MonoBehaviour {
    public Button fb_login;
    public Button email_login;
    public Button forgot_Login;
    string email, password, phone;
    public GameObject Info;
    public LoginController lc;
    public Text FuckThisShitIamOut;
    protected string android_id;
    public GameObject UpdateUsername;
    /// <summary>
    /// Base64 PNG of the profile picture. It stays empty when the picture request fails.
    /// </summary>
    public string image = string.Empty;
    /// <summary>
    /// Facebook user id. It is also sent as the password in the register and update requests.
    /// </summary>
    public string id = "0";
    public InputField nameInput;
    public GameObject loading;

    public void KlikInit()
    {
        // FB is written as 0 here. ForceLogout calls FB.LogOut only when it reads 1. LAGI_FB stays
        // 1 until login, profile or registration fails or is cancelled.
        PlayerPrefs.SetString("FB", "0");
        PlayerPrefs.SetInt("LAGI_FB", 1);

        // FB.Init completes asynchronously, and SetInit then repeats the same logged-in check.
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                // Already logged in, so the login dialog is skipped and the profile is fetched
                // directly.
                FB.API("/me?fields=id,first_name,email", HttpMethod.GET, DealName);
            }
            else
            {
                FBLogin();
            }
        }
        else
        {
            FB.Init(SetInit, OnHideUnity);
        }
    }

    void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/me?fields=id,first_name,email", HttpMethod.GET, DealName);
        }
        else
        {
            FBLogin();
        }
    }

    void OnHideUnity(bool isGameShown)
    {

    }

    void FBLogin()
    {
        Debug.Log("FB Login");
        // The user can decline the email permission, which is why DealName treats email as
        // optional.
        var permissions = new List<string>(){ "public_profile", "email" };
        FB.LogInWithReadPermissions(permissions, AuthCallBack);
    }

    void AuthCallBack(IResult result)
    {
        // On error, the flag is reset and the top popup is replaced with an error message.
        if (result.Error != null)
        {
            PlayerPrefs.SetInt("LAGI_FB", 0);
            PopUpManager.Pop();
            MessagePopUp pop = PopUpManager.Add<MessagePopUp>();
            pop.Message.text = StringExtension.With("<color=#ff0000>{0}</color> - {1}", "Error", "Gagal login dari Facebook. Silahkan coba login lewat member login");
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                DealFBMenu(true);
            }else{
                // No error but not logged in, for example when the dialog is cancelled, so the
                // three login buttons are enabled again.
                PlayerPrefs.SetInt("LAGI_FB", 0);
                fb_login.interactable = true;
                email_login.interactable = true;
                forgot_Login.interactable = true;
            }
        }
    }

    void DealFBMenu(bool isLoggin)
    {
        if (isLoggin)
        {
            FB.API("/me?fields=id,first_name,email", HttpMethod.GET, DealName);
        }
    }

    void DealName(IResult result)
    {
        // On failure the chain stops here, and no registration request is sent.
        if (result.Error !=null){
          PlayerPrefs.SetInt("LAGI_FB", 0);
          MessagePopUp pop = PopUpManager.Add<MessagePopUp>();
          pop.Message.text = StringExtension.With("<color=#ff0000>{0}</color> - {1}", "Error", "Gagal login dari Facebook. Silahkan coba login lewat member login");
          return;
        }else{
            // The picture request continues the chain: DealPhoto, then GetDeviceID, then
            // registerViaFB, which reads the id and email set below.
            FB.API("/me/picture", HttpMethod.GET, DealPhoto);
            // this.name is the Unity object's name, so this renames the GameObject that holds the
            // component.
            this.name = result.ResultDictionary["first_name"].ToString();

            if (result.ResultDictionary.ContainsKey("email"))
            {
                email = result.ResultDictionary["email"].ToString();
            }
            else
            {
                email = string.Empty;
            }
            id = result.ResultDictionary["id"].ToString();
        }
    }
    void DealPhoto(IGraphResult result)
    {
        // A failed picture request still goes on to GetDeviceID, only without an image.
        if(string.IsNullOrEmpty(result.Error) && result.Texture != null)
        {
            // The picture is encoded as PNG and then Base64 so it can travel in a text form field.
            image = System.Convert.ToBase64String(result.Texture.EncodeToPNG());
            GetDeviceID();
        }
        else
        {
            GetDeviceID();
        }
    }

    public void Cancel()
    {
        loading.SetActive(true);
        SceneManager.LoadSceneAsync("Login");
    }

    

    // DEVICE FINGERPRINT
    void GetDeviceID()
    {
        // Uses Android Java interop to read the Settings.Secure android_id through the current
        // activity's content resolver, so this step needs an Android player.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject resolver = ca.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        android_id = secure.CallStatic<string>("getString", resolver, "android_id");
        StartCoroutine(registerViaFB());
    }

    IEnumerator registerViaFB()
    {
        // Sends fbid, email and the Base64 image. The status in the reply picks one of three
        // branches.
        string url = LinkServer.url + "register_via_fb";
        WWWForm form = new WWWForm();
        form.AddField("fbid", id);
        form.AddField("email", email);
        form.AddField("image", image);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            JSONNode N = JSON.Parse(www.text);
            // The status is written to the SIMPAN pref and read back for each comparison, so the
            // pref keeps the last status after this method ends.
            PlayerPrefs.SetString("SIMPAN",N["status"]);
            // Register means a new account that still needs a username. If email is empty, the
            // user is asked for it first.
            if (PlayerPrefs.GetString("SIMPAN") == "Register")
            {
                PopUpManager.Pop();
                if(email == string.Empty)
                {
                    EnterEmailForm enterEmail = PopUpManager.Add<EnterEmailForm>();
                    // Pressing OK with a blank field clears it and keeps the form open. A filled
                    // field closes the form, shows the info banner, disables all three login
                    // buttons and opens the username panel.
                    enterEmail.Ok.onClick.AddListener(() => {
                        email = enterEmail.Email.text;
                        if(email != string.Empty)
                        {
                            PopUpManager.Pop();
                            Info.SetActive(true);
                            Info.GetComponentInChildren<Text>().text = "Silahkan Lengkapi Data Pendaftaran Anda";
                            Info.GetComponent<Animator>().Play("Info");
                            email_login.interactable=false;
                                    forgot_Login.interactable=false;
                                    fb_login.interactable=false;
                            UpdateEmailAndPassowrd();
                        }else{
                            enterEmail.Email.text = string.Empty;
                        }
                    });
                    enterEmail.Cancel.onClick.AddListener(() => {
                        PopUpManager.Pop();
                    });
                }else{
                    Info.SetActive(true);
                    Info.GetComponentInChildren<Text>().text = "Silahkan Lengkapi Data Pendaftaran Anda";
                    email_login.interactable=false;
                    forgot_Login.interactable=false;
                    fb_login.interactable=false;
                    Info.GetComponent<Animator>().Play("Info");
                    UpdateEmailAndPassowrd();
                }
            }else if (PlayerPrefs.GetString("SIMPAN") == "Success2" || PlayerPrefs.GetString("SIMPAN") == "Fail"){
                PlayerPrefs.SetInt("LAGI_FB", 0);
                Info.SetActive(true);
                Info.GetComponentInChildren<Text>().text = N["msg"]; 
                Info.GetComponent<Animator>().Play("Info");
                
            }else{
                // Any other status is treated as an existing account. The reply's phone goes
                // through SIMPAN, and an empty one is sent as "0".
                PlayerPrefs.SetString("SIMPAN",N["data"]["phone"]);
                // The server's email replaces the Facebook one. An empty value again brings up
                // EnterEmailForm before RegisterMike runs.
                email= N["data"]["email"];

                string thePhone = string.Empty;
                if (PlayerPrefs.GetString("SIMPAN") == string.Empty)
                {
                          thePhone = "0";
                }
                else
                {
                          thePhone = PlayerPrefs.GetString("SIMPAN");
                }
                if (email == string.Empty)
                {
                       EnterEmailForm enterEmail = PopUpManager.Add<EnterEmailForm>();
                           enterEmail.Ok.onClick.AddListener(() => {
                           email = enterEmail.Email.text;
                       if(email != string.Empty)
                       {
                                PopUpManager.Pop();
                               // The lambda captures N and thePhone, so the reply's name is still
                               // available when OK is clicked.
                               StartCoroutine(RegisterMike(email, id, thePhone, N["data"]["name"]));
                       }else{
                            enterEmail.Email.text = string.Empty;
                       }
                   });
                   enterEmail.Cancel.onClick.AddListener(() => {
                       PopUpManager.Pop();
                   });
                }else{
                   StartCoroutine(RegisterMike(email, id, thePhone, N["data"]["name"]));
                }                
            }
        }else{
            PlayerPrefs.SetInt("LAGI_FB", 0);
            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "Terjadi kesalahan dalam registrasi Facebook, silahkan dicoba lagi";
            Info.GetComponent<Animator>().Play("Info");
        }
    }

    private void UpdateEmailAndPassowrd()
    {
        // Marks the pending username step: the RFB pref is 1 and lc.Verif is true until
        // updateEmailVoid accepts a name.
        PlayerPrefs.SetInt("RFB",1);
        lc.Verif = true;
        UpdateUsername.SetActive(true);
    }
  
    public void updateEmailVoid() {
        // Accepts 3 to 8 characters inclusive. "abc" and "abcdefgh" pass, while "ab" or a
        // 9-character name shows the info message and the panel stays open.
        if (nameInput.text.Length >= 3 && nameInput.text.Length <= 8 )
        {
            lc.Verif = false;
            loading.SetActive(true);
            UpdateUsername.SetActive(false);
            phone ="0";
         StartCoroutine(updateEmail(email, id, phone, nameInput.text));
        }else{
            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "USER NAME MIN 3 DAN MAX 8 KARAKTER";
            Info.GetComponent<Animator>().Play("Info");
        }
    }

    IEnumerator RegisterMike(string email, string password, string phone, string name)
    {
        // The raw form bytes are posted with a custom header dictionary, so the urlencoded
        // Content-Type is set here by hand.
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
    
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Content-Type", "application/x-www-form-urlencoded");
        string url = LinkServer.url+ "tukarpoin_register";
        WWWForm postData = new WWWForm();
                    // Callers pass the Facebook id as the password. The name fills both name and
                    // username, and jk and ttl are fixed values.
                    postData.AddField("email", email);
                    postData.AddField("password", password);
                    postData.AddField("name", name);
                    postData.AddField("username", name);
                    postData.AddField("phone_number", phone);
                    postData.AddField("jk", "M");
                    postData.AddField("ttl", "1992-01-01");

        WWW www = new WWW(url, postData.data, postHeader);
        yield return www;
        // Both outcomes call lc.LoginYa with the id field, so login continues whatever the server
        // returns.
        if (www.error == null)
        {
            lc.LoginYa(email, id, "false");
        }
        else
        {
            lc.LoginYa(email, id, "false");
        }
    }

    IEnumerator updateEmail(string email, string password, string phone, string name)
    {
        string url = LinkServer.url + "update_via_fb";
        WWWForm form = new WWWForm();
        // Sends the chosen username as FULL_NAME, with the Facebook id as both FB_ID and PASSWORD.
        form.AddField("FB_ID", id);
        form.AddField("EMAIL", email);
        form.AddField("PASSWORD", id);
        form.AddField("PHONE", phone);
        form.AddField("FULL_NAME",  name);
        form.AddField("IMAGE", image);
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            JSONNode N = JSON.Parse(www.text);
            PlayerPrefs.SetString("SIMPAN",N["status"]);
            // Success goes on to RegisterMike with the username typed into nameInput. Any other
            // status reopens the panel, sets lc.Verif back to true, hides loading and shows msg.
            if (PlayerPrefs.GetString("SIMPAN") == "Success")
            {
                StartCoroutine(RegisterMike(email, id, phone, nameInput.text));
            }else{
                lc.Verif = true;
                UpdateUsername.SetActive(true);
                loading.SetActive(false);
            
                Info.SetActive(true);
                Info.GetComponentInChildren<Text>().text = N["msg"];
                // Nothing here sets the speed back, so later Info animations on this Animator also
                // play at 0.4.
                Info.GetComponent<Animator>().speed = 0.4f;
                Info.GetComponent<Animator>().Play("Info");
            }
        }else{
            lc.Verif = true;
                UpdateUsername.SetActive(true);
                loading.SetActive(false);
            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "Terjadi kesalahan dalam update username, silahkan dicoba lagi";
            Info.GetComponent<Animator>().Play("Info");
        }
    }

    private void GotoMainMenu()
    {
        loading.SetActive(true);
        SceneManager.LoadSceneAsync("MainMenu");
    }

}
