/*
 * Runs a tournament room detail screen. Start fills the title and schedule, then starts a loop
 * that posts to the room detail endpoint every five seconds; each reply refreshes the prize rows,
 * the registration text and whether Enter can be clicked. Entering either calls Register directly
 * or opens a terms panel. That panel's confirm path either registers at once or, for the stored
 * TournamentID "1", loads a rewarded ad whose reward triggers Register. The Register reply decides
 * between the Game scene, a result scene and an error popup. The coroutines share state through
 * PlayerPrefs keys such as "FOR_C" and "FOR_D", which each reply overwrites, and through the prize
 * and contentType fields that the tab buttons set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Backend.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Core;
using Core.Models;
using UI;
using UI.PopUp;
using UnityEngine.UI;
using Utils;
using SimpleJSON;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing.Security;
using UnityEngine.Advertisements;

public class DetailRoomFree : MonoBehaviour
{
    private const string SCREEN_TAG = "Detail";

    /// <summary>
    /// Parent for the prize rows that Detail builds or reuses; it is active only while the prize
    /// tab is selected.
    /// </summary>
    public GameObject contentPrize;

    /// <summary>
    /// Parent for the leaderboard rows built by the Leaderboard coroutine.
    /// </summary>
    public GameObject contentLeaderboard;

    /// <summary>
    /// Each tab has a Down and an Up object. The click handlers keep one of each pair active:
    /// PrizeUp with LeaderboardDown on the prize tab, and PrizeDown with LeaderboardUp on the
    /// leaderboard tab.
    /// </summary>
    public GameObject ButtonPrizeDown;

    public GameObject ButtonLeaderboardDown;

    public GameObject ButtonPrizeUp;

    public GameObject ButtonLeaderboardUp;

    public GameObject ScrollPrize;

    public GameObject ScrollLeader;

    public Text namaRoom;

    public Text timeNya;

    public Text InfoRoom;

    public Text InfoRegister;

    public Button Enter;

    /// <summary>
    /// Shows the waktu_sekarang field of each detail reply after a fixed label.
    /// </summary>
    public Text waktuServer;

    /// <summary>
    /// Terms panel used when the stored TournamentID is not "1"; OnEnter writes the gem cost into
    /// it before showing it.
    /// </summary>
    public GameObject term2;

    /// <summary>
    /// Values for contentType. Detail re-fetches the leaderboard on its poll only while contentType
    /// is LEADERBOARD, and the field starts at 0, which is PRIZE.
    /// </summary>
    private const byte LEADERBOARD = 1;

    private const byte PRIZE = 0;

    /// <summary>
    /// True while the prize tab is selected. Detail rebuilds prize rows only when it is true, and
    /// the Leaderboard coroutine uses it to choose between refreshing rows on every call and
    /// filling them once.
    /// </summary>
    private bool prize = true;

    private byte contentType;

    /// <summary>
    /// GoogleMobileAds rewarded video singleton. Start subscribes three handlers and OnDestroy
    /// removes the same three, so the singleton stops calling into a destroyed screen.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideoAd;

    /// <summary>
    /// Unity Ads path, reached when the Google rewarded ad fails to load. It shows the
    /// "rewardedVideo" placement only if Advertisement.IsReady, and HandleShowResult acts on the
    /// outcome.
    /// </summary>
    public void ShowAd()
    {
        if(Advertisement.IsReady())
        {
            // The WaitingPopUp is added and popped straight away.
            PopUpManager.Add<WaitingPopUp>();
            PopUpManager.Pop();

            // resultCallback hands the playback outcome to HandleShowResult.
            ShowOptions options = new ShowOptions() { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }

        Debug.Log("Ad is not ready");

    }

    /// <summary>
    /// Only a finished view registers the player. A skipped view does nothing, and a failed one
    /// opens a message popup with a red error label.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        Debug.Log("HandleShowResult " + result);

        switch(result)
        {
            case ShowResult.Finished:
                StartCoroutine(Register());

                
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                var msg = PopUpManager.Add<MessagePopUp>();
                msg.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", "No advertisement available at the moment.");
                break;
        }
    }

    

    /// <summary>
    /// Switches to the prize tab without sending a request; the next Detail poll fills the rows
    /// because prize becomes true.
    /// </summary>
    public void OnButtonPrizeDownClick()
    {
        contentType = PRIZE;

        ButtonPrizeDown.SetActive(false);
        ButtonPrizeUp.SetActive(true);
        ButtonLeaderboardDown.SetActive(true);
        ButtonLeaderboardUp.SetActive(false);

        contentPrize.SetActive(true);
        contentLeaderboard.SetActive(false);

        ScrollPrize.SetActive(true);
        ScrollLeader.SetActive(false);

        prize = true;
    }

    /// <summary>
    /// Switches to the leaderboard tab and fetches it at once. The loading overlay shown here is
    /// hidden by the Leaderboard coroutine as soon as its request returns, whether or not the
    /// request failed.
    /// </summary>
    public void OnButtonLeaderboardDownClick()
    {
        contentType = LEADERBOARD;

        ShowLoading(true);
        // The coroutine runs only up to its request yield here, so prize, set false below, is
        // already false when the reply is read; that selects the refresh-every-call branch.
        StartCoroutine(Leaderboard());

        ButtonPrizeDown.SetActive(true);
        ButtonPrizeUp.SetActive(false);
        ButtonLeaderboardDown.SetActive(false);
        ButtonLeaderboardUp.SetActive(true);

        contentPrize.SetActive(false);
        contentLeaderboard.SetActive(true);

        ScrollPrize.SetActive(false);
        ScrollLeader.SetActive(true);
        prize = false;

    }

    /// <summary>
    /// Returns to the room list with a Tournament payload built from the current detail. If
    /// TournamentID does not parse as an int, int.Parse throws and the catch loads the tournament
    /// list instead.
    /// </summary>
    public void OnBack()
    {
        try
        {
            Tournament t = new Tournament();
            t.Id = int.Parse(JackpotFishing.detailGame.TournamentID);
            t.Name = JackpotFishing.detailGame.RoomName;
            t.GemReq = 20;
            t.TimeLimit = 20;
            // Stored under the same key as the name of the scene loaded next.
            Singleton<ScenePayload>.Instance.SetPayload<Tournament>("TournamentRoomList", t);
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("TournamentRoomList");

        }catch(Exception e)
        {
            Debug.LogError(e);
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("TournamentList");
        }

    }


    // Use this for initialization
    public void Start()
    {

        // Clears the persisted ad flag so Update does not show an ad requested on an earlier
        // visit.
        PlayerPrefs.SetInt("IKLAN", 0);

        this.rewardBasedVideoAd = RewardBasedVideoAd.Instance;
        rewardBasedVideoAd.OnAdClosed += this.HandleRewardBasedVideoClosed;
        rewardBasedVideoAd.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideoAd.OnAdRewarded += this.HandleRewardBasedVideoRewarded;

        namaRoom.text = JackpotFishing.detailGame.RoomName;
        // TimeEnd shown here is later overwritten by the time_end field of each detail reply, but
        // this text is not rebuilt.
        timeNya.text = "Time : " + JackpotFishing.detailGame.ScheduleDate + ", " + JackpotFishing.detailGame.TimeStart + " - " + JackpotFishing.detailGame.TimeEnd;

		// Starts the five-second detail poll.
		StartCoroutine(onCoroutine());
    }

    public void OnDestroy()
    {
        Debug.Log("On Destroy is called");
        rewardBasedVideoAd.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        rewardBasedVideoAd.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideoAd.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
    }

	/// <summary>
	/// Starts a new Detail request every five seconds without waiting for the previous one, so
	/// replies can overlap. The loop lasts until this behaviour's coroutines are stopped, for
	/// example when it is destroyed.
	/// </summary>
	IEnumerator onCoroutine()
	{
		while (true)
		{
			StartCoroutine(Detail());
			yield return new WaitForSeconds(5);
		}
	}

	/// <summary>
	/// Posts the room id and stored device id with the bearer token, then applies the reply to the
	/// UI. A network error skips the whole update, and the next poll tries again.
	/// </summary>
	IEnumerator Detail()
    {
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
       
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

        string url = LinkServer.url + "tournament_room_detail";
        WWWForm form = new WWWForm();
        form.AddField(LinkServer.ROOM_ID, JackpotFishing.detailGame.RoomID);
        form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));

        WWW www = new WWW(url, form.data, postHeader);

        yield return www;

        if (www.error == null)
        {
            var N = JSON.Parse(www.text);

            // The status goes through the SIMPAN key; "LOGOUT" calls ForceLogout and skips every
            // UI update below.
            PlayerPrefs.SetString("SIMPAN", (string)N["status"]);

            if (PlayerPrefs.GetString("SIMPAN") == "LOGOUT")
            {
                ForceLogout.Go();
            }
            else
            {
                // Reads FOR_C and FOR_D as left by the previous reply or by Register, before this
                // reply overwrites them. An ended room's leaderboard is therefore re-fetched on
                // each poll while that tab is open and the player is registered.
                if(contentType == LEADERBOARD && PlayerPrefs.GetString("FOR_C") == "Sudah Berakhir" && PlayerPrefs.GetString("FOR_D") == "1")
                {
                    StartCoroutine(Leaderboard());
                }

                // Loaded from Resources on every poll; it is instantiated only when no row with
                // the expected name is found.
                Champion pChampionEntry = Resources.Load<Champion>("Prefabs/Tournament/Champion");

                // FOR_C holds time_end only briefly; the same key is set to the catatan note
                // further down.
                PlayerPrefs.SetString("FOR_C", (string)N["data"]["time_end"]);
                JackpotFishing.detailGame.TimeEnd = PlayerPrefs.GetString("FOR_C");
                // Int32.Parse throws on a missing or non-numeric gem_required, which ends this
                // coroutine before the rest of the UI updates.
                PlayerPrefs.SetInt("GEM_REQUIRED", Int32.Parse((string)N["data"]["gem_required"]));

                waktuServer.text = "Waktu Server : " + (string)N["data"]["waktu_sekarang"];

                // "0" means not registered; any other value is shown as registered.
                PlayerPrefs.SetString("FOR_D", (string)N["data"]["register"]);
                if (PlayerPrefs.GetString("FOR_D") == "0")
                {

                    InfoRegister.text = "Belum Register";
                }
                else
                {
                    InfoRegister.text = "Sudah Register";
                }

                if(prize)
                {

                    // With the stored TournamentID "1", rows come from data_champion, as many as
                    // count_champion; otherwise four fixed rows come from Prize_1 to Prize_4 of
                    // data_room.
                    if(PlayerPrefs.GetString("TournamentID") == "1")
                    {

                        // Rows are named champion0, champion1 and so on, so GameObject.Find reuses
                        // them on later polls. For example, a count_champion of 3 yields champion0
                        // to champion2, labelled Prize 1 to Prize 3. The count is parsed again on
                        // every iteration.
                        for (int i = 0; i < Int32.Parse((string)N["data"]["count_champion"]); i++)
                        {

                           

                                if (GameObject.Find("champion" + i.ToString()))
                                {
                                    Champion champion = GameObject.Find("champion" + i.ToString()).GetComponent<Champion>();
                                    champion.name = "champion" + i.ToString();
                                    champion.prize.text = "Prize " + (i + 1).ToString();
                                    // The value is "Rp. " followed by the pulse field of the entry
                                    // at the same index.
                                    champion.value.text = "Rp. " + (string)N["data"]["data_champion"][i]["pulse"];

                                    // Passing false keeps the prefab's local layout under the new
                                    // parent instead of keeping its world position.
                                    champion.transform.SetParent(contentPrize.transform, false);

                                }
                                else
                                {
                                    Champion champion = Instantiate(pChampionEntry);
                                    champion.name = "champion" + i.ToString();
                                    champion.prize.text = "Prize " + (i + 1).ToString();
                                    champion.value.text = "Rp. " + (string)N["data"]["data_champion"][i]["pulse"];

                                    champion.transform.SetParent(contentPrize.transform, false);

                                }

                        }

                    }else
                    {
                        // This branch names rows champion1 to champion4, counting from one, unlike
                        // the zero-based loop above.
                        if (GameObject.Find("champion" + 1))
                        {
                            Champion champion = GameObject.Find("champion" + 1).GetComponent<Champion>();
                            champion.name = "champion" + 1;
                            champion.prize.text = "Prize " + (1).ToString();
                            // The data_room prize text is shown as received, with no currency
                            // prefix.
                            champion.value.text = (string)N["data"]["data_room"]["Prize_1"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }
                        else
                        {
                            Champion champion = Instantiate(pChampionEntry);
                            champion.name = "champion" + 1;
                            champion.prize.text = "Prize " + (1).ToString();
                            champion.value.text = (string)N["data"]["data_room"]["Prize_1"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }

                        if (GameObject.Find("champion" + 2))
                        {
                            Champion champion = GameObject.Find("champion" + 2).GetComponent<Champion>();
                            champion.name = "champion" + 2;
                            champion.prize.text = "Prize " + (2).ToString();
                            champion.value.text = (string)N["data"]["data_room"]["Prize_2"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }
                        else
                        {
                            Champion champion = Instantiate(pChampionEntry);
                            champion.name = "champion" + 2;
                            champion.prize.text = "Prize " + (2).ToString();
                            champion.value.text = (string)N["data"]["data_room"]["Prize_2"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }

                        if (GameObject.Find("champion" + 3))
                        {
                            Champion champion = GameObject.Find("champion" + 3).GetComponent<Champion>();
                            champion.name = "champion" + 3;
                            champion.prize.text = "Prize " + (3).ToString();
                            champion.value.text = (string)N["data"]["data_room"]["Prize_3"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }
                        else
                        {
                            Champion champion = Instantiate(pChampionEntry);
                            champion.name = "champion" + 3;
                            champion.prize.text = "Prize " + (3).ToString();
                            champion.value.text = (string)N["data"]["data_room"]["Prize_3"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }

                        if (GameObject.Find("champion" + 4))
                        {
                            Champion champion = GameObject.Find("champion" + 4).GetComponent<Champion>();
                            champion.name = "champion" + 4;
                            // The fourth row is labelled "Partisipan" instead of a prize rank.
                            champion.prize.text = "Partisipan";
                            champion.value.text = (string)N["data"]["data_room"]["Prize_4"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }
                        else
                        {
                            Champion champion = Instantiate(pChampionEntry);
                            champion.name = "champion" + 4;
                            champion.prize.text = "Partisipan";
                            champion.value.text = (string)N["data"]["data_room"]["Prize_4"];

                            champion.transform.SetParent(contentPrize.transform, false);

                        }
                    }
                    
                }

                // FOR_C now holds the catatan note. It drives the Enter state below and the
                // leaderboard check on the next poll.
                PlayerPrefs.SetString("FOR_C", (string)N["data"]["catatan"]);

                InfoRoom.text = PlayerPrefs.GetString("FOR_C");

                // The cases are tested in order. Ended and registered enables Enter as a status
                // check. Ended and not registered disables it. Not registered otherwise depends on
                // gems. "Sedang Berlangsung" while registered enables it. Anything else disables
                // it.
                if (PlayerPrefs.GetString("FOR_C") == "Sudah Berakhir" && PlayerPrefs.GetString("FOR_D") == "1")
                {
                    InfoRoom.color = Color.red;
                    InfoRegister.text = "Cek Status";
                    Enter.interactable = true;
                }
                else if (PlayerPrefs.GetString("FOR_C") == "Sudah Berakhir" && PlayerPrefs.GetString("FOR_D") == "0")
                {
                    InfoRoom.color = Color.red;
                    Enter.interactable = false;
                }
                else if (PlayerPrefs.GetString("FOR_D") == "0")
                {
                    // For example, with GEM_REQUIRED 20, a player with 20 gems can enter, while
                    // one with 15 sees "Gem Tidak Mencukupi" and a disabled button.
                    if (PlayerPrefs.GetInt("GEM_REQUIRED") <= JackpotFishing.Player.Gem)
                    {
                        Enter.interactable = true;
                    }
                    else
                    {
                        InfoRoom.text = "Gem Tidak Mencukupi";
                        InfoRoom.color = Color.red;
                        InfoRegister.color = Color.grey;
                        Enter.interactable = false;
                    }


                }
                else if (PlayerPrefs.GetString("FOR_C") == "Sedang Berlangsung")
                {
                    Enter.interactable = true;
                    InfoRegister.color = Color.yellow;
                }
                else
                {
                    InfoRegister.color = Color.grey;
                    Enter.interactable = false;
                }
            }

        }

    }

    /// <summary>
    /// Posts a registration for the room and acts on the reply. A waiting popup is added first, and
    /// every outcome pops it once, including a network error.
    /// </summary>
    IEnumerator Register()
    {

        PopUpManager.Add<WaitingPopUp>();

        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

        string url = LinkServer.url + "tournament_room_register";
        WWWForm form = new WWWForm();
        form.AddField(LinkServer.ROOM_ID, JackpotFishing.detailGame.RoomID);

        WWW www = new WWW(url, form.data, postHeader);

        yield return www;

        if (www.error == null)
        {
            var N = JSON.Parse(www.text);

            // FOR_D now holds "success" or "fail" in place of the registered flag that Detail
            // stores; the next Detail poll overwrites it again.
            PlayerPrefs.SetString("FOR_D", (string)N["data"]["status"]);

            if (PlayerPrefs.GetString("FOR_D") == "success")
            {

                Enter.interactable = true;
                InfoRegister.text = "Sudah Register";
                // Replaces the player with the id, gems and loyalty from data_player and keeps the
                // email, name and token. Each Int32.Parse throws if its field is missing or not
                // numeric.
                JackpotFishing.Player = new User
                {
                    PlayerId = Int32.Parse(((string)N["data_player"]["UserID"])),
                    Gem = Int32.Parse((string)N["data_player"]["GEM"]),
                    Loyalty = Int32.Parse((string)N["data_player"]["POIN"]),
                    Email = JackpotFishing.Player.Email,
                    Name = JackpotFishing.Player.Name,
                    Token = JackpotFishing.Player.Token
                };
                PopUpManager.Pop();

                // FOR_C now holds the up field, which selects the scene to load.
                PlayerPrefs.SetString("FOR_C", (string)N["data"]["up"]);

                if (PlayerPrefs.GetString("FOR_C") == "Berlangsung")
                {
                    var targets = new List<TargetFish>();

                    // The same Game payload is built in the fail branch when the player is already
                    // registered.
                    Singleton<ScenePayload>.Instance.SetPayload<GameInitData>("Game", new GameInitData
                    {
                        Mode = GameMode.Tournament,
                        Session = null,
                        Targets = targets,
                        TimeLimit = 60f,
                        RoomName = "{0} - {1}".With(string.Empty, string.Empty)
                    });
                    
                    PlayerPrefs.SetString("isTournament", "true");

                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("Game");
                }
                else if(PlayerPrefs.GetString("FOR_C") == "Sudah Berakhir" && PlayerPrefs.GetString("FOR_D") == "success")
                {
                    // Chooses the result scene by detailGame.TournamentID, whereas Detail and
                    // OnEnter read the TournamentID PlayerPrefs key.
                    if(JackpotFishing.detailGame.TournamentID == "1")
                    {
                        loading.SetActive(true);
                        SceneManager.LoadSceneAsync("GameResultTournamentVoucher");
                    }else
                    {
                        loading.SetActive(true);
                        SceneManager.LoadSceneAsync("GameResultTournament");
                    }
                    
                }




            }
            else if (PlayerPrefs.GetString("FOR_D") == "fail")
            {
                PopUpManager.Pop();

                // On "fail", FOR_D takes the server message. The exact message "Register Gagal.
                // Anda Sudah Register" counts as already registered: it leads to a result scene
                // when up is "End", or to the Game scene when up is "Berlangsung". Any other
                // message is shown as an error.
                PlayerPrefs.SetString("FOR_D", (string)N["data"]["message"]);
                PlayerPrefs.SetString("FOR_C", (string)N["data"]["up"]);


                if (PlayerPrefs.GetString("FOR_C") == "End" && PlayerPrefs.GetString("FOR_D") == "Register Gagal. Anda Sudah Register")
                {
                    if (JackpotFishing.detailGame.TournamentID == "1")
                    {
                        loading.SetActive(true);
                        SceneManager.LoadSceneAsync("GameResultTournamentVoucher");
                    }
                    else
                    {
                        loading.SetActive(true);
                        SceneManager.LoadSceneAsync("GameResultTournament");
                    }

                }else if(PlayerPrefs.GetString("FOR_D") == "Register Gagal. Anda Sudah Register" && PlayerPrefs.GetString("FOR_C") == "Berlangsung")
                {
                    var targets = new List<TargetFish>();

                    Singleton<ScenePayload>.Instance.SetPayload<GameInitData>("Game", new GameInitData
                    {
                        Mode = GameMode.Tournament,
                        Session = null,
                        Targets = targets,
                        TimeLimit = 60f,
                        RoomName = "{0} - {1}".With(string.Empty, string.Empty)
                    });

                    PlayerPrefs.SetString("isTournament", "true");

                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("Game");
                }else
                {
                    var msg = PopUpManager.Add<MessagePopUp>();
                    msg.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", PlayerPrefs.GetString("FOR_D"));
                }
            }else
            {
                // Any other status only closes the waiting popup.
                PopUpManager.Pop();
            }
        }else
        {
            PopUpManager.Pop();
        }
    }

    public GameObject termCondition;
    /// <summary>
    /// Closes the terms panel shown for TournamentID "1" without registering.
    /// </summary>
    public void OnCancelCondition()
    {
        termCondition.SetActive(false);
    }

    /// <summary>
    /// Confirm handler for both terms panels. It hides both, then for TournamentID "1" sets the
    /// IKLAN flag and starts loading a rewarded ad, which Update shows once loaded; other
    /// tournaments register at once.
    /// </summary>
    public void OnRegisterOnCondition()
    {
        termCondition.SetActive(false);
        term2.SetActive(false);

        if(PlayerPrefs.GetString("TournamentID") == "1")
        {
            PlayerPrefs.SetInt("IKLAN", 1);
            // This popup stays until the ad closes or fails to load, when those handlers pop it.
            PopUpManager.Add<WaitingPopUp>();
            LoadRewardBaseAd();
        }else
        {
            StartCoroutine(Register());
        }
        
    }

    /// <summary>
    /// Adds a second waiting popup three seconds after Update shows the ad.
    /// </summary>
    IEnumerator tunggu()
    {
        yield return new WaitForSeconds(3.0f);
        PopUpManager.Add<WaitingPopUp1>();
    }


    /// <summary>
    /// Polls each frame until the requested ad has loaded, then shows it and clears the flag so this
    /// happens only once; the reward callback registers the player.
    /// </summary>
    public void Update(){
        if(PlayerPrefs.GetInt("IKLAN") == 1)
        {
            if (rewardBasedVideoAd.IsLoaded())
            {
                rewardBasedVideoAd.Show();
                StartCoroutine(tunggu());

                PlayerPrefs.SetInt("IKLAN", 0);

            }
        }
    }

    /// <summary>
    /// Set after the first leaderboard fill made while prize is true, so later calls in that state
    /// change no rows.
    /// </summary>
    private bool belumPernah;

    /// <summary>
    /// Decides by the texts on screen, not by stored state. An ended room or a registered player
    /// goes straight to Register, which picks the result or Game scene. Otherwise the terms panel
    /// for the tournament type opens.
    /// </summary>
    public void OnEnter()
    {
        if (InfoRoom.text == "Sudah Berakhir")
        {
            StartCoroutine(Register());
        }
        else if (InfoRegister.text == "Sudah Register")
        {
            StartCoroutine(Register());
        }
        else
        {
            if(PlayerPrefs.GetString("TournamentID") == "1")
            {
                termCondition.SetActive(true);
                
            }else
            {
                    // The cost comes from GEM_REQUIRED as stored by the latest Detail reply; for
                    // example, 20 gives "Biaya Gem adalah 20 Gem".
                    term2.transform.Find("Info Tournament").GetComponent<Text>().text = "Syarat dan Ketentuan\n\nBiaya Gem adalah " +
                        PlayerPrefs.GetInt("GEM_REQUIRED").ToString() + " Gem. Jika Setuju, klik lanjutkan untuk melengkapi pendaftaran";
                    term2.SetActive(true);
            }
            
        }
    }

    public Leaderboard prefabLeaderboardEntry;
    /// <summary>
    /// Overlay shown during the leaderboard fetch and just before each scene load.
    /// </summary>
    public GameObject loading;

    /// <summary>
    /// Posts the room and device ids and fills rows named leader0, leader1 and so on under
    /// contentLeaderboard, reusing any row found by that name.
    /// </summary>
    IEnumerator Leaderboard()
    {
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

        string url = LinkServer.url + "leaderboard";
        WWWForm form = new WWWForm();
        form.AddField(LinkServer.ROOM_ID, JackpotFishing.detailGame.RoomID);
        form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));

        WWW www = new WWW(url, form.data, postHeader);

        yield return www;
        ShowLoading(false);
        if (www.error == null)
        {
            var N = JSON.Parse(www.text);

            int count;
            // A missing or non-numeric count gives zero rows here; the once-only branch below
            // parses count with Int32.Parse, which throws on such input.
            if (!int.TryParse(N["count"], out count))
            {
                count = 0;
            }


            Leaderboard pLeaderboardEntry = prefabLeaderboardEntry;

            // While the leaderboard tab is open, rows refresh on every call. For example, a count
            // of 3 fills leader0 to leader2 ranked "1." to "3.". Otherwise the rows are filled
            // only once.
            if(!prize)
            {
                for (int i = 0; i < count; i++)
                {
                        if (GameObject.Find("leader" + i.ToString()))
                        {
                            Leaderboard leaderboard = GameObject.Find("leader" + i.ToString()).GetComponent<Leaderboard>();
                            leaderboard.rank.text = (i + 1).ToString() + ".";
                            leaderboard.nameText.text = (string)N["data"][i]["name_user"];
                            leaderboard.value.text = (string)N["data"][i]["weight"];
                            // InitWith requests the avatar again each time the row is refreshed.
                            leaderboard.InitWith((string)N["data"][i]["image"]);
                            leaderboard.transform.SetParent(contentLeaderboard.transform, false);

                        }
                        else
                        {
                            Leaderboard leaderboard = Instantiate(pLeaderboardEntry);
                            // The name lets the next call find and reuse this row.
                            leaderboard.name = "leader" + i.ToString();
                            leaderboard.rank.text = (i + 1).ToString() + ".";
                            leaderboard.nameText.text = (string)N["data"][i]["name_user"];
                            leaderboard.value.text = (string)N["data"][i]["weight"];
                            leaderboard.InitWith((string)N["data"][i]["image"]);

                            leaderboard.transform.SetParent(contentLeaderboard.transform, false);
                        }



                }
            }else if (!belumPernah)
            {
                for (int i = 0; i < Int32.Parse((string)N["count"]); i++)
                {

                        if (GameObject.Find("leader" + i.ToString()))
                        {
                            Leaderboard leaderboard = GameObject.Find("leader" + i.ToString()).GetComponent<Leaderboard>();
                            leaderboard.rank.text = (i + 1).ToString() + ".";
                            leaderboard.nameText.text = (string)N["data"][i]["name_user"];
                            leaderboard.value.text = (string)N["data"][i]["weight"];
                        leaderboard.InitWith((string)N["data"][i]["image"]);
                            leaderboard.transform.SetParent(contentLeaderboard.transform, false);

                        }
                        else
                        {
                            Leaderboard leaderboard = Instantiate(pLeaderboardEntry);
                            leaderboard.name = "leader" + i.ToString();
                            leaderboard.rank.text = (i + 1).ToString() + ".";
                            leaderboard.nameText.text = (string)N["data"][i]["name_user"];
                            leaderboard.value.text = (string)N["data"][i]["weight"];
                        leaderboard.InitWith((string)N["data"][i]["image"]);

                            leaderboard.transform.SetParent(contentLeaderboard.transform, false);
                        }


                }

                belumPernah = true;

            }



        }
    }

    public void ShowLoading(bool isShow)
    {
        loading.SetActive(isShow);

    }

    private void ShowRewardBaseAd()
    {
        if (rewardBasedVideoAd.IsLoaded())
        {
            rewardBasedVideoAd.Show();
        }
        else
        {
            print("video ad not loaded");
        }
    }

    /// <summary>
    /// Requests a rewarded video with a default AdRequest and sets SEDANG_LOAD_IKLAN to 1. The
    /// outcome arrives through the handlers subscribed in Start, and the loaded ad is shown by
    /// Update.
    /// </summary>
    private void LoadRewardBaseAd()
    {
        PlayerPrefs.SetInt("SEDANG_LOAD_IKLAN", 1);
        string adUnitId = "YOUR_AD_UNIT_ID";
        this.rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(), adUnitId);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");

    }

    /// <summary>
    /// Pops the waiting popup and falls back to the Unity Ads path, whose finished result also
    /// calls Register.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        PopUpManager.Pop();
        ShowAd();


        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");

    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Closing the ad pops the waiting popup; being rewarded registers the player.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        PopUpManager.Pop();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        StartCoroutine(Register());
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }
}
