/*
 * A popup that lists today's tournament rooms and links them to their scenes. DisplayTodayInfo
 * clears the container and adds one row per room of each TournamentInfo. It matches the info's
 * name against the tournaments list so the tournament text opens OnTournamentClicked. For that
 * match it also asks ServiceAPI for the tournament rooms and wires the room text to OnRoomDetails,
 * using the server room whose name equals the row. Both handlers store a payload in ScenePayload
 * before loading the target scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Backend;
using Backend.Models;
using UI.PopUp;
using Utils;
using UnityEngine.UI;
using UnityEngine.Events;
using Core;
using UnityEngine.SceneManagement;

namespace UI.PopUp
{
    public class PopUp30min : PopUpDialog
    {
        public Button Close;
        public RectTransform Container;

        public GameObject prefabTodayInfo;
        public GameObject loading;
        // Use this for initialization
        void Start()
        {
            // The close button pops through PopUpManager. ClosePopUp is a separate path that
            // destroys this object directly and records the flag.
            Close.onClick.AddListener(PopUpManager.Pop);
        }

        public void ClosePopUp()
        {
            Destroy(transform.gameObject);
            PlayerPrefs.SetString("PopUpOn30min", "false");
        }

        public void DisplayTodayInfo(List<TournamentInfo> info, List<Tournament> tournaments)
        {
            while (Container.childCount > 0)
            {
                var todayInfo = Container.GetChild(0);
                // Destroy only takes effect at the end of the frame, so the child is detached
                // first. Otherwise childCount would never drop and the loop would not end.
                todayInfo.transform.SetParent(null);
                Destroy(todayInfo.gameObject);
            }

            foreach (var tournamentInfo in info)
            {

                foreach (TournamentRoom roomInfo in tournamentInfo.Rooms)
                {

                    var todayInfo = Instantiate(prefabTodayInfo).GetComponent<RectTransform>();
                    var tournamentText = todayInfo.Find("today");
                    var roomTextbtn = todayInfo.Find("room");
                    var scheduleText = todayInfo.Find("sched");

                    // The row is named after the room so the server callback can find the matching
                    // room by name later.
                    todayInfo.name = roomInfo.Name;
                    tournamentText.GetComponent<Text>().text = tournamentInfo.Name;
                    roomTextbtn.GetComponent<Text>().text = roomInfo.Name;
                    scheduleText.GetComponent<Text>().text = roomInfo.Schedule.ToString();

                    foreach (var tournament in tournaments)
                    {
                        // Only the first tournament with the same name is used, because of the
                        // break below. With no match, the row gets no click handlers.
                        if (tournament.Name == tournamentInfo.Name)
                        {
                            tournamentText.GetComponent<Button>().onClick.AddListener(delegate {
                                OnTournamentClicked(tournament);
                            });

                            // Sends one request per matched row. The reply arrives later and wires
                            // the room button then, so until it arrives, clicking the room text
                            // does nothing.
                            ServiceAPI.GetTournamentRooms(rooms =>
                            {
                                // If no server room has the row's name, the room text stays
                                // without a handler.
                                List<TournamentRoom> matchingRooms = rooms.FindAll(tournamentRoom => tournamentRoom.Name == todayInfo.name);

                                foreach (Backend.Models.TournamentRoom room in matchingRooms)
                                {
                                    if (todayInfo.name == room.Name)
                                    {
                                        roomTextbtn.GetComponent<Button>().onClick.AddListener(delegate
                                        {
                                            OnRoomDetails(room, tournament);
                                        });
                                        break;
                                    }
                                }
                            }, error =>
                            {
                                var popUp = PopUpManager.Add<MessagePopUp>();
                                popUp.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error.Status, error.Message);
                            });
                            break;

                        }
                    }

                    Container.AddChild(todayInfo);
                }

            }
        }

        public void OnTournamentClicked(Tournament info)
        {
            PlayerPrefs.SetInt("TournamentList", 1);
            // The payload is keyed by the name of the scene that will read it.
            Singleton<ScenePayload>.Instance.SetPayload("TournamentRoomList", info);
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("TournamentRoomList");
        }

        void OnRoomDetails(TournamentRoom roomInfo, Tournament tournament)
        {
            PlayerPrefs.SetInt("RoomDetail", 1);
            // The details scene receives both objects in one dictionary, under "Tournament" and
            // "RoomInfo".
            var payload = new Dictionary<string, object>();
            payload.Add("Tournament", tournament);
            payload.Add("RoomInfo", roomInfo);

            Singleton<ScenePayload>.Instance.SetPayload("TournamentRoomDetails", payload);
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("TournamentRoomDetails");
        }

        void OnRoomDetails2(TournamentRoom roomInfo)
        {
        }

    }

}
