/*
 * Lists server items as PointListEntry rows and lets the player send a typed number of loyalty
 * points to the server. Start resets four PlayerPrefs keys and runs a coroutine that posts the
 * player id, builds one row per item and starts a banner load for each; the loading overlay stays
 * up until totalBanner counts down to zero. Transfer checks the amount, asks for confirmation and
 * posts it, and on status 1 GetLastData replaces the player record with fresh totals. PlayerPrefs
 * also carries state between methods: Update shows the info panel while LAGI_PURCHASE is 1, and
 * CloseInfo can open a stored URL.
 */
using System;
using Backend.Models;
using Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utils;
using Audio;
using UI.PopUp;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace Scenes.TournamentList
{
    /// <summary>
    /// Scene references the controller reads: the header panel, whose back button Awake wires, and
    /// Content, the parent of the list rows.
    /// </summary>
    public class GUI : MonoBehaviour
    {
        public UI.HeaderPanel HeaderPanel;
        public RectTransform Content;
    }

    public class PointController : MonoBehaviour
    {
        private const string SCREEN_TAG = "PointScreen";

        #region Variables

        public GUI gui;
        RectTransform Container;
        /// <summary>
        /// Panel forced visible by Update while LAGI_PURCHASE is 1; its child Info gets the stored
        /// text.
        /// </summary>
        public GameObject info;
        public GameObject loading;
        public InputField jumlahTF;
        public GameObject TF;
        public Text TFText;

        #endregion

        #region Behaviours

        private void Awake()
        {
            AudioManager.Instance.PlayMusic("Audio/BGM/bgm-tournament");

            // Leaving for MainMenu shows the overlay and releases unused assets before the async
            // load; Escape in Update takes the same three steps.
            gui.HeaderPanel.BackButton.onClick.AddListener(() =>
            {
                loading.SetActive(true);
                Resources.UnloadUnusedAssets();
                SceneManager.LoadSceneAsync("MainMenu");
            });
        }

        #endregion
        /// <summary>
        /// Opens a MessagePopUp reading the first text in red, a dash, then the second, e.g. a red
        /// "Error" followed by "- Can't Connect To Server".
        /// </summary>
        private void ShowErrorMessage(string error, string error2)
        {
            var popup = PopUpManager.Add<MessagePopUp>();
            popup.Message.text = $"<color=#ff0000>{error}</color> - {error2}";
        }
        private void Start()
        {
            // Resetting these keys stops a value left from an earlier visit from opening the info
            // panel at once.
            PlayerPrefs.SetInt("URL_CLICK", 0);
            PlayerPrefs.SetInt("LAGI_PURCHASE", 0);
            PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", string.Empty);
            PlayerPrefs.SetString("URL_HABIS_TRANSAKSI", string.Empty);
            StartCoroutine(getShowPointIEnumerator());
        }
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                loading.SetActive(true);
                Resources.UnloadUnusedAssets();
                SceneManager.LoadSceneAsync("MainMenu");
            }

            // Checked every frame, so the panel comes back each frame while the flag stays 1; only
            // clearing the key keeps it closed.
            if (PlayerPrefs.GetInt("LAGI_PURCHASE") == 1)
            {
                info.SetActive(true);
                info.transform.Find("Info").GetComponent<Text>().text = PlayerPrefs.GetString("LAGI_PURCHASE_TEXT");
            }
        }
        /// <summary>
        /// Both branches clear the flag and its text; a stored URL is passed to onClickBanner
        /// before it is emptied.
        /// </summary>
        public void CloseInfo()
        {
            info.SetActive(false);
            TF.SetActive(false);
            if (PlayerPrefs.GetString("URL_HABIS_TRANSAKSI") == string.Empty)
            {
                PlayerPrefs.SetInt("LAGI_PURCHASE", 0);
                PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", string.Empty);
                PlayerPrefs.SetString("URL_HABIS_TRANSAKSI", string.Empty);
            }
            else
            {
                PlayerPrefs.SetInt("LAGI_PURCHASE", 0);
                PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", string.Empty);
                onClickBanner(PlayerPrefs.GetString("URL_HABIS_TRANSAKSI"));
                PlayerPrefs.SetString("URL_HABIS_TRANSAKSI", string.Empty);
            }
        }

        public void CloseTFInfo()
        {
            PlayerPrefs.SetInt("LAGI_PURCHASE", 0);
            PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", string.Empty);
            PlayerPrefs.SetString("URL_HABIS_TRANSAKSI", string.Empty);
            TF.SetActive(false);
        }
        /// <summary>
        /// Banners still pending: set to the item count when the list arrives and lowered once per
        /// banner, success or failure; at 0 the overlay is hidden.
        /// </summary>
        protected int totalBanner;
        /// <summary>
        /// A value that parses as an integer does nothing; anything else makes int.Parse throw, and
        /// the catch opens it with Application.OpenURL, so "12" opens nothing while a web address
        /// is opened.
        /// </summary>
        public void onClickBanner(string url)
        {
            try
            {
                if (int.Parse(url) == 0)
                {
                }
            }
            catch(Exception ex) {
                Debug.LogError("HERE1 " + ex);
                Application.OpenURL(url);
            }
        }
        /// <summary>
        /// The only checks are that the text parses as an integer and does not exceed the loyalty
        /// held; with 500 points, 500 passes and 600 shows the error.
        /// </summary>
        public void Transfer()
        {
            int poinSaveServer = JackpotFishing.Player.Loyalty;
            int jumlah;
            if (int.TryParse(jumlahTF.text, out jumlah) && poinSaveServer >= jumlah)
            {
                var popup = PopUpManager.Add<ConfirmationPopup>();
                popup.SetMessage("Yakin untuk mentransfer poin?");
                // OK pops the confirmation, newest on the popup stack, before starting the
                // request, and TransferIE reads the field's text again when it posts.
                popup.Ok.onClick.AddListener(() => { PopUpManager.Pop(); StartCoroutine(TransferIE()); });
            }
            else
            {
                ShowErrorMessage("Error", "Poin tidak mencukupi");
            }
        }
        private IEnumerator TransferIE()
        {
            PopUpManager.Add<WaitingPopUp>();
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Content-Type", "application/x-www-form-urlencoded");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);
            string url = LinkServer.url + "tp_redeem";
            WWWForm form = new WWWForm();
            form.AddField("poin", jumlahTF.text);
            var www = new WWW(url, form.data, postHeader);
            yield return www;
            // Only a reply whose status field is "1", routed through the SIMPAN key, counts as
            // success; another status or a transport error shows failure in the result panel.
            if (www.error == null)
            {
                PopUpManager.Pop();
                jumlahTF.text = string.Empty;
                var jsonData = SimpleJSON.JSON.Parse(www.text);
                PlayerPrefs.SetString("SIMPAN", jsonData["status"]);
                if (PlayerPrefs.GetString("SIMPAN") == "1")
                {
                    // Success is shown only after this refresh returns, not here.
                    StartCoroutine(GetLastData(string.Empty));
                }
                else
                {
                    TF.SetActive(true);
                    TFText.text = "Transaksi Gagal";
                }
            }
            else
            {
                PopUpManager.Pop();
                TF.SetActive(true);
                TFText.text = "Fail";
            }
            www.Dispose();
        }
        /// <summary>
        /// Rebuilds the player from data.UserID, GEM and POIN, keeping email, name and token from
        /// the old record; int.Parse throws on a missing or non-numeric value, ending the coroutine
        /// before any panel shows.
        /// </summary>
        private IEnumerator GetLastData(string poin)
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);
            string url = LinkServer.url + "get_last_data";
            WWWForm form = new WWWForm();
            form.AddField("poin", poin);
            var www = new WWW(url, form.data, postHeader);
            yield return www;
            if (www.error == null)
            {
                var jsonData = SimpleJSON.JSON.Parse(www.text);
                Backend.Models.User user = new Backend.Models.User();
                user.PlayerId = int.Parse(jsonData["data"]["UserID"]);
                user.Gem = int.Parse(jsonData["data"]["GEM"]);
                user.Loyalty = int.Parse(jsonData["data"]["POIN"]);
                user.Email = JackpotFishing.Player.Email;
                user.Name = JackpotFishing.Player.Name;
                user.Token = JackpotFishing.Player.Token;
                // The shared player is replaced by a new User, so any User field not set above
                // holds its default.
                JackpotFishing.Player = user;
                TF.SetActive(true);
                TFText.text = "Transaksi Sukses";


                PlayerPrefs.SetInt("LAGI_PURCHASE", 0);
                PlayerPrefs.SetString("LAGI_PURCHASE_TEXT", string.Empty);
                PlayerPrefs.SetString("URL_HABIS_TRANSAKSI", string.Empty);
            }
            else
            {
                ShowErrorMessage("Error", "Can't Connect To Server");
            }
            www.Dispose();
        }
        private IEnumerator getShowPointIEnumerator()
        {
            PopUpManager.Add<WaitingPopUp>();
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Content-Type", "application/x-www-form-urlencoded");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);
            string url = LinkServer.url + "tp_product_list";
            WWWForm form = new WWWForm();
            form.AddField("userId", JackpotFishing.Player.PlayerId);
            var www = new WWW(url, form.data, postHeader);
            yield return www;
            if (www.error == null)
            {
                PopUpManager.Pop();
                var jsonData = SimpleJSON.JSON.Parse(www.text);
                RectTransform Container = gui.Content;
                GameObject itemPrefab = Resources.Load("Prefabs/Tournament/PointListEntry") as GameObject;
                PlayerPrefs.SetString("SIMPAN", jsonData["total"]);
                // The item count comes from the total field through the SIMPAN key and sizes both
                // the array and totalBanner; a total of 3 builds rows from data[0] to data[2] and
                // waits for three banners.
                GameObject[] newEntries = new GameObject[int.Parse(PlayerPrefs.GetString("SIMPAN"))];
                // The overlay goes up before the rows and comes down with the last banner; with a
                // total of 0 no banner runs, so the check after the loop hides it.
                loading.SetActive(true);
                totalBanner = int.Parse(PlayerPrefs.GetString("SIMPAN"));
                for (int i = 0; i < totalBanner; i++)
                {
                    newEntries[i] = Instantiate(itemPrefab);
                    newEntries[i].transform.SetParent(Container, false);
                    newEntries[i].GetComponent<PointListEntry>().PointID = jsonData["data"][i]["id"];
                    newEntries[i].GetComponent<PointListEntry>().PointTitle.text = jsonData["data"][i]["title"];
                    // The visible coin text is poin regrouped with thousands separators, e.g.
                    // 12500 becomes 12,500 under an English culture, while Poin keeps the raw
                    // string.
                    newEntries[i].GetComponent<PointListEntry>().PointCoin.text = int.Parse(jsonData["data"][i]["poin"]).ToString("N0");
                    newEntries[i].GetComponent<PointListEntry>().PointBanner = jsonData["data"][i]["banner"];
                    newEntries[i].GetComponent<PointListEntry>().PointCost = jsonData["data"][i]["cost"];
                    newEntries[i].GetComponent<PointListEntry>().Poin = jsonData["data"][i]["poin"];
                    newEntries[i].GetComponent<PointListEntry>().OnDiKlik();
                    StartCoroutine(getBanner(jsonData["data"][i]["banner"], newEntries[i]));
                }
                if (totalBanner <= 0) { loading.SetActive(false); }
            }
            else
            {
                PopUpManager.Pop();
                ShowErrorMessage("Error", "Can't Connect To Server");
            }
            www.Dispose();
        }
        /// <summary>
        /// Only when its own download succeeds does it ask TextureCache for the sprite, lowering
        /// the count in that callback; a failed download lowers it at once.
        /// </summary>
        private IEnumerator getBanner(string banner, GameObject entry)
        {
            var www = new WWW(banner);
            yield return www;
            if (www.error == null)
            {
                TextureCache.GetTexture2D(banner, (sprite) =>
                {

                    entry.GetComponent<PointListEntry>().Banner.overrideSprite = sprite;
                    totalBanner--;
                    if (totalBanner <= 0) { loading.SetActive(false); }
                });
            }
            else
            {
                totalBanner--;
                if (totalBanner <= 0) { loading.SetActive(false); }
            }
            www.Dispose();
            www = null;
        }
        /// <summary>
        /// Stores the tournament under the TournamentRoomList payload key and sets the
        /// TournamentList pref to 0, then loads that scene behind the overlay.
        /// </summary>
        public void OnTournamentClicked(Backend.Models.Tournament info)
        {
            PlayerPrefs.SetInt("TournamentList", 0);
            ScenePayload.Instance.SetPayload("TournamentRoomList", info);
            loading.SetActive(true);
            Resources.UnloadUnusedAssets();
            SceneManager.LoadSceneAsync("TournamentRoomList");
        }
    }
}
