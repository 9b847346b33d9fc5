/*
 * Runs the gacha wheel screen. Start asks the server whether today's free spin is used, which
 * decides whether the free or the gem spin is offered. That answer also picks which of two item
 * lists fills the eight wheel slots with ids, amounts, reward types and drop percentages. A spin
 * rolls a slot from the running percentage totals, tweens the board, reads the landed slot from
 * FrontSide's angle and reports it to the server, whose reply replaces the cached player's gem and
 * loyalty totals. The PlayerPrefs key SIMPAN is shared scratch that each step overwrites, so its
 * meaning depends on which step wrote it last.
 */
using System.Collections;
using System.Collections.Generic;
using Backend;
using static Backend.Models.Gacha;
using UI;
using UI.PopUp;
using UnityEngine;
using Backend.Models;
using DG.Tweening;
using Audio;
using Core;
using Utils;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scenes.Gacha
{
    public class GachaController : MonoBehaviour
    {
        private const string SCREEN_TAG = "GachaScreen";

        public GUI gui;

        public AudioClip sfxWheelClip;

        
        private Dictionary<SpinCategory, List<Backend.Models.Gacha>> gacha;
        private bool freeSpinAvailable;
        private Backend.Models.GachaSetting setting;

        public GameObject Header;

        /// <summary>
        /// Confirmation panel shown before a gem spin; its child "Quit" confirms the spin and its
        /// child "Cancel" closes the panel.
        /// </summary>
        public GameObject GatchaWarning;
        /// <summary>
        /// Gem cost of one spin, kept as the server's text and parsed again each time a gem spin
        /// starts.
        /// </summary>
        private string GemReq;
        /// <summary>
        /// Per-slot server item id and reward kind ("Gem" or "Loyalty"), filled by showGatcha_Item
        /// and indexed by the slot the wheel lands on.
        /// </summary>
        private string[] id;
        private string[] type;
        /// <summary>
        /// Per-slot prize amount labels, read back as the prize count when the wheel stops.
        /// </summary>
        public Text[] countRewardSpin;

        public GameObject[] Gem;
        public GameObject[] LoyaltyPoin;

        public RectTransform FrontSide; 
        /// <summary>
        /// persentase holds each slot's drop chance in percent; ItemPersentase holds the running
        /// totals that Spin uses as roll thresholds.
        /// </summary>
        private int[] persentase;        
        private int[] ItemPersentase;

        /// <summary>
        /// Set when the wheel stops and read by sendGatcha once its reply arrives.
        /// </summary>
        private string prizeCount;
        private string prizeType;

        public Sprite[] tutSprite;
        private int tutInt;
        public Image tut;

        public GameObject loading;

        void ShowErrorMessage(string error,string error2)
        {
            var message = PopUpManager.Add<MessagePopUp>();

            message.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error,error2);
        }

        private void Start()
        {
            // Clears the flag that Update polls, so a value left over from before cannot trigger a
            // second daily check right away.
            PlayerPrefs.SetInt("DESTROY_CON",0);
            gui.HeaderPanel.BackButton.interactable = true;
            id = new string[8];
            type = new string[8];

            // StartCoroutine runs cekDailySpin up to its first yield at once, and nothing before
            // that yield touches the slot arrays, so allocating persentase and ItemPersentase
            // after this call is still in time.
            StartCoroutine(cekDailySpin());

            persentase = new int[8];
            ItemPersentase = new int[8];

            // The tutorial shows until GatchaTut has been stored as 1.
            if (PlayerPrefs.GetInt("GatchaTut") == 1)
            {
                tut.gameObject.SetActive(false);
            }
            else
            {
                tut.gameObject.SetActive(true);
            }
            
        }

        public void NextTut()
        {
            // The tutorial has a single page: the first tap hides it and stores GatchaTut as 1 so
            // that Start skips it next time.
            tutInt += 1;
            if (tutInt == 1)
            {
                tut.gameObject.SetActive(false);
                PlayerPrefs.SetInt("GatchaTut", 1);
            }
        }

        public void OpenTut()
        {
            tutInt = 0;
            tut.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Loads the wheel's item list. tambahan is appended to the endpoint name: "_gem" for the
        /// gem list and empty for the free list. The waiting pop-up stays up until the reply
        /// arrives. The reply's count must not exceed eight, the size of the slot arrays, and each
        /// listed slot fills its id, amount label, percentage and reward icon.
        /// </summary>
        IEnumerator showGatcha_Item(string tambahan)
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

            PopUpManager.Add<WaitingPopUp>();
            string url = LinkServer.url + "gatcha_item"+tambahan;
            WWWForm form = new WWWForm();
            form.AddField("THE_KEY", LinkServer.THE_KEY);
            WWW www = new WWW(url,form.data,postHeader);
            yield return www;

            if (www.error == null)
            {
                PopUpManager.Pop();
                var N = SimpleJSON.JSON.Parse(www.text);

                for (int i = 0; i < int.Parse(N["count"]); i++)
                {
                    id[i] = N["data"][i]["id"];
                    countRewardSpin[i].text = N["data"][i]["count"];
                    persentase[i] = int.Parse(N["data"][i]["persen"]);

                    int loyalCount = 0;
                    // The loop leaves loyalCount equal to the item's type value when that value is
                    // positive, so type 1 becomes a Gem slot and any other value a Loyalty slot,
                    // with the matching icon switched on.
                    for (int j = 0; j < int.Parse(N["data"][i]["type"]); j++)
                    {
                        loyalCount += 1;
                    }
                    if (loyalCount == 1)
                    {
                        LoyaltyPoin[i].SetActive(false);
                        Gem[i].SetActive(true);
                        type[i] = "Gem";
                    }
                    else
                    {
                        Gem[i].SetActive(false);
                        LoyaltyPoin[i].SetActive(true);
                        type[i] = "Loyalty";
                    }
                }

                // Turns the percentages into running totals across all eight slots, so 10, 20 and
                // 30 give 10, 30 and 60. Slots the reply left out add their current value, which
                // is zero in a fresh array.
                for (int i = 0; i < 8; i++)
                {
                    if (i == 0)
                    {
                        ItemPersentase[i] = persentase[i];
                    }
                    else
                    {
                        ItemPersentase[i] = ItemPersentase[i - 1] + persentase[i];
                    }
                }
            }
            else
            {
                PopUpManager.Pop();
                ShowErrorMessage("Error", "Can't Connect To Server");
            }
        }

		/// <summary>
		/// Reads whether the daily free spin is used. "true" disables the free spin, fetches the
		/// gem cost and loads the gem item list. Any other value enables the free spin, blanks and
		/// disables the gem spin, and loads the regular list. Update runs this again whenever
		/// DESTROY_CON is set to 1.
		/// </summary>
		IEnumerator cekDailySpin()
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

            string url = LinkServer.url + "gatcha_daily";
            WWWForm form = new WWWForm();
            form.AddField("THE_KEY", LinkServer.THE_KEY);
            WWW www = new WWW(url,form.data,postHeader);
            yield return www;

            if (www.error == null)
            {
                var N = SimpleJSON.JSON.Parse(www.text);
                PlayerPrefs.SetString("SIMPAN", N["data"]);

                if (PlayerPrefs.GetString("SIMPAN") == "true")
                {
                    gui.FreeSpin.interactable = false;
                    StartCoroutine(cekGemGatchaSpinReq());
                    StartCoroutine(showGatcha_Item("_gem"));
                }
                else
                {
                    gui.GemsSpin.GetComponentInChildren<Text>().text = string.Empty;
                    gui.FreeSpin.interactable = true;
                    gui.GemsSpin.interactable = false;
                    StartCoroutine(showGatcha_Item(string.Empty));
                }
            }
            else
            {
                PopUpManager.Pop();
                ShowErrorMessage("Error", "Can't Connect To Server");
            }
            
        }
        
		/// <summary>
		/// Fetches the gem price of one spin and shows it on the gem button, for example "50 Gem".
		/// The price is kept in GemReq, and the button is enabled only when the cached gem balance
		/// covers it. int.Parse throws if the reply is not a whole number.
		/// </summary>
		IEnumerator cekGemGatchaSpinReq()
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

            string url = LinkServer.url + "gatcha_gem";
            WWWForm form = new WWWForm();
            form.AddField("THE_KEY", LinkServer.THE_KEY);
            WWW www = new WWW(url, form.data, postHeader);
            yield return www;

            if (www.error == null)
            {
                var N = SimpleJSON.JSON.Parse(www.text);
                PlayerPrefs.SetString("SIMPAN", N["data"]);
                gui.GemsSpin.GetComponentInChildren<Text>().text = PlayerPrefs.GetString("SIMPAN")+" Gem";
                GemReq = PlayerPrefs.GetString("SIMPAN");
                if (int.Parse(PlayerPrefs.GetString("SIMPAN")) <= JackpotFishing.Player.Gem)
                {
                    gui.GemsSpin.interactable = true;
                }
                else
                {
                    gui.GemsSpin.interactable = false;
                }
            }
            else
            {
                PopUpManager.Pop();
                ShowErrorMessage("Error", "Can't Connect To Server");
            }
        }

        /// <summary>
        /// Posts the landed slot's item id to lastURL, which is either the daily or the gem send
        /// endpoint. The reply's user id, gem and point totals replace JackpotFishing.Player,
        /// keeping the cached email, name and token. The header is then refreshed, the back button
        /// re-enabled and a congratulation pop-up shows the prize stored when the wheel stopped.
        /// </summary>
        IEnumerator sendGatcha(string IDGatcha,string lastURL)
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

            string url = LinkServer.url + lastURL;
            WWWForm form = new WWWForm();
            form.AddField("GatchaItemID", IDGatcha);
            WWW www = new WWW(url, form.data, postHeader);

            yield return www;

            if (www.error == null)
            {
                var N = SimpleJSON.JSON.Parse(www.text);
                JackpotFishing.Player = new User
                {
                    PlayerId = int.Parse(N["data"]["UserID"]),
                    Gem = int.Parse(N["data"]["GEM"]),
                    Loyalty = int.Parse(N["data"]["POIN"]),
                    Email = JackpotFishing.Player.Email,
                    Name = JackpotFishing.Player.Name,
                    Token = JackpotFishing.Player.Token
                };
                Header.GetComponent<HeaderPanel>().Refresh();
                gui.HeaderPanel.BackButton.interactable = true;
                var Message = PopUpManager.Add<CongratPopUp>();
                Message.SetTextPrize(prizeCount, prizeType, (PlayerPrefs.GetString("SIMPAN") == "true"));
            }
            else
            {
                PopUpManager.Pop();
                ShowErrorMessage("Error", "Can't Connect To Server");
            }

        }

        public void Back()
        {
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("MainMenu");
        }

        private void Awake()
        {
            Singleton<AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-general");
            gui.HeaderPanel.BackButton.onClick.AddListener(() =>
            {
                Back();
            });
            gui.FreeSpin.onClick.AddListener(() =>
            {
                Spin(true);
            });
            // A gem spin asks for confirmation first; Spin(false) runs only from the warning's
            // Quit button, through ok.
            gui.GemsSpin.onClick.AddListener(() =>
            {
                GatchaWarning.SetActive(true);
            });
            GatchaWarning.transform.Find("Quit").GetComponent<Button>().onClick.AddListener(() =>
            {
                ok();
            });
            GatchaWarning.transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
            {
                GatchaWarning.SetActive(false);
            });
        }

        private void ok()
        {
            GatchaWarning.SetActive(false);
            Spin(false);
        }

        private void Update()
        {
            if (Time.timeScale == 0)
                return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The back button is disabled while the wheel turns, so Escape cannot leave
                // mid-spin either.
                if(gui.HeaderPanel.BackButton.interactable == true)
                {
                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("MainMenu");
                }   
            }

            // DESTROY_CON acts as a one-shot flag: reading 1 clears it at once, so each setting
            // triggers exactly one daily re-check.
            if (PlayerPrefs.GetInt("DESTROY_CON") == 1)
            {
                PlayerPrefs.SetInt("DESTROY_CON", 0);
                StartCoroutine(cekDailySpin());
            }
        }

        /// <summary>
        /// Daily true is the free spin. False is a gem spin, which returns without spinning unless
        /// the cached gem balance still covers GemReq. Both spin buttons stay disabled afterwards
        /// until cekDailySpin runs again.
        /// </summary>
        private void Spin(bool Daily)
        {
            if (Daily == false)
            {
                if ((JackpotFishing.Player.Gem >= int.Parse(GemReq)))
                {

                }
                else
                {
                    return;
                }
            }
            gui.GemsSpin.interactable = false;
            gui.FreeSpin.interactable = false;

            // Random.Range with ints excludes the upper bound, so the roll is 1 to 100. The first
            // running total at or above the roll picks the bucket, and each bucket maps to a fixed
            // slot number: with totals 10 and 30, a roll of 25 picks bucket 1, which is slot 5. A
            // roll above the last total leaves slot 0.
            int persen = UnityEngine.Random.Range(1,101);
            int AngkaRandom = 0;
            if (persen <= ItemPersentase[0])
            {
                AngkaRandom = 0;
            }
            else if (persen <= ItemPersentase[1])
            {
                AngkaRandom = 5;
            }
            else if (persen <= ItemPersentase[2])
            {
                AngkaRandom = 2;
            }
            else if (persen <= ItemPersentase[3])
            {
                AngkaRandom = 7;
            }
            else if (persen <= ItemPersentase[4])
            {
                AngkaRandom = 4;
            }
            else if (persen <= ItemPersentase[5])
            {
                AngkaRandom = 1;
            }
            else if (persen <= ItemPersentase[6])
            {
                AngkaRandom = 6;
            }
            else if (persen <= ItemPersentase[7])
            {
                AngkaRandom = 3;
            }

            // The turn lasts as long as the wheel sound. It adds one full turn per whole second of
            // the clip to Sudut, and FastBeyond360 makes the tween play those full turns instead
            // of taking the shortest path.
            float waktu = sfxWheelClip.length;
            int jamWaktu = Mathf.FloorToInt(waktu);
            float perKetel = 360f / 8f;
            float Sudut = perKetel * AngkaRandom * perKetel + Random.Range(0f, perKetel);
            float sudutPutaran = (jamWaktu * 360) + Sudut;
            // Back stays locked for the whole spin and is unlocked in OnComplete.
            gui.HeaderPanel.BackButton.interactable = false;
            int index = 0;
            gui.SpinBoard.rectTransform
                .DOLocalRotate(new Vector3(0f, 0f, sudutPutaran), waktu, RotateMode.FastBeyond360)
                .SetEase(Ease.InOutSine).OnStart(() =>
                {
                    Singleton<AudioManager>.Instance.PlaySound(sfxWheelClip);
                }).OnComplete(() =>
                {
                    gui.HeaderPanel.BackButton.interactable = true;
                    // The prize comes from where FrontSide ends up, not from AngkaRandom. Its z
                    // angle, which Unity reports from 0 to 360, is split into eight 45-degree
                    // sectors, and at an exact boundary such as 90 the earlier sector wins.
                    if (FrontSide.localEulerAngles.z >= 0 && FrontSide.localEulerAngles.z <= 45)
                    {
                        index = 0;
                    }
                    else if (FrontSide.localEulerAngles.z >= 45 && FrontSide.localEulerAngles.z <= 90)
                    {
                        index = 1;
                    }
                    else if (FrontSide.localEulerAngles.z >= 90 && FrontSide.localEulerAngles.z <= 135)
                    {
                        index = 2;
                    }
                    else if (FrontSide.localEulerAngles.z >= 135 && FrontSide.localEulerAngles.z <= 180)
                    {
                        index = 3;
                    }
                    else if (FrontSide.localEulerAngles.z >= 180 && FrontSide.localEulerAngles.z <= 225)
                    {
                        index = 4;
                    }
                    else if (FrontSide.localEulerAngles.z >= 225 && FrontSide.localEulerAngles.z <= 270)
                    {
                        index = 5;
                    }
                    else if (FrontSide.localEulerAngles.z >= 270 && FrontSide.localEulerAngles.z <= 315)
                    {
                        index = 6;
                    }
                    else if (FrontSide.localEulerAngles.z >= 315 && FrontSide.localEulerAngles.z <= 360)
                    {
                        index = 7;
                    }
                    prizeCount = countRewardSpin[index].text;
                    prizeType = type[index];

                    // Loyalty prizes are also credited through TopUp with the same amount; Gem
                    // prizes are only reported through sendGatcha.
                    PlayerPrefs.SetString("SIMPAN", prizeType);
                    if(PlayerPrefs.GetString("SIMPAN") == "Gem")
                    {

                    }
                    else
                    {
                        StartCoroutine(TopUp(prizeCount));
                    }

                    // The spin kind chooses the send endpoint, so the server can tell a free spin
                    // from a paid one.
                    if (Daily == true)
                    {
                        StartCoroutine(sendGatcha(id[index], "gatcha_daily_send"));
                    }
                    else
                    {
                        StartCoroutine(sendGatcha(id[index], "gatcha_gem_send"));
                    }
                });
        }

        /// <summary>
        /// Posts the saved user id and the point amount as a form to an external rewards top-up
        /// endpoint. Success needs no further action, and a network error shows the connection
        /// message.
        /// </summary>
        IEnumerator TopUp(string poin)
        {
            string url = "http://rewards-staging.example//topup?api_secret=YOUR_API_SECRET";
            WWWForm form = new WWWForm();
            form.AddField("user_id", PlayerPrefs.GetString(LinkServer.USER_ID));
            form.AddField("poin", poin);

            WWW www = new WWW(url, form);

            yield return www;

            if (www.error == null)
            {

            }
            else
            {
                ShowErrorMessage("Error", "Can't Connect To Server");
            }
        }
    }
}
