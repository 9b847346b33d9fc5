/*
 * Shows one tournament room's details screen: prize lines, a clock kept in step with the server, a
 * live leaderboard, and an enter button whose label and action depend on the room's play and
 * register flags and on that clock. Start copies the room data out of JackpotFishing.detailGame,
 * asks for the server time and wires the back, enter and terms buttons. Update then polls the
 * server time and the leaderboard every interval seconds and calls ValidateSchedule every frame to
 * re-evaluate the button. GotoGame decides what a press does from the button's current label text
 * and from register_pop_up, and both are set by ValidateSchedule. Registration runs through a
 * terms panel, a local gem check, a server request and then a user-data refresh that rebuilds
 * JackpotFishing.Player.
 */
using Backend;
using Backend.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Core.Models;
using Core;
using System.Globalization;
using DG.Tweening;
using Audio;
using UI.PopUp;
using Utils;

namespace Scenes.TournamentRoomDetails {
    public class TournamentRoomDetailsController : MonoBehaviour {
        const string SCREEN_TAG = "TournamentRoomDetailsScreen";

        public GUI gui;
        protected Tournament Tournament;
        private TournamentRoom RoomDetail;

        public Text Prize1;
        public Text Prize2;
        public Text Prize3;
        public Text Partisipasi;

        public GameObject Prize1object;
        public GameObject Prize2object;
        public GameObject Prize3object;
        public GameObject PrizePartisipasiobject;

        public GameObject separator1;
        public GameObject separator2;
        public GameObject separator3;

        public GameObject PrizeFree;

        public Text TimeServer;
        public Text InfoTournament;

        /// <summary>
        /// Server time as a float of seconds. It is set from each server answer and advanced by
        /// Time.deltaTime in ValidateSchedule. It is compared against int.Parse(timeStart) and
        /// int.Parse(timeEnd), so those values must be on the same scale as the server's "time"
        /// field.
        /// </summary>
        private float counter;
        public GameObject TermAndCondt;
        /// <summary>
        /// True only while ValidateSchedule sees an unregistered room that is open for
        /// registration. While it is true, an enter press opens the terms panel instead of starting
        /// the game.
        /// </summary>
        private bool register_pop_up = false;
        public GameObject Header;

        private string tournamentID;
        private string tournamentName;
        private string tournamentTimer;
        private string TournamentGemRequired;

        protected string roomID;
        protected string roomName;
        protected string scheduleDate;
        protected string timeStart;
        protected string timeEnd;
        protected string idle_time;
        /// <summary>
        /// Compared only against "end" and "false" in ValidateSchedule. Any other value of play
        /// takes the running-tournament branch, and any register value other than "false" counts as
        /// registered.
        /// </summary>
        private string play;
        private string register;

        public Sprite ButtonAktif;
        public Sprite ButtonNonAktif;
        public Hike_example hike_example;
        public GameObject panel;
        public Text infoTournament;
        public GameObject CONTENT_LEADERBOARD;
        public GameObject Your;
        private bool sekaliSaja = false;

        /// <summary>
        /// Polling period in seconds. nextTime starts at 0, so the first Update fires both requests
        /// at once.
        /// </summary>
        private int interval = 5;
        private float nextTime;

        public Text buttonText;

        public GameObject ceking;
        public GameObject loading;

        void Awake ()
        {
            // Reads the Tournament that the room list scene stored under "TournamentRoomList". The
            // back button writes a fresh one under the same key before returning there.
            Tournament = Singleton<ScenePayload>.Instance.GetPayload<Tournament> ("TournamentRoomList");
        }

        void GotoGame ()
        {
            // The press is routed by the exact label text. That text is written by
            // ValidateSchedule, so any change to the wording there must be mirrored here or this
            // branch is never taken.
            if (gui.EnterButton.GetComponentInChildren<Text>().text == "Tournament Already Ended, Check Your Result") {
                // TournamentID "1" goes to the voucher result scene; every other ID goes to the
                // general result scene.
                if (JackpotFishing.detailGame.TournamentID == "1") {
                    gui.EnterButton.GetComponentInChildren<Text>().text = "Tournament Already Ended, Check Your Price";
                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("GameResultTournamentVoucher");
                } else {
                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("GameResultTournament");
                }
            } else if (register_pop_up == true) {
                // Hides the enter button while the terms panel is open. The panel's Register and
                // Cancel buttons, wired in Start, either register or call
                // cancelRegisterTournamentRoom to show the button again.
                gui.EnterButton.transform.gameObject.SetActive(false);
                if (JackpotFishing.detailGame.TournamentID == "1") {
                    infoTournament.text = "Syarat Dan Ketentuan.\n\n"
                    +"Agar dapat register tournament, anda perlu melihat informasi berikut";
                } else {
                    infoTournament.text = "Syarat Dan Ketentuan.\n\n"
                    +"Dengan menekan tombol setuju, akan dilakukan pemotongan sejumlah gem yang ditentukan";
                }
                
                TermAndCondt.SetActive(true);
            } else {
                // Saves the current server clock under the "counter" key before leaving the scene.
                PlayerPrefs.SetFloat("counter",counter);
                List<TargetFish> targets = new List<TargetFish>();
                // Builds the Game scene's payload with no targets and a 60-second limit. The room
                // name reads, for example, "Cup - Room A" for tournamentName "Cup" and roomName
                // "Room A".
                Singleton<ScenePayload>.Instance.SetPayload<GameInitData> ("Game", new GameInitData{
                Mode = GameMode.Tournament,
                Session = null,
                Targets = targets,
                TimeLimit = 60.0f,
                RoomName = "{0} - {1}".With (tournamentName, roomName)
                });
                JackpotFishing.FreeModeStatus = false;
                PlayerPrefs.SetString("isTournament", "true");
                loading.SetActive(true);
                SceneManager.LoadSceneAsync ("Game");                
            }
        }

