/*
 * Builds the room list for one tournament. Awake reads the Tournament passed through ScenePayload,
 * starts the tournament music and fills the header. Start then requests that tournament's rooms
 * from the server and creates one entry prefab per room under gui.Content. Each entry receives the
 * tournament's name, gem requirement and time limit plus the room's own fields, and its Details
 * button is wired through OnDiKlik. A tutorial image shows until NextTut stores a PlayerPrefs
 * flag, which keeps it hidden on later visits.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using Backend.Models;
using Core;
using UI.PopUp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Utils;
using UnityEngine.UI;

namespace Scenes.TournamentRoomList
{
    public class TournamentRoomListController : MonoBehaviour
    {
        const string SCREEN_TAG = "TournamentRoomListScreen";
        public GUI gui;

        /// <summary>
        /// Read once in Awake from the payload stored under "TournamentRoomList". The request
        /// coroutine and every entry read it afterwards.
        /// </summary>
        Tournament tournament;
        public Sprite[] tutSprite;
        /// <summary>
        /// Counts NextTut calls since the last OpenTut. The tutorial closes when the count reaches
        /// 1.
        /// </summary>
        int tutInt;
        public Image tut;

        public GameObject loading;

        #region UNITY MONOBEHAVIOUR METHODS

        void Awake()
        {
            AudioManager.Instance.PlayMusic("Audio/BGM/bgm-tournament");
            // This has to happen in Awake, before Start launches the request, because the
            // coroutine sends tournament.Id and copies the tournament's fields into each entry.
            tournament = ScenePayload.Instance.GetPayload<Tournament>("TournamentRoomList");

            // The header has two lines: the tournament name in yellow, then a white "Gem Required
            // :" label followed by the gem requirement in yellow. For example, GemReq 50 gives
            // "Gem Required : 50".
            gui.HeaderPanel.Description.text = Utils.StringExtension.With("<color=#ffff00>{0}</color>\n<color=#ffffff>Gem Required : </color> <color=#ffff00>{1} </color>", tournament.Name, tournament.GemReq);
            gui.HeaderPanel.BackButton.onClick.AddListener(() => {
                Back();
            });
        }

        public void Back(){
            // The loading overlay is turned on before the async load starts, so it covers the
            // screen until TournamentList replaces this scene.
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("TournamentList");            
        }

        /// <summary>
        /// Pushes a MessagePopUp with a fixed connection-error text and returns it, so the caller
        /// can wire the Ok button.
        /// </summary>
        MessagePopUp ShowErrorMessage()
        {
            MessagePopUp popUp = PopUpManager.Add<MessagePopUp>();

            popUp.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", "Can't Connect To Server");
            return popUp;
        }

        void Start()
        {
            StartCoroutine(getShowTournamentsRoomIEnumerator());

            // GetInt returns 0 for a key that was never set. So the tutorial shows on a first
            // visit and stays hidden once NextTut has stored 1.
            if (PlayerPrefs.GetInt("TournamentRoomTut") == 1){
                tut.gameObject.SetActive(false);
            }
            else{
                tut.gameObject.SetActive(true);
            }
        }

        public void NextTut(){
            // Starting from 0, the first call reaches 1, hides the tutorial and saves the flag.
            // Any further calls move past 1 and change nothing until OpenTut resets the counter.
            tutInt++;
            if (tutInt==1){
                tut.gameObject.SetActive(false);
                PlayerPrefs.SetInt("TournamentRoomTut", 1);
            }
        }

        public void OpenTut(){
            tutInt = 0;
            tut.gameObject.SetActive(true);
        }

        IEnumerator getShowTournamentsRoomIEnumerator()
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

            // This waiting popup is popped when the rooms arrive, before they are built, or by
            // Error on a network failure.
            PopUpManager.Add<WaitingPopUp>();

            // Posts the tournament id and the stored device id to the tournament_room endpoint,
            // using the player's bearer token.
            string url = LinkServer.url+"tournament_room";
            WWWForm form = new WWWForm();
            form.AddField("TournamentID", tournament.Id);
            form.AddField(LinkServer.DEVICE_ID,PlayerPrefs.GetString(LinkServer.DEVICE_ID));
            WWW www = new WWW(url, form.data, postHeader);
            yield return www;

            if (www.error == null)
            {
                SimpleJSON.JSONNode info = SimpleJSON.JSON.Parse(www.text);
                // The status is routed through the "SIMPAN" PlayerPrefs key before it is compared.
                // "LOGOUT" forces a logout. Any other status pops the waiting popup and builds the
                // list.
                PlayerPrefs.SetString("SIMPAN", info["status"]);
                if(PlayerPrefs.GetString("SIMPAN") == "LOGOUT"){
                        ForceLogout.Go();
                }else{
                    PopUpManager.Pop();

                    RectTransform content = gui.Content;

                    TournamentRoomListEntry entryPrefab = Resources.Load<TournamentRoomListEntry>("Prefabs/Tournament/TournamentRoomListEntry");
                    // The loop bound comes from the response's "count" field, not from the length
                    // of "data". Each index from 0 to count - 1 is read from "data". int.Parse
                    // throws if "count" is not a number.
                    int count = int.Parse(info["count"]);
                    for (int i = 0; i < count; i++)
                    {
                        TournamentRoomListEntry newRoom = Instantiate<TournamentRoomListEntry>(entryPrefab);
                        newRoom.loading = loading;
                        newRoom.TournamentName = tournament.Name;
                        newRoom.TournamensGemsRequired = tournament.GemReq.ToString();
                        newRoom.TournamensTimer = tournament.TimeLimit.ToString();
                        // Both branches set the same fields and the same colour. They differ only
                        // in whether the colour is set before or after OnDiKlik and the last
                        // SetParent call.
                        if(tournament.Id == 1){
                            newRoom.transform.SetParent(content, false);
                            newRoom.TournamentID = info["data"][i]["tournament_id"];
                            newRoom.ScheduleDay = info["data"][i]["schedule_day"];
                            newRoom.timeStart = info["data"][i]["schedule_time_start"];
                            newRoom.timeEnd = info["data"][i]["schedule_time_end"];
                            newRoom.Id = info["data"][i]["id"];
                            newRoom.InfoRoom.text = info["data"][i]["catatan"];
                            newRoom.RoomName.text = info["data"][i]["name"];
                            newRoom.name =  info["data"][i]["name"];
                            // The "warna" value also passes through "SIMPAN". "hijau" maps to
                            // green, "putih" to white, "kuning" to yellow and "merah" to red. Any
                            // other value leaves the prefab's text colour.
                            PlayerPrefs.SetString("SIMPAN", info["data"][i]["warna"]);
                            if(PlayerPrefs.GetString("SIMPAN") == "hijau"){
                                    newRoom.InfoRoom.color = Color.green;
                            }else if(PlayerPrefs.GetString("SIMPAN") == "putih"){
                                    newRoom.InfoRoom.color = Color.white;
                            }else if(PlayerPrefs.GetString("SIMPAN") == "kuning"){
                                    newRoom.InfoRoom.color = Color.yellow;
                            }else if(PlayerPrefs.GetString("SIMPAN") == "merah"){
                                    newRoom.InfoRoom.color = Color.red;
                            }
                            // OnDiKlik adds a new click listener on every call, so it is called
                            // once per new entry.
                            newRoom.OnDiKlik();
                            newRoom.transform.SetParent(content, false);
                        }else{
                            newRoom.transform.SetParent(content, false);
                            newRoom.TournamentID = info["data"][i]["tournament_id"];
                            newRoom.ScheduleDay = info["data"][i]["schedule_day"];
                            newRoom.timeStart = info["data"][i]["schedule_time_start"];
                            newRoom.timeEnd = info["data"][i]["schedule_time_end"];
                            newRoom.Id = info["data"][i]["id"];
                            newRoom.InfoRoom.text = info["data"][i]["catatan"];
                            newRoom.RoomName.text = info["data"][i]["name"];
                            newRoom.name =  info["data"][i]["name"];
                            newRoom.OnDiKlik();
                            newRoom.transform.SetParent(content, false);
                            PlayerPrefs.SetString("SIMPAN", info["data"][i]["warna"]);
                            if(PlayerPrefs.GetString("SIMPAN") == "hijau"){
                                    newRoom.InfoRoom.color = Color.green;
                            }else if(PlayerPrefs.GetString("SIMPAN") == "putih"){
                                    newRoom.InfoRoom.color = Color.white;
                            }else if(PlayerPrefs.GetString("SIMPAN") == "kuning"){
                                    newRoom.InfoRoom.color = Color.yellow;
                            }else if(PlayerPrefs.GetString("SIMPAN") == "merah"){
                                    newRoom.InfoRoom.color = Color.red;
                            }
                        }   
                    }
                }
            }
            else
            {
                Error();
            }
        }

        void Update()
        {
            // While timeScale is 0, the Escape check is skipped.
            if (Time.timeScale == 0.0f)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("TournamentList");
            }
        }

        void Error()
        {
             // First pops the waiting popup left by the request, then pushes the error popup. That
             // popup's Ok button pops it in turn.
             PopUpManager.Pop();
            MessagePopUp popUp = ShowErrorMessage();
            popUp.Ok.onClick.AddListener(() =>
            {
                PopUpManager.Pop();
            });
        }
        #endregion
    }

}
