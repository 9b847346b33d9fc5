/*
 * Drives the login screen. On the first eligible frame it picks an automatic login; otherwise it
 * opens the login, registration and password-reset popups and sends their fields to the server
 * through coroutines. sendLoginUserEmail is the hub: its status and code fields lead to the main
 * menu, re-verification of an old account, registration pre-filled from old data, ending another
 * session, or a request to update. Update, the coroutines and the button handlers share state
 * through the lagiKlik, done and Verif fields and through PlayerPrefs keys such as LAGI_FB, FB,
 * email and SIMPAN. GetLoading(true) locks every button, so paths give control back with
 * GetLoading(false), by enabling buttons directly, or by reloading the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Audio;
using Core;
using UI;

using UnityEngine.UI;

using SimpleJSON;
using UnityEngine.SceneManagement;
using UI.PopUp;
using System.Text.RegularExpressions;
using DG.Tweening;

public class LoginController : MonoBehaviour
{
    
    const string SCREEN_TAG = "LoginScreen";
    
	public UnityEngine.GUI gui;
    public GameObject buttonFB;
    public GameObject buttonMember;

    /// <summary>
    /// Filled in Start from the Android secure settings provider, then sent as DEVICE_ID with every
    /// login request.
    /// </summary>
    string android_id;

    public Button fb_login;

    public Button email_login;

    public GameObject forgot_pass;

    public GameObject Info;

    public Button forgot_button;
    
    /// <summary>
    /// Latches on the first Update that reaches the automatic-login choice, so that choice runs at
    /// most once for this instance.
    /// </summary>
    public bool done = false;

    /// <summary>
    /// Set while the player works in a popup they opened; while it is true, Update starts no
    /// automatic login. It is cleared when a request finishes or a validation fails.
    /// </summary>
    bool lagiKlik = false;

    //panel form login
	GameObject loginForm;
	GameObject regForm;
	GameObject resetForm;

    public GameObject loading;
    

    /// <summary>
    /// Order matters here: the popup backdrop and the verify button are handled even while time is
    /// paused, but Escape and the login choice are not.
    /// </summary>
    void Update() {
		try{
			// Applied every frame, so a backdrop image on any newly opened popup container is
			// hidden at once; Find returns null while no container is active.
			GameObject pop = GameObject.Find("PopUpContainer");
			if( pop != null ){
				Image img = pop.GetComponent<Image>();
				img.enabled = false;
			}
		}catch (System.Exception e){
			Debug.LogError(e);
		}

        // While Verif is set, the verify button works only for text matching EMAIL_PATTERN.
        if(Verif == true)
        {
            verifyButton.interactable = Regex.IsMatch(ReEmail.text, EMAIL_PATTERN);
        }

        if(Time.timeScale == 0){
            return;
        }

        
        if(Input.GetKeyDown(KeyCode.Escape)){
            Application.Quit();
        }

        // There is no automatic login and no login button until a notification id is stored under
        // NOTIF_ID, which every login request sends as FCM_ID.
        if (PlayerPrefs.GetString("NOTIF_ID") == string.Empty)
        {
            buttonFB.SetActive(false);
            buttonMember.SetActive(false);

            return;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;


        

        // LAGI_FB is 1 while an automatic login or a verification is under way; Start resets it to
        // 0.
        if (PlayerPrefs.GetInt("LAGI_FB") != 1)
        {
            if (lagiKlik == false)
            {
                // Order of choice: a stored FB of "1" hands off to FBholder.KlikInit, else a
                // stored email logs in again with the saved password, else the buttons are simply
                // released.
                if (PlayerPrefs.GetString("FB") == "1" && done == false)
                {
                    loading.SetActive(true);
                    done = true;
                    GetLoading(true);

                    GetComponent<FBholder>().KlikInit();
                }else if(PlayerPrefs.GetString("email") != string.Empty && done == false) {
                    done = true;
                    // Setting LAGI_FB before the request sends later frames to the else branch
                    // below, which keeps the buttons locked until the reply arrives.
                    PlayerPrefs.SetInt("LAGI_FB", 1);

                    StartCoroutine(sendLoginUserEmail(PlayerPrefs.GetString("email"), PlayerPrefs.GetString("pass"), "true"));
                }else{
                    done = true;
                    loading.SetActive(false);
                    GetLoading(false);
                }
            }
        }else{
            // Relocks the screen every frame while LAGI_FB is 1; when Verif is set, only the
            // overlay is hidden so the verification or already-login panel can be used.
            GetLoading(true);

            if (Verif == true)
            {
                loading.SetActive(false);
            }
        } 
    }

    /// <summary>
    /// Shows or hides the overlay and gives all six login-screen buttons the opposite
    /// interactability; for example, true shows the overlay and disables them.
    /// </summary>
    public void GetLoading(bool status){
        loading.SetActive(status);

        buttonFB.GetComponent<Button>().interactable = !status;
        buttonMember.GetComponent<Button>().interactable = !status;
        forgot_pass.GetComponent<Button>().interactable = !status;
        email_login.interactable = !status;
        fb_login.interactable = !status;
        forgot_button.interactable = !status;
    }


    public GameObject ReVerifikasi;
    public InputField ReEmail;
    public FBholder fbHolder;
    private string ReEmailOld;
    private string RePassword;
    private string ReUserName;
    private string RePhone;
    public bool Verif = false;
    public Text versionTxt;
    public Button verifyButton;
    private static readonly string EMAIL_PATTERN = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
    
    public Button openStoreBtn;

    public GameObject alreadyLogin;
    private string emailAlready;
    private string passAlready;

    /// <summary>
    /// Start runs before the first Update, so these resets are in place when Update first reads
    /// them. The stored email, pass and FB values are kept, so the automatic login can use them.
    /// </summary>
    void Start(){
        versionTxt.text = "Version 1." + LinkServer.VERSION;

        PlayerPrefs.SetInt("RFB", 0);
        PlayerPrefs.SetInt("LAGI_FB", 0);
        PlayerPrefs.SetInt("Normal", 0);
        PlayerPrefs.SetString("EMAIL_OLD", string.Empty);

        // Reads the Settings.Secure android_id through the Android Java bridge, using the current
        // activity's content resolver.
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
        PlayerPrefs.SetString("DEVICE_ID", android_id);
    }

	/// <summary>
	/// The overlay is activated first and the scene loads asynchronously, so the overlay stays
	/// visible while the main menu loads.
	/// </summary>
	void GotoMainMenu(){
        loading.SetActive(true);

        SceneManager.LoadSceneAsync("MainMenu");
	}
    
    public void OnNormalLoginClicked(){
        // Blocks the automatic login in Update and locks the screen buttons, then hides only the
        // overlay so the popup stays usable.
        lagiKlik = true;

        GetLoading(true);
        loading.SetActive(false);
        var loginFormPopUp = PopUpManager.Add<LoginForm>();
        loginFormPopUp.Ok.onClick.AddListener(() => {
            OnClickOKLogin();
        });
        // Registration opens as a second popup over the login form; its OK leads to
        // OnClickOKRegister and its Cancel reloads the scene.
        loginFormPopUp.Create.onClick.AddListener(() => {
            var registerForm = PopUpManager.Add<RegistrationForm>();
            registerForm.Ok.onClick.AddListener(OnClickOKRegister);
            registerForm.Cancel.onClick.AddListener(Cancel);
        });
        loginFormPopUp.Cancel.onClick.AddListener(Cancel);
    }
    
    public void OnForgot()
    {
        lagiKlik = true;
        GetLoading(true);

        loading.SetActive(false);

        var resetFormPopUp = PopUpManager.Add<ForgotPassword>();
        resetFormPopUp.Ok.onClick.AddListener(() => {
            OnReset();
        });
        resetFormPopUp.Cancel.onClick.AddListener(Cancel);
    }
    
    private void OnReset() {
        loading.SetActive(true);
        // The popup is found by its "(Clone)" instance name and is hidden rather than removed, so
        // reset_i can Pop it after the reply.
        resetForm = GameObject.Find("ForgotPassword(Clone)");
        string email = resetForm.transform.Find("Email").GetComponent<InputField>().text;

        loading.SetActive(true);
        resetForm.SetActive(false);

        StartCoroutine(reset_i(email));
    }
    
    /// <summary>
    /// Both outcomes unlock the screen and pop the reset popup. Success shows the server's msg at
    /// animation speed 0.4; failure shows a fixed text at the animator's current speed.
    /// </summary>
    IEnumerator reset_i(string email)
    {
        var url = LinkServer.url + "reset";
        var form = new WWWForm();
        form.AddField("email", email);

		WWW w = new WWW( url , form );
        yield return w;
        
		if(w.error == null){
            lagiKlik = false;

            GetLoading(false);
            PopUpManager.Pop();

            JSONNode data = JSON.Parse(w.text);

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = (string) data["msg"];
            Info.GetComponent<Animator>().Play("Info");
            Info.GetComponent<Animator>().speed = 0.4f;
		 }else{
            lagiKlik = false;

            GetLoading(false);
            PopUpManager.Pop();

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "FAIL. TRY AGAIN LATER";
            Info.GetComponent<Animator>().Play("Info");
		 }
    }

    /// <summary>
    /// Reloading the Login scene discards every popup and builds a new controller, whose Start
    /// resets the flags again.
    /// </summary>
    public void Cancel() {
		loading.SetActive(true);
        SceneManager.LoadSceneAsync("Login");
    }
    
    private void OnClickOKLogin()
    {
        loading.SetActive(true);
        loginForm = GameObject.Find("LoginForm(Clone)");

        string email = loginForm.transform.Find("Email").GetComponent<InputField>().text;
        string password = loginForm.transform.Find("Password").GetComponent<InputField>().text;

        loading.SetActive(true);
        loginForm.SetActive(false);

        // Status "true" marks an email login, which sendLoginUserEmail records as FB "0" when it
        // succeeds.
        StartCoroutine(sendLoginUserEmail(email, password, "true"));
    }

    /// <summary>
    /// Entry point for a login with a caller-chosen status; on success, any status other than
    /// "true" stores FB as "1", which steers the next automatic login to FBholder.
    /// </summary>
    public void LoginYa(string email, string password, string status){
        StartCoroutine(sendLoginUserEmail(email, password, status));
    }

    private void OnClickOKRegister()
    {
        loading.SetActive(true);
        regForm = GameObject.Find("RegistrationForm(Clone)");
        loginForm = GameObject.Find("LoginForm(Clone)");

        string email = regForm.transform.Find("Email").GetComponent<InputField>().text;
        string password = regForm.transform.Find("Password").GetComponent<InputField>().text;
        string name = regForm.transform.Find("Name").GetComponent<InputField>().text;
        string phone = regForm.transform.Find("Phone").GetComponent<InputField>().text;
        
        // User names of 3 to 8 characters pass: "ab" is rejected and "abcdefgh" accepted. A
        // rejection unlocks the buttons and leaves the form open.
        if(name.Length >= 3 && name.Length <= 8){
            loading.SetActive(true);
            regForm.SetActive(false);

            // loginForm can be null here, for example when registration came from the FromOld
            // reply after the login form was hidden. The exception is caught and logged, so
            // registration still goes ahead.
            try{
                loginForm.SetActive(false);
            }catch (System.Exception e){
                Debug.LogError(e);
            }
            
            StartCoroutine(sendRegisterUserEmail(email, password, name, phone));
        }else{
            lagiKlik = false;
            GetLoading(false);
            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "USER NAME MIN 3 AND MAX 8 CHAR";
            Info.GetComponent<Animator>().Play("Info");
        }
    }

    // For Register
    IEnumerator RegisterMike(string email, string password, string fullname, string phone, string msg)
    {
        // Runs only after the register endpoint reports Success, and posts to a second endpoint
        // with fixed jk and ttl values. Either way, the popup is popped, the login buttons are
        // enabled and the msg from the first reply is shown.
        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Content-Type", "application/x-www-form-urlencoded");

        var url = LinkServer.url + "fenmenia_register";
        var form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);
        form.AddField("name", fullname);
        form.AddField("username", fullname);
        form.AddField("phone_number", phone);
        form.AddField("jk", "L");
        form.AddField("ttl", "0000-00-00");


        var www = new WWW(url, form.data, postHeader);
        yield return www;

        if (www.error == null)
        {
            PopUpManager.Pop();
            loading.SetActive(false);
            email_login.interactable = true;
            fb_login.interactable = true;

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = msg;
            Info.GetComponent<Animator>().speed = 0.1f;
            Info.GetComponent<Animator>().Play("Info");
        }else{
            PopUpManager.Pop();
            loading.SetActive(false);
            email_login.interactable = true;
            fb_login.interactable = true;

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = msg;
            Info.GetComponent<Animator>().speed = 0.1f;
            Info.GetComponent<Animator>().Play("Info");
        }
    }

    /// <summary>
    /// Posts the stored session value with the bearer token. The main menu loads either way; only
    /// success also unlocks the buttons.
    /// </summary>
    private IEnumerator UpdateSession(){
        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

        var url = LinkServer.url + "update_session";
        var form = new WWWForm();

        form.AddField(LinkServer.SESSION, PlayerPrefs.GetString(LinkServer.SESSION));

        var www = new WWW(url, form.data, postHeader);

        yield return www;

        if (www.error == null)
        {
            lagiKlik = false;
            GetLoading(false);

			GotoMainMenu();
        }else{
            GotoMainMenu();
        }
    }


    private IEnumerator sendRegisterUserEmail(string email, string password, string fullname, string phone)
    {
        if(phone == string.Empty)
            phone = "0";


        var url = LinkServer.url + "register";
        var form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);
        // c_password repeats password. email_old is empty unless a FromOld login reply set
        // EMAIL_OLD, in which case the new account is sent together with the old address.
        form.AddField("c_password", password);
        form.AddField("name", fullname);
        form.AddField("phone", phone);
        form.AddField("hash", "12345");
        form.AddField("email_old", PlayerPrefs.GetString("EMAIL_OLD"));


        var www = new WWW(url, form);
        yield return www;

        if (www.error == null)
        {
            lagiKlik = false;
            GetLoading(false);
            
            bool simpan = false;

            JSONNode data = JSON.Parse(www.text);

            // SIMPAN serves as a scratch holder: the reply status is written to PlayerPrefs and
            // read straight back for the comparison.
            PlayerPrefs.SetString("SIMPAN", (string) data["status"]);

            if(PlayerPrefs.GetString("SIMPAN") == "Success"){
                simpan = true;
            }else{
                Info.SetActive(true);
                Info.GetComponentInChildren<Text>().text = (string) data["msg"];
                Info.GetComponent<Animator>().Play("Info");
            }

            if(simpan == true){
                if(phone == string.Empty)
                    phone = "0";


                // Only a Success status chains RegisterMike, which shows this reply's msg once the
                // second registration returns.
                StartCoroutine(RegisterMike(email, password, fullname, phone, (string) data["msg"]));
            }
        }else{
            PlayerPrefs.SetInt("LAGI_FB", 0);

            lagiKlik = false;
            GetLoading(false);
            
            PopUpManager.Pop();
            loading.SetActive(false);
            email_login.interactable = true;
            fb_login.interactable = true;
            
            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "FAIL. TRY AGAIN LATER 2";
            Info.GetComponent<Animator>().Play("Info");
        }
    }


    /// <summary>
    /// Clearing Verif ends the email check on verifyButton and lets Update show the overlay again,
    /// since LAGI_FB stays 1.
    /// </summary>
    public void SendReVerifikasi(){
        ReVerifikasi.SetActive(false);

        Verif = false;

        StartCoroutine(SendReVerifikasiIE());
    }
    
    public void CancelReVerifikasi() {
        loading.SetActive(true);
        SceneManager.LoadSceneAsync("Login");
    }

    // For Register
    IEnumerator ReRegisterMike(string email, string password, string fullname, string phone, string msg)
    {
        // Registers the new address chosen during re-verification. Resetting LAGI_FB stops Update
        // from relocking the screen each frame, and done stays true, so no automatic login
        // restarts.
        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Content-Type", "application/x-www-form-urlencoded");

        var url = LinkServer.url + "fenmenia_register";
        var form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);
        form.AddField("name", fullname);
        form.AddField("username", fullname);
        form.AddField("phone_number", phone);
        form.AddField("jk", "L");
        form.AddField("ttl", "0000-00-00");


        var www = new WWW(url, form.data, postHeader);
        yield return www;

        if (www.error == null)
        {
            lagiKlik = false;
            
            PlayerPrefs.SetInt("LAGI_FB", 0);
            
            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = msg;
            Info.GetComponent<Animator>().speed = 0.4f;
            Info.GetComponent<Animator>().Play("Info");
        }else{
            lagiKlik = false;

            PlayerPrefs.SetInt("LAGI_FB", 0);

            Debug.Log("Error Sam");
        }
    }

    

    /// <summary>
    /// Sends the old address and password kept by updatePhoto together with the new address typed
    /// in ReEmail. On success, the reply msg goes to ReRegisterMike, which registers the new
    /// address with the stored name and phone.
    /// </summary>
    private IEnumerator SendReVerifikasiIE()
    {
        var url = LinkServer.url + "verifikasi_email_old";
        var form = new WWWForm();
        
        form.AddField("email_old", ReEmailOld);
        form.AddField("email_new", ReEmail.text);
        form.AddField("password", RePassword);
        
        var www = new WWW(url, form);
        yield return www;

        if (www.error == null)
        {
            JSONNode data = JSON.Parse(www.text);
            
            StartCoroutine(ReRegisterMike(ReEmail.text, RePassword, ReUserName, RePhone, (string) data["msg"]));
        }else{
            PlayerPrefs.SetInt("LAGI_FB", 0);

            lagiKlik = false;
            GetLoading(false);

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "Fail. Something Happen";
            Info.GetComponent<Animator>().speed = 0.4f;
            Info.GetComponent<Animator>().Play("Info");
        }
    }

    /// <summary>
    /// Reached from a Verifikasi login reply. It uploads fbHolder.image for the old account, keeps
    /// the old credentials, name and phone for SendReVerifikasiIE, and opens ReVerifikasi with the
    /// old address filled in.
    /// </summary>
    IEnumerator updatePhoto(string emailOld, string passwordOld, string userNameold, string phoneOld, string pesan)
    {
        var url = LinkServer.url + "update_photo_old";
        var form = new WWWForm();
        
        form.AddField("email_old", emailOld);
        form.AddField("gambar", fbHolder.image);
        
        var www = new WWW(url, form);
        yield return www;

        if (www.error == null)
        {
            // Verif switches on the email check in Update and hides the overlay that LAGI_FB keeps
            // forcing on.
            Verif = true;
            ReEmailOld = emailOld;
            RePassword = passwordOld;

            ReVerifikasi.SetActive(true);
            ReEmail.text = emailOld;

            ReUserName = userNameold;
            RePhone = phoneOld;

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = pesan;
            Info.GetComponent<Animator>().speed = 0.4f;
            Info.GetComponent<Animator>().Play("Info");
        }else{
            PlayerPrefs.SetInt("LAGI_FB", 0);

            lagiKlik = false;
            GetLoading(false);

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "Fail. Something Happen";
            Info.GetComponent<Animator>().speed = 0.4f;
            Info.GetComponent<Animator>().Play("Info");
        }
    }


    /// <summary>
    /// Status "true" means an email login; the reply fields status, code, data and dataOld choose
    /// one of five outcomes below.
    /// </summary>
    private IEnumerator sendLoginUserEmail(string email, string password, string status)
    {
        var url = LinkServer.url + "login2";
        var form = new WWWForm();
        Debug.Log("Try Login " + email + " " + status + " " + android_id);
        form.AddField("email", email);
        form.AddField("password", password);
        form.AddField("FCM_ID", PlayerPrefs.GetString("NOTIF_ID"));

        form.AddField("DEVICE_ID", android_id);
        form.AddField("STATUS", status);
        form.AddField("version", LinkServer.VERSION);

        var www = new WWW(url, form );
        yield return www;
        
        if (www.error == null)
        {
            PlayerPrefs.SetString(LinkServer.DEVICE_ID, android_id);

            JSONNode data = JSON.Parse(www.text);

            PlayerPrefs.SetString("SIMPAN", (string) data["status"]);

            if(PlayerPrefs.GetString("SIMPAN") == "Success"){
                // The shared player record is built from data, user_data and token; int.Parse
                // throws on a non-numeric id, GEM or POIN, which ends the coroutine before the
                // menu loads.
                Core.JackpotFishing.Player = new Backend.Models.User()
                {
                    PlayerId = int.Parse((string)data["data"]["id"]),
                    Email = (string)data["data"]["email"],
                    Name = (string)data["data"]["name"],
                    Gem = int.Parse((string)data["user_data"]["GEM"]),
                    Loyalty = int.Parse((string)data["user_data"]["POIN"]),
                    Token = (string)data["token"],
                };
                
                // Update uses these saved credentials on a later launch to log in automatically.
                PlayerPrefs.SetString("email", email);
                PlayerPrefs.SetString("pass", password);

                if(status == "true"){
                    PlayerPrefs.SetString("FB", "0");
                }else{
                    PlayerPrefs.SetString("FB" , "1");
                }
                
                lagiKlik = false;
                GetLoading(false);

                GotoMainMenu();
            }else if(PlayerPrefs.GetString("SIMPAN") == "Verifikasi"){
                // Keeps the screen locked through Update while updatePhoto and the re-verification
                // run.
                PlayerPrefs.SetInt("LAGI_FB", 1);

                StartCoroutine(updatePhoto(email, password, (string) data["data"]["name"], (string) data["data"]["phone"], (string) data["msg"]));
            }else{
                lagiKlik = false;
                GetLoading(false);
                
                // Failures are told apart first by code, then by status, and each is copied into
                // SIMPAN for the comparison.
                PlayerPrefs.SetString("SIMPAN", (string) data["code"]);

                if(PlayerPrefs.GetString("SIMPAN") == "FromOld"){
                    PopUpManager.Pop();
                    loading.SetActive(false);

                    // FromOld opens registration filled in from dataOld and stores EMAIL_OLD,
                    // which sendRegisterUserEmail then sends as email_old.
                    var registerForm = PopUpManager.Add<RegistrationForm>();

                    Info.SetActive(true);
                    Info.GetComponentInChildren<Text>().text = (string) data["msg"];
                    Info.GetComponent<Animator>().speed = 0.4f;
                    Info.GetComponent<Animator>().Play("Info");

                    regForm = GameObject.Find("RegistrationForm(Clone)");

                    PlayerPrefs.SetInt("Normal", 1);
                    PlayerPrefs.SetString("EMAIL_OLD", (string) data["dataOld"]["email_old"]);

                    regForm.transform.Find("Email").GetComponent<InputField>().text = (string) data["dataOld"]["email_old"];
                    regForm.transform.Find("Name").GetComponent<InputField>().text = (string) data["dataOld"]["name"];
                    regForm.transform.Find("Phone").GetComponent<InputField>().text = (string) data["dataOld"]["phone"];

                    registerForm.Ok.onClick.AddListener(OnClickOKRegister);
                    registerForm.Cancel.onClick.AddListener(Cancel);
                }else{
                    PlayerPrefs.SetString("SIMPAN", (string) data["status"]);

                    if(PlayerPrefs.GetString("SIMPAN") == "Already Login"){
                        // Keeps the credentials so OnAlreadyLoginClick can end the other session
                        // and retry this same login.
                        PlayerPrefs.SetInt("LAGI_FB", 1);

                        Verif = true;

                        alreadyLogin.SetActive(true);
                        emailAlready = email;
                        passAlready = password;
                    }else{
                        string code = (string) data["code"];
                        Debug.Log(code);
                        // The store button is hidden on every other failure and shown for the Old
                        // Version code.
                        openStoreBtn.gameObject.SetActive(false);

                        if(code == "Old Version"){
                            openStoreBtn.gameObject.SetActive(true);
                        }


                        PlayerPrefs.SetInt("LAGI_FB", 0);

                        lagiKlik = false;
                        GetLoading(false);

                        Info.SetActive(true);
                        Info.GetComponentInChildren<Text>().text = (string) data["msg"];
                        Info.GetComponent<Animator>().speed = 0.4f;
                        Info.GetComponent<Animator>().Play("Info");
                    }
                }
            }

            
        }else{
            // A network error resets LAGI_FB, unlocks everything and pops the top popup before
            // showing a fixed message.
            PlayerPrefs.SetInt("LAGI_FB", 0);

            lagiKlik = false;
            GetLoading(false);

            PopUpManager.Pop();
            loading.SetActive(false);
            email_login.interactable = true;
            fb_login.interactable = true;
            
            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "FAIL. TRY AGAIN LATER";
            Info.GetComponent<Animator>().Play("Info");
        }
    }
    
    public void OnAlreadyLoginClick()
    {
        alreadyLogin.SetActive(false);

        Verif = false;

        StartCoroutine(OnAlreadyLoginClickIE());
    }

    /// <summary>
    /// On a Success reply, the saved credentials are sent again as an email login. Any other reply,
    /// or a network error, resets LAGI_FB, unlocks the buttons and shows a message.
    /// </summary>
    IEnumerator OnAlreadyLoginClickIE()
    {
        var url = LinkServer.url + "logout_already_login";
        var form = new WWWForm();

        form.AddField("email", emailAlready);
        form.AddField("password", passAlready);

        var www = new WWW(url, form);
        yield return www;
        
        if (www.error == null)
        {
            JSONNode data = JSON.Parse(www.text);

            PlayerPrefs.SetString("SIMPAN", (string)data["status"]);

            if(PlayerPrefs.GetString("SIMPAN") == "Success")
            {
                StartCoroutine(sendLoginUserEmail(emailAlready, passAlready, "true"));
            }
            else
            {
                PlayerPrefs.SetInt("LAGI_FB", 0);

                lagiKlik = false;
                GetLoading(false);

                Info.SetActive(true);
                Info.GetComponentInChildren<Text>().text = (string) data["msg"];
                Info.GetComponent<Animator>().speed = 0.4f;
                Info.GetComponent<Animator>().Play("Info");
            }
        }
        else
        {
            PlayerPrefs.SetInt("LAGI_FB", 0);

            lagiKlik = false;
            GetLoading(false);

            Info.SetActive(true);
            Info.GetComponentInChildren<Text>().text = "Fail. Something Happen";
            Info.GetComponent<Animator>().speed = 0.4f;
            Info.GetComponent<Animator>().Play("Info");
        }
    }

    /// <summary>
    /// Opens the store listing through Application.OpenURL; in the code above, only the Old Version
    /// reply makes this button visible.
    /// </summary>
    public void OpenStoreLink(){
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.fenmenia.jackpotfishing");
        
    }

}