        private MessagePopUp ShowErrorMessage (string error)
        {
            // Returns the popup so that callers such as ShowConnectionError can attach handlers to
            // its OK button. The message shows a red "Error" followed by the text passed in.
            MessagePopUp popUp = PopUpManager.Add<MessagePopUp>();
            popUp.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", error);
            return popUp;
        }

        void Start ()
        {

            Singleton<Audio.AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-tournament");
            // The coroutine runs only as far as its first yield here: it shows the waiting popup
            // and sends the request, then Start continues. counter therefore stays 0 until the
            // answer arrives, and the ValidateSchedule call at the end of Start sees a clock near
            // zero.
            StartCoroutine (getTimeServer ());

            tournamentID = JackpotFishing.detailGame.TournamentID;
            tournamentName = JackpotFishing.detailGame.TournamentName;
            tournamentTimer = JackpotFishing.detailGame.TournamentTimer;
            TournamentGemRequired = JackpotFishing.detailGame.TournamentGemReq;

            roomID = JackpotFishing.detailGame.RoomID;
            roomName = JackpotFishing.detailGame.RoomName;
            scheduleDate = JackpotFishing.detailGame.ScheduleDate;
            timeStart = JackpotFishing.detailGame.TimeStart;
            timeEnd = JackpotFishing.detailGame.TimeEnd;
            idle_time = JackpotFishing.detailGame.TimeIdle;
            play = JackpotFishing.detailGame.Play;
            register = JackpotFishing.detailGame.Register;

            String PrizeGem1 = JackpotFishing.detailGame.PrizeGem1;
            String PrizeGem2 = JackpotFishing.detailGame.PrizeGem2;
            String PrizeGem3 = JackpotFishing.detailGame.PrizeGem3;
            String PrizeGemParticipant = JackpotFishing.detailGame.PrizeGemParticipant;
            String PrizeLoyalty1 = JackpotFishing.detailGame.PrizeLoyalty1;
            String PrizeLoyalty2 = JackpotFishing.detailGame.PrizeLoyalty2;
            String PrizeLoyalty3 = JackpotFishing.detailGame.PrizeLoyalty3;
            String PrizeLoyaltyParticipant = JackpotFishing.detailGame.PrizeLoyaltyParticipant;

            // Rebuilds the Tournament payload from the copied strings. If the ID, gem requirement
            // or timer is not numeric, int.Parse throws inside the handler and the room list scene
            // is never loaded.
            gui.HeaderPanel.BackButton.onClick.AddListener (() => {
            Tournament TournamentItem = new Tournament();
            TournamentItem.Id = int.Parse(tournamentID);
            TournamentItem.Name = tournamentName;
            TournamentItem.GemReq = int.Parse(TournamentGemRequired);
            TournamentItem.TimeLimit = int.Parse(tournamentTimer);
            Singleton<ScenePayload>.Instance.SetPayload<Tournament>("TournamentRoomList", TournamentItem);
            loading.SetActive(true);
            SceneManager.LoadSceneAsync ("TournamentRoomList");
            });

            gui.HeaderPanel.Description.text = "<color=#ffff00>{0}</color>\n<color=#ffffff>Time : </color> <color=#ffff00>{1} </color>".With (roomName, scheduleDate);

            // Tournament "1" hides the three ranked prize rows, the participation row and the
            // separators, and shows a single prize whose amount getTheBiggestPulse fetches from
            // the server.
            if (tournamentID == "1") {
                Prize1object.SetActive(false);
                Prize2object.SetActive(false);
                Prize3object.SetActive(false);
                PrizePartisipasiobject.SetActive(false);

                separator1.SetActive(false);
                separator2.SetActive(false);
                separator3.SetActive(false);

                PrizeFree.SetActive(true);

                StartCoroutine(getTheBiggestPulse());
            } else {
                // Each rank line reads gems plus points with the numbers in yellow. For example,
                // PrizeGem1 "100" and PrizeLoyalty1 "50" give "100 Gems + 50 Point". The
                // participation line says Loyalty instead of Point.
                Prize1.text = "<color=#ffff00>{0}</color> Gems + <color=#ffff00>{1}</color> Point".With (PrizeGem1, PrizeLoyalty1);

                Prize2.text = "<color=#ffff00>{0}</color> Gems + <color=#ffff00>{1}</color> Point".With (PrizeGem2, PrizeLoyalty2);

                Prize3.text = "<color=#ffff00>{0}</color> Gems + <color=#ffff00>{1}</color> Point".With (PrizeGem3, PrizeLoyalty3);

                Partisipasi.text = "<color=#ffff00>{0}</color> Gems + <color=#ffff00>{1}</color> Loyalty".With (PrizeGemParticipant, PrizeLoyaltyParticipant);
            }
            
            
            gui.EnterButton.onClick.AddListener (GotoGame);
            // This label lasts only until ValidateSchedule runs at the end of Start and rewrites
            // the button.
            gui.EnterButton.GetComponentInChildren<Text>().text = TournamentGemRequired + " ";
                        
            TermAndCondt.transform.Find("Register").GetComponent<Button>().onClick.AddListener(sendRegisterTournamentRoom);
            TermAndCondt.transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(cancelRegisterTournamentRoom);
            
            ValidateSchedule ();
        }

