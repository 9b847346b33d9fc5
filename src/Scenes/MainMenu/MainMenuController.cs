/*
 * Drives the main menu scene. On start it fills the header texts from JackpotFishing.Player,
 * enables the paid-feature buttons only for a signed-in player, and wires each button to load its
 * scene asynchronously while the loading overlay is shown. For a signed-in player it also posts a
 * generateSeason request and stores the returned session id under the SS key. The free-mode button
 * stages a GameInitData payload for the Game scene before loading it. PreloaderController,
 * declared alongside, exposes itself through a static Instance set in Awake and fills
 * JackpotFishing.FishData from the backend in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Audio;
using Backend.Models;
using Core;
using Core.Models;
using UI.PopUp;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Scenes.MainMenu
{
    public class MainMenuController : MonoBehaviour
    {
        private const string SCREEN_TAG = "MainMenuScreen";

        #region Variables

        public GUI gui;
        public GameObject info;
        public GameObject tut;
        public Text versionTxt;
        public GameObject loading;

        #endregion
        public void onCloseInfo()
        {
            info.SetActive(false);
        }
        public void onOpenInfo()
        {
            info.SetActive(true);
        }

        /// <summary>
        /// Awake runs before Start, so the background music begins before the menu is populated.
        /// </summary>
        private void Awake()
        {
            AudioManager.Instance.PlayMusic("Audio/BGM/bgm-general");
        }

        public void TutupTut()
        {
            // Start reads this flag back, so once it is set the tutorial stays hidden on later
            // visits.
            PlayerPrefs.SetInt("MainMenuTut", 1);
            tut.SetActive(false);
        }
        #region Behaviours

        private void Start()
        {
            versionTxt.text = "Version 1." + LinkServer.VERSION;
            // GetInt returns 0 for a missing key, so on a first launch the tutorial is shown.
            if (PlayerPrefs.GetInt("MainMenuTut") == 1)
            {
                tut.SetActive(false);
            }
            else
            {
                tut.SetActive(true);
            }
            var player = JackpotFishing.Player;
            // A null Player means guest mode: the name shows "Guest", both counters show zero, and
            // the buttons below are disabled.
            var isGuest = player == null;

            gui.texts.userName.text = isGuest ? "Guest" : player.Name;
            // "N0" formats with group separators and no decimals; for example, 12345 becomes
            // "12,345" under an English culture.
            gui.texts.loyalty.text = isGuest ? "0" : player.Loyalty.ToString("N0");
            gui.texts.gems.text = isGuest ? "0" : player.Gem.ToString("N0");

            gui.buttons.gacha.interactable = !isGuest;
            gui.buttons.loyalty.interactable = !isGuest;
            gui.buttons.collections.interactable = !isGuest;
            gui.buttons.tournament.interactable = !isGuest;
            gui.buttons.buyGems.interactable = !isGuest;

            // The listeners are added only in Start, which runs once per component instance, so
            // each button gets a single handler per scene load.
            gui.buttons.freeMode.onClick.AddListener(() => { GotoGame(); });
            gui.buttons.gacha.onClick.AddListener(() => {
                loading.SetActive(true);
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Gacha");
            });

            gui.buttons.loyalty.onClick.AddListener(() => {
                loading.SetActive(true);
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Point");
            });

            gui.buttons.collections.onClick.AddListener(() => {
                loading.SetActive(true);
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Collection");
            });

            gui.buttons.tournament.onClick.AddListener(() => {
                loading.SetActive(true);
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("TournamentList");
            });

            gui.buttons.buyGems.onClick.AddListener(() => {
                loading.SetActive(true);
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("GemShop");
            });

            gui.buttons.settings.onClick.AddListener(() => {
                var popup = PopUpManager.Add<SettingsPopUp>();
                popup.loading = loading;
            });

            // The request reads Player.Email, so it is started only when a player exists.
            if (!isGuest) StartCoroutine(updateDataUser());
        }

        private IEnumerator updateDataUser()
        {
            string url = LinkServer.url + "generateSeason";
            WWWForm form = new WWWForm();
            form.AddField("email", JackpotFishing.Player.Email);
            form.AddField("device_id", PlayerPrefs.GetString("DEVICE_ID"));
            form.AddField("status", "1");
            form.AddField("login_status", "1");
            form.AddField("password", PlayerPrefs.GetString("pass"));
            form.AddField("THE_KEY", LinkServer.THE_KEY);

            WWW www = new WWW(url, form);
            yield return www;
            // A transport error is ignored, and nothing is stored.
            if (www.error == null)
            {

                bool isHardware = false;
                var jsonData = SimpleJSON.JSON.Parse(www.text);
                // The loop body sets isHardware on every pass, so it ends true exactly when the
                // parsed status is 1 or more. A status of 0 or less leaves SS untouched, and
                // int.Parse throws on non-numeric text, which ends the coroutine.
                for (int i = 0; i < int.Parse(jsonData["status"]); i++)
                {
                    isHardware = true;
                }
                if (isHardware)
                {
                    PlayerPrefs.SetString("SS", jsonData["statusDetail"]["session_id"]);
                }
            }
        }

        private void GotoGame()
        {
            PlayerPrefs.SetFloat("counter", 90);
            // The payload is keyed by the name of the scene it is meant for, so it must be set
            // before the load below. Free mode carries no session and no target fish, and its room
            // name formats as " - ".
            ScenePayload.Instance.SetPayload("Game", new GameInitData
            {
                Mode = GameMode.Free,
                Session = null,
                Targets = new List<TargetFish>(),
                TimeLimit = 60,
                RoomName = $"{string.Empty} - {string.Empty}"
            });
            PlayerPrefs.SetString("isTournament", "false");

            JackpotFishing.FreeModeStatus = true;

            loading.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Game");
        }
        #endregion
        private void Update()
        {
            // Escape is ignored while timeScale is 0.
            if (Time.timeScale == 0) return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PopUpManager.Add<QuitPopUp>();
            }
        }

        public void ButtonPoto()
        {

            // Opens the Android image picker with the three literal arguments labelled inline.
            ImageAndVideoPicker.AndroidPicker.BrowseImage(
                true,//source
                1,//s_type
                1//d_type
                );
        }

        public void OpenInbox()
		{
            loading.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("UserInbox");
        }
    }
}

public class PreloaderController : MonoBehaviour
{
    void Awake()
    {
        // Instance refers to whichever PreloaderController ran Awake last, and it stays null until
        // then.
        instance = this;
    }
    void Start()
    {
        string AppId = "YOUR_ADMOB_APP_ID";
        GoogleMobileAds.Api.MobileAds.Initialize(AppId);
        // The callback clears FishData before adding the fetched list, so its contents are
        // replaced rather than appended and a repeated fetch adds no duplicates.
        Backend.ServiceAPI.GetFishData(fish =>
        {
            JackpotFishing.FishData.Clear();
            JackpotFishing.FishData.AddRange(fish);
        });
        OneSignalNotifController.Instance.GetIds();
    }
    public void GoToLogin()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
    }

    public static PreloaderController Instance { get { return instance; } }
    private static PreloaderController instance = null;
}