        /// <summary>
        /// Posts the room ID and reads "pulse" as a number. The value is formatted with invariant
        /// thousands groups and the commas are then swapped for dots: 1500000 becomes "1,500,000",
        /// then "1.500.000", shown as "Rp. 1.500.000". The two zero placeholders pad small values,
        /// so 5 shows as "05". On a request error the prize text is left unchanged.
        /// </summary>
        IEnumerator getTheBiggestPulse(){
            string url = "http://cms.example/new/showTheBiggestPulse.php";
            WWWForm form = new WWWForm ();
            form.AddField ("THE_KEY", LinkServer.THE_KEY);
            form.AddField ("TournamentRoomId", JackpotFishing.detailGame.RoomID);
            WWW www = new WWW (url, form);
            yield return www;

            if (www.error == null) {
                JSONNode jsonNode = JSON.Parse (www.text);

                String pulse = string.Format(CultureInfo.InvariantCulture, "{0:0,0}", double.Parse(jsonNode ["pulse"]));
                pulse = pulse.Replace(",",".");

                PrizeFree.transform.Find("Prize").GetComponentInChildren<Text> ().text = "Rp. " + pulse;
            }
        }

        /// <summary>
        /// Undoes what GotoGame did when it opened the terms panel.
        /// </summary>
        void cancelRegisterTournamentRoom () {
            TermAndCondt.SetActive(false);
            gui.EnterButton.transform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the panel, starts the same registration request as onCloseButtonClick, and
        /// additionally calls HikeManager.instance.clickAds.
        /// </summary>
        public void onKunjungiButtonClick () {
            panel.SetActive(false);
            StartCoroutine(sendRegisterTournamentRoomIENumerator());
            HikeManager.instance.clickAds();
        }

        public void onCloseButtonClick () {
            
            panel.SetActive(false);
            StartCoroutine(sendRegisterTournamentRoomIENumerator());
        }

        /// <summary>
        /// Checks gems only on the client before anything is sent. For example, Gem 40 against a
        /// requirement of "50" shows the error and sends nothing. For tournament "1" the request is
        /// not sent here; instead hike_example.onButtonClick is called, and in this class the
        /// request is then sent from onKunjungiButtonClick or onCloseButtonClick.
        /// </summary>
        void sendRegisterTournamentRoom() {

            if (JackpotFishing.Player.Gem >= int.Parse(TournamentGemRequired)) {
                if (tournamentID == "1") {
                    hike_example.onButtonClick();
                } else {
                    StartCoroutine(sendRegisterTournamentRoomIENumerator());
                }
            } else {
                ShowErrorMessage ("Your Gem Not Enought");
            }
        }

        /// <summary>
        /// Posts the room and user IDs. The loop leaves i equal to "count" when count is zero or
        /// more, and 0 when it is negative. Counts 0 and 1 both mark the room as registered and
        /// refresh the user data. Count 2 shows a schedule-conflict error. For any other count the
        /// waiting popup is closed, but the terms panel stays open and the enter button stays
        /// hidden.
        /// </summary>
        IEnumerator sendRegisterTournamentRoomIENumerator () {
            PopUpManager.Add<WaitingPopUp>();
            string url = "http://cms.example/new/sendRegisterTournamentRoom.php";

            WWWForm form = new WWWForm();
            form.AddField("roomID", roomID);
            form.AddField("userID", JackpotFishing.Player.PlayerId);
            form.AddField ("THE_KEY", LinkServer.THE_KEY);

            WWW www = new WWW(url, form);
            yield return www;

            if (www.error == null) {

                JSONNode jsonNode = JSON.Parse(www.text);

                PopUpManager.Pop();

                int i = 0;
                for (int ctr = 0; ctr < int.Parse(jsonNode["count"]); ctr++) {
                    i++;
                }

                if(i == 0){
                    
                    // Update calls ValidateSchedule every frame, and register is now "true". From
                    // the next frame the label, sprite and interactable state set below are
                    // replaced by the registered branch there.
                    register = "true";

                    gui.EnterButton.image.sprite = ButtonNonAktif;
                    gui.EnterButton.GetComponentInChildren<Text>().text = "You Already Register This Tournament";
                    gui.EnterButton.interactable = false;

                    gui.EnterButton.transform.gameObject.SetActive(true);
                    TermAndCondt.SetActive(false);
                    StartCoroutine(updateDataUser());
                    
                } else if (i == 1){

                    register = "true";

                    gui.EnterButton.image.sprite = ButtonNonAktif;
                    gui.EnterButton.GetComponentInChildren<Text>().text = "You Already Register This Tournament";
                    gui.EnterButton.interactable = false;

                    gui.EnterButton.transform.gameObject.SetActive(true);
                    TermAndCondt.SetActive(false);
                    StartCoroutine(updateDataUser());

                } else if (i == 2){

                    TermAndCondt.SetActive(false);
                    gui.EnterButton.transform.gameObject.SetActive(true);

                    ShowErrorMessage ("You Can't Register This Tournament, Because Time Tournament Conflict With Another Tournament You Were Registered");
                }
        
            } else {
                PopUpManager.Pop();
                ShowErrorMessage("Can't Connect To Server");
            }
        }

        /// <summary>
        /// Runs every interval seconds from Update. Each failed request opens another error popup,
        /// and its OK button leaves for MainMenu.
        /// </summary>
        IEnumerator getShowLeaderBoardIEnumerator () {
            string url = "http://cms.example/new/showLeaderBoard.php";

            WWWForm form = new WWWForm();
            form.AddField("roomID", roomID);
            form.AddField("idUser", JackpotFishing.Player.PlayerId);
            form.AddField ("THE_KEY", LinkServer.THE_KEY);

            WWW www = new WWW(url, form);
            yield return www;

            if (www.error == null) {
                getShowLeaderBoard(www.text);     
            } else {
                ShowConnectionError();
            }
        }

        /// <summary>
        /// Fills the "Your" row and up to 12 leaderboard rows from one answer. If any node read or
        /// parse throws, the error is logged and the rows already built in this call stay as they
        /// are.
        /// </summary>
        public void getShowLeaderBoard (string RawData)
        {
            Debug.Log("Show Leaderboard");
            Debug.Log(RawData);
            JSONNode jsonNode = JSON.Parse (RawData);

            RectTransform parent = gui.LeaderboardView;
            var original = Resources.Load<LeaderboardEntry> ("Prefabs/Tournament/LeaderboardEntry");

            try {
                // The "your" node is stored in PlayerPrefs under "SIMPAN" so that it can be
                // compared as a string. "0" hides the row; otherwise "SIMPAN" is overwritten with
                // the player's position.
                PlayerPrefs.SetString("SIMPAN", jsonNode["your"]);
                if (PlayerPrefs.GetString("SIMPAN") != "0") {
                    if (!sekaliSaja) {
                        PlayerPrefs.SetString("SIMPAN", jsonNode["your"][0]["pos"]);
                        // The row appears only below the 12 listed places. For example, pos 15
                        // fills and shows it, while pos 7 hides it because that player is already
                        // in the list.
                        if (int.Parse(PlayerPrefs.GetString("SIMPAN")) > 12) {
                            Your.SetActive(true);
                            Your.transform.Find("Rank").GetComponent<Text>().text = jsonNode["your"][0]["pos"];
                            Your.transform.Find("Name").GetComponent<Text>().text = jsonNode["your"][0]["name_user"];
                            Your.transform.Find("Score").GetComponent<Text>().text = jsonNode["your"][0]["weight"];
                            try {
                                // The avatar is set in a callback, so it can arrive after the rest
                                // of the row is filled. Errors thrown by the call itself are only
                                // logged.
                                TextureCache.GetTexture2D(jsonNode ["your"] [0] ["image"], sprite => {
                                    Your.transform.Find("Avatar").GetComponent<Image>().sprite = sprite;
                                } );
                            } catch (Exception e) {
                                Debug.LogError(e);
                            }
                        } else {
                            Your.SetActive(false);
                        }
                    }
                } else {
                    Your.SetActive(false);
                }

                // Once CONTENT_LEADERBOARD has children, rows are looked up by their "leader_N"
                // name and refilled. This lets the 5-second polling update rows instead of adding
                // duplicates. Each slot from 0 to 11 is filled only when the ToString of its
                // name_user node is not empty, and the display rank is the slot index plus one.
                if (CONTENT_LEADERBOARD.transform.childCount != 0) {
                    if (!jsonNode["leaderBoard"][0]["name_user"].ToString().Equals(string.Empty)) {
                        var entry_1 = LeaderboardRow("leader_1", original);
                        entry_1.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [0] ["name_user"], jsonNode ["leaderBoard"] [0] ["weight"], 1, jsonNode ["leaderBoard"] [0] ["image"]);
                        entry_1.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][1]["name_user"].ToString().Equals(string.Empty)){
                        var entry_2 = LeaderboardRow("leader_2", original);
                        entry_2.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [1] ["name_user"], jsonNode ["leaderBoard"] [1] ["weight"], 2, jsonNode ["leaderBoard"] [1] ["image"]);
                        entry_2.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][2]["name_user"].ToString().Equals(string.Empty)){
                        var entry_3 = LeaderboardRow("leader_3", original);
                        entry_3.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [2] ["name_user"], jsonNode ["leaderBoard"] [2] ["weight"], 3, jsonNode ["leaderBoard"] [2] ["image"]);
                        entry_3.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][3]["name_user"].ToString().Equals(string.Empty)){
                        var entry_4 = LeaderboardRow("leader_4", original);
                        entry_4.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [3] ["name_user"], jsonNode ["leaderBoard"] [3] ["weight"], 4, jsonNode ["leaderBoard"] [3] ["image"]);
                        entry_4.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][4]["name_user"].ToString().Equals(string.Empty)){
                        var entry_5 = LeaderboardRow("leader_5", original);
                        entry_5.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [4] ["name_user"], jsonNode ["leaderBoard"] [4] ["weight"], 5, jsonNode ["leaderBoard"] [4] ["image"]);
                        entry_5.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][5]["name_user"].ToString().Equals(string.Empty)){
                        var entry_6 = LeaderboardRow("leader_6", original);
                        entry_6.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [5] ["name_user"], jsonNode ["leaderBoard"] [5] ["weight"], 6, jsonNode ["leaderBoard"] [5] ["image"]);
                        entry_6.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][6]["name_user"].ToString().Equals(string.Empty)){
                        var entry_7 = LeaderboardRow("leader_7", original);
                        entry_7.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [6] ["name_user"], jsonNode ["leaderBoard"] [6] ["weight"], 7, jsonNode ["leaderBoard"] [6] ["image"]);
                        entry_7.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][7]["name_user"].ToString().Equals(string.Empty)){
                        var entry_8 = LeaderboardRow("leader_8", original);
                        entry_8.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [7] ["name_user"], jsonNode ["leaderBoard"] [7] ["weight"], 8, jsonNode ["leaderBoard"] [7] ["image"]);
                        entry_8.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][8]["name_user"].ToString().Equals(string.Empty)){
                        var entry_9 = LeaderboardRow("leader_9", original);
                        entry_9.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [8] ["name_user"], jsonNode ["leaderBoard"] [8] ["weight"], 9, jsonNode ["leaderBoard"] [8] ["image"]);
                        entry_9.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][9]["name_user"].ToString().Equals(string.Empty)){
                        var entry_10 = LeaderboardRow("leader_10", original);
                        entry_10.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [9] ["name_user"], jsonNode ["leaderBoard"] [9] ["weight"], 10, jsonNode ["leaderBoard"] [9] ["image"]);
                        entry_10.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][10]["name_user"].ToString().Equals(string.Empty)){
                        var entry_11 = LeaderboardRow("leader_11", original);
                        entry_11.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [10] ["name_user"], jsonNode ["leaderBoard"] [10] ["weight"], 11, jsonNode ["leaderBoard"] [10] ["image"]);
                        entry_11.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][11]["name_user"].ToString().Equals(string.Empty)){
                        var entry_12 = LeaderboardRow("leader_12", original);
                        entry_12.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [11] ["name_user"], jsonNode ["leaderBoard"] [11] ["weight"], 12, jsonNode ["leaderBoard"] [11] ["image"]);
                        entry_12.transform.SetParent (parent, false);
                    }
                } else {
                    // First fill: every slot with a name gets a newly instantiated row named
                    // "leader_N". On later answers LeaderboardRow finds the row by that name.
                    if (!jsonNode["leaderBoard"][0]["name_user"].ToString().Equals(string.Empty)){
                        var entry_1 = UnityEngine.Object.Instantiate (original);
                        entry_1.name = "leader_1";
                        entry_1.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [0] ["name_user"], jsonNode ["leaderBoard"] [0] ["weight"], 1, jsonNode ["leaderBoard"] [0] ["image"]);
                        entry_1.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][1]["name_user"].ToString().Equals(string.Empty)){
                        var entry_2 = UnityEngine.Object.Instantiate (original);
                        entry_2.name = "leader_2";
                        entry_2.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [1] ["name_user"], jsonNode ["leaderBoard"] [1] ["weight"], 2, jsonNode ["leaderBoard"] [1] ["image"]);
                        entry_2.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][2]["name_user"].ToString().Equals(string.Empty)){
                        var entry_3 = UnityEngine.Object.Instantiate (original);
                        entry_3.name = "leader_3";
                        entry_3.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [2] ["name_user"], jsonNode ["leaderBoard"] [2] ["weight"], 3, jsonNode ["leaderBoard"] [2] ["image"]);
                        entry_3.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][3]["name_user"].ToString().Equals(string.Empty)){
                        var entry_4 = UnityEngine.Object.Instantiate (original);
                        entry_4.name = "leader_4";
                        entry_4.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [3] ["name_user"], jsonNode ["leaderBoard"] [3] ["weight"], 4, jsonNode ["leaderBoard"] [3] ["image"]);
                        entry_4.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][4]["name_user"].ToString().Equals(string.Empty)){
                        var entry_5 = UnityEngine.Object.Instantiate (original);
                        entry_5.name = "leader_5";
                        entry_5.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [4] ["name_user"], jsonNode ["leaderBoard"] [4] ["weight"], 5, jsonNode ["leaderBoard"] [4] ["image"]);
                        entry_5.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][5]["name_user"].ToString().Equals(string.Empty)){
                        var entry_6 = UnityEngine.Object.Instantiate (original);
                        entry_6.name = "leader_6";
                        entry_6.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [5] ["name_user"], jsonNode ["leaderBoard"] [5] ["weight"], 6, jsonNode ["leaderBoard"] [5] ["image"]);
                        entry_6.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][6]["name_user"].ToString().Equals(string.Empty)){
                        var entry_7 = UnityEngine.Object.Instantiate (original);
                        entry_7.name = "leader_7";
                        entry_7.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [6] ["name_user"], jsonNode ["leaderBoard"] [6] ["weight"], 7, jsonNode ["leaderBoard"] [6] ["image"]);
                        entry_7.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][7]["name_user"].ToString().Equals(string.Empty)){
                        var entry_8 = UnityEngine.Object.Instantiate (original);
                        entry_8.name = "leader_8";
                        entry_8.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [7] ["name_user"], jsonNode ["leaderBoard"] [7] ["weight"], 8, jsonNode ["leaderBoard"] [7] ["image"]);
                        entry_8.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][8]["name_user"].ToString().Equals(string.Empty)){
                        var entry_9 = UnityEngine.Object.Instantiate (original);
                        entry_9.name = "leader_9";
                        entry_9.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [8] ["name_user"], jsonNode ["leaderBoard"] [8] ["weight"], 9, jsonNode ["leaderBoard"] [8] ["image"]);
                        entry_9.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][9]["name_user"].ToString().Equals(string.Empty)){
                        var entry_10 = UnityEngine.Object.Instantiate (original);
                        entry_10.name = "leader_10";
                        entry_10.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [9] ["name_user"], jsonNode ["leaderBoard"] [9] ["weight"], 10, jsonNode ["leaderBoard"] [9] ["image"]);
                        entry_10.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][10]["name_user"].ToString().Equals(string.Empty)){
                        var entry_11 = UnityEngine.Object.Instantiate (original);
                        entry_11.name = "leader_11";
                        entry_11.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [10] ["name_user"], jsonNode ["leaderBoard"] [10] ["weight"], 11, jsonNode ["leaderBoard"] [10] ["image"]);
                        entry_11.transform.SetParent (parent, false);
                    }
                    if (!jsonNode["leaderBoard"][11]["name_user"].ToString().Equals(string.Empty)){
                        var entry_12 = UnityEngine.Object.Instantiate (original);
                        entry_12.name = "leader_12";
                        entry_12.GetComponent<LeaderboardEntry> ().InitWith (jsonNode ["leaderBoard"] [11] ["name_user"], jsonNode ["leaderBoard"] [11] ["weight"], 12, jsonNode ["leaderBoard"] [11] ["image"]);
                        entry_12.transform.SetParent (parent, false);
                    }
                }
            } catch (Exception e) {
                Debug.LogError(e);
            }
        }

        // The row of that name, made from the prefab when an earlier answer listed fewer players.
        private Transform LeaderboardRow (string name, LeaderboardEntry original) {
            // Transform.Find with a plain name searches only the direct children of
            // CONTENT_LEADERBOARD.
            var entry = CONTENT_LEADERBOARD.transform.Find(name);
            if (entry == null) {
                entry = UnityEngine.Object.Instantiate (original).transform;
                entry.name = name;
            }
            return entry;
        }

        private void ValidateSchedule () {
            // Between server answers the clock runs locally on frame time. Each poll then sets it
            // back to the server's value.
            counter += Time.deltaTime;

            // Splits the seconds into hours, minutes and seconds. For example, 45296 gives 12
            // hours, then 45296 % 3600 = 2096, so 34 minutes and 56 seconds, shown as "12:34:56".
            // Hours are not wrapped at 24.
            int currentTimeHours = Mathf.FloorToInt (counter / 3600F);
            int currentTimeMinutes = Mathf.FloorToInt ((counter % 3600F) / 60F);
            int currentTimeSeconds = Mathf.FloorToInt ((counter % 3600F) % 60F);

            TimeServer.text = string.Format ("{0:00}:{1:00}:{2:00}", currentTimeHours, currentTimeMinutes, currentTimeSeconds);

            // "end": the button is disabled unless the player registered, in which case it reads
            // the result label that GotoGame routes to the result scenes.
            if (play == "end") {
                gui.EnterButton.image.sprite = ButtonNonAktif;
                gui.EnterButton.GetComponentInChildren<Text>().text = "Tournament Already Ended";
                gui.EnterButton.interactable = false;
                if (register == "false") {
                    
                } else {
                    gui.EnterButton.GetComponentInChildren<Text>().text = "Tournament Already Ended, Check Your Result";
                    gui.EnterButton.interactable = true;
                }
            } else if (play == "false") {
                if (register == "false") {
                    gui.EnterButton.image.sprite = ButtonAktif;
                    gui.EnterButton.GetComponentInChildren<Text>().text = "Register Open With Gems Required " + TournamentGemRequired;
                    gui.EnterButton.interactable = true;
                    register_pop_up = true;
                } else {
                    gui.EnterButton.image.sprite = ButtonNonAktif;
                    register_pop_up = false;
                    gui.EnterButton.GetComponentInChildren<Text>().text = "You Already Register To This Tournament";
                    gui.EnterButton.interactable = false;
                }

                InfoTournament.text = "";
            } else {
                // Any other play value means the tournament is running. An unregistered player may
                // still register until counter passes timeEnd.
                if (register == "false") {
                    gui.EnterButton.image.sprite = ButtonAktif;
                    gui.EnterButton.GetComponentInChildren<Text>().text = "Register Open With Gems Required " + TournamentGemRequired;
                    gui.EnterButton.interactable = true;
                    register_pop_up = true;
                    // For example, timeEnd "7200" with counter 7201 turns the button into a
                    // disabled "Tournament Already Ended".
                    if (int.Parse(timeEnd) < counter) {
                        gui.EnterButton.image.sprite = ButtonNonAktif;
                        gui.EnterButton.GetComponentInChildren<Text>().text = "Tournament Already Ended";
                        gui.EnterButton.interactable = false;
                        register_pop_up = false;
                    }
                } else {
                    register_pop_up = false;
                    // Registered players wait until timeStart, then get "Tournament Ready", and
                    // after timeEnd the result label. Both times are parsed every frame, so a
                    // non-numeric value throws on each call.
                    if (int.Parse(timeStart) > counter) {
                        gui.EnterButton.image.sprite = ButtonNonAktif;
                        gui.EnterButton.GetComponentInChildren<Text>().text = "Tournament Ready Soon";
                        gui.EnterButton.interactable = false;
                    } else if (int.Parse(timeStart) <= counter) {
                        
                        gui.EnterButton.image.sprite = ButtonAktif;
                        gui.EnterButton.GetComponentInChildren<Text>().text = "Tournament Ready";
                        gui.EnterButton.interactable = true;

                        if (int.Parse(timeEnd) < counter) {
                            gui.EnterButton.image.sprite = ButtonAktif;
                            gui.EnterButton.GetComponentInChildren<Text>().text = "Tournament Already Ended, Check Your Result";
                            gui.EnterButton.interactable = true;
                        }
                    }
                }

                InfoTournament.text = "";
            }

            // Sets the alpha of each direct child's CanvasRenderer back to 1 on every call, so any
            // fade applied to the button's children is undone each frame.
            foreach (Transform child in gui.EnterButton.transform)
            {
                CanvasRenderer childCanvasRenderer = child.GetComponent<CanvasRenderer>();
                Color color = childCanvasRenderer.GetColor();
                color.a = 1;
                childCanvasRenderer.SetColor(color);
            }
        }

        void Update ()
        {

            // Runs only for tournament "1", and only once HikeManager.instance exists.
            if (HikeManager.instance != null && JackpotFishing.detailGame.TournamentID == "1") {
                if(HikeManager.instance.adsReady) {
                    buttonText.text = "Informasi Tersedia";
                } else {
                    buttonText.text = "Informasi Tersedia";
                }
            }

            // For example, with nextTime 10 and Time.time 12.3, both requests start and the next
            // poll is due at 17.3. A new poll does not wait for the earlier requests to finish.
            if (Time.time >= nextTime) {
                nextTime = Time.time + interval;
                StartCoroutine (getTimeServerUpdate ());
                StartCoroutine (getShowLeaderBoardIEnumerator ());
            }
            ValidateSchedule ();
        }

        /// <summary>
        /// Shows a copy of ceking while the request runs and destroys it on both outcomes. On
        /// success it moves counter to the server's "time" value.
        /// </summary>
        IEnumerator getTimeServerUpdate ()
        {
            var cek = UnityEngine.Object.Instantiate (ceking);
            string url = LinkServer.url + "showTimeServer";

            WWWForm form = new WWWForm ();
            form.AddField ("THE_KEY", LinkServer.THE_KEY);
            WWW www = new WWW (url, form);
            yield return www;

            if (www.error == null) {
                Destroy(cek);
                JSONNode jsonNode = JSON.Parse (www.text);
                counter = float.Parse (jsonNode ["time"]);
            } else {
                Destroy(cek);
                ShowConnectionError();
            }
        }

        /// <summary>
        /// Initial clock fetch from Start. It uses the waiting popup instead of the ceking
        /// indicator, and closes that popup on both outcomes.
        /// </summary>
        IEnumerator getTimeServer ()
        {
            PopUpManager.Add<WaitingPopUp>();
            string url = LinkServer.url + "showTimeServer";

            WWWForm form = new WWWForm ();
            form.AddField ("THE_KEY", LinkServer.THE_KEY);
            WWW www = new WWW (url, form);
            yield return www;

            if (www.error == null) {
                JSONNode jsonNode = JSON.Parse (www.text);
                counter = float.Parse (jsonNode ["time"]);
                PopUpManager.Pop();
            } else {
                PopUpManager.Pop();
                ShowConnectionError();
            }
        }

        /// <summary>
        /// The OK handler loads MainMenu synchronously after showing the loading overlay.
        /// </summary>
        private void ShowConnectionError()
        {
            var popUp = ShowErrorMessage("Can't Connect To Server");
            popUp.Ok.onClick.AddListener(() =>
            {
                loading.SetActive(true);                
                SceneManager.LoadScene ("MainMenu");
            });
        }

        /// <summary>
        /// Closes the top popup before adding its own error popup, whose OK button loads the Login
        /// scene.
        /// </summary>
        private void ShowConnectionErrorToLogin()
        {
            PopUpManager.Pop();
            var popUp = ShowErrorMessage("Can't Connect To Server");
            popUp.Ok.onClick.AddListener(() =>
            {
                loading.SetActive(true);                
                SceneManager.LoadSceneAsync ("Login");
            });
        }

        /// <summary>
        /// Called after a successful registration. It posts the player ID, and any positive "count"
        /// means the "login" object is present. A count of 0 or a request error sends the player to
        /// Login through the error popup.
        /// </summary>
        IEnumerator updateDataUser () {

            var popup = PopUpManager.Add<WaitingPopUp2>();
            popup.loading = loading;

            string url = LinkServer.url + "sendUpdateDataUser";

            WWWForm form = new WWWForm ();
            form.AddField ("THE_KEY", LinkServer.THE_KEY);
            form.AddField("id", JackpotFishing.Player.PlayerId);

            WWW www = new WWW(url, form);
            yield return www;

            if (www.error == null) {

                PopUpManager.Pop();

                bool isLoggedIn = false;

                JSONNode jsonNode = JSON.Parse(www.text);
                for (int ctr = 0; ctr < int.Parse(jsonNode["count"]); ctr++){
                    isLoggedIn = true;
                }

                if (isLoggedIn) {

                    // Replaces JackpotFishing.Player with a new User built from the "login"
                    // fields. User fields not set here take their defaults, and int.Parse throws
                    // if id, gem or loyalty_point is not numeric.
                    JackpotFishing.Player = new User(){
                        PlayerId = int.Parse(jsonNode["login"]["id"]),
                        Email = jsonNode["login"]["email"],
                        Name = jsonNode["login"]["name"],
                        Gem = int.Parse(jsonNode["login"]["gem"]),
                        Loyalty = int.Parse(jsonNode["login"]["loyalty_point"])
                    };

                    // Refreshes the header's HeaderPanel so that it reads the new Player values.
                    Header.GetComponent<UI.HeaderPanel>().Refresh();
                } else {
                    ShowConnectionErrorToLogin();
                }
            }
            else{
                ShowConnectionErrorToLogin();
            }
        }        
    }
}
