/*
 * One row in the tournament room list. The controller fills its public fields and texts, then
 * calls OnDiKlik to wire the Details button. A click copies the row's data into a new
 * JackpotFishing.detailGame, saves the tournament id in PlayerPrefs and loads the
 * NewDetailFormFree scene behind the loading overlay.
 */
using Backend.Models;
using Core;
using UI.PopUp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

namespace Scenes.TournamentRoomList
{
    public class TournamentRoomListEntry : MonoBehaviour
    {
        public Text RoomName;
        public Text InfoRoom;

        public Button Details;

        public string TournamentID;
        public string TournamentName;
        public string TournamensGemsRequired;
        public string TournamensTimer;
        /// <summary>
        /// Declared on this class, so the controller's newRoom.name assignment stores the room name
        /// here. This value becomes RoomName in detailGame.
        /// </summary>
        public string name;

        public string idle_time;
        public string ScheduleDay;
        public string prizeGems1;
        public string prizeGems2;
        public string prizeGems3;
        public string prizeGemsPartisipasi;

        public string prizeLoyalty1;
        public string prizeLoyalty2;
        public string prizeLoyalty3;
        public string prizeLoyaltyPartisipasi;

        public string Play;
        public string Register;
        public string Id;

        public string timeStart;
        public string timeEnd;

        TournamentRoom info;

        public GameObject loading;


        /// <summary>
        /// Setting it also copies the room's Name into the RoomName text.
        /// </summary>
        public TournamentRoom RoomInfo
        {
            set
            {
                info = value;
                RoomName.text = info.Name;
            }
            get
            {
                return info;
            }
        }

        MessagePopUp ShowErrorMessage()
        {
            MessagePopUp popUp = PopUpManager.Add<MessagePopUp>();

            popUp.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", "Can't Connect To Server");
            return popUp;
        }

        /// <summary>
        /// Each call adds another listener. Calling it twice on one entry would run showDetailRoom
        /// twice per click.
        /// </summary>
        public void OnDiKlik()
        {
            Details.onClick.AddListener(() =>
            {
                CekVideo();

            });
        }

        void CekVideo()
        {
                showDetailRoom();
        }

        void showDetailRoom()
        {
            PlayerPrefs.SetString("TournamentID", TournamentID);

            // TimeIdle takes the InfoRoom text, which the controller filled from the room's
            // "catatan" field. The prize, Play and Register fields are copied as they stand on
            // this instance.
            JackpotFishing.detailGame = new DetailGame
            {
                TournamentID = TournamentID,
                TournamentName = TournamentName,
                TournamentTimer = TournamensTimer,
                TournamentGemReq = TournamensGemsRequired,
                RoomID = Id,
                RoomName = name,
                ScheduleDate = ScheduleDay,
                TimeStart = timeStart,
                TimeEnd = timeEnd,
                TimeIdle = InfoRoom.text.ToString(),
                PrizeGem1 = prizeGems1,
                PrizeGem2 = prizeGems2,
                PrizeGem3 = prizeGems3,
                PrizeGemParticipant = prizeGemsPartisipasi,
                PrizeLoyalty1 = prizeLoyalty1,
                PrizeLoyalty2 = prizeLoyalty2,
                PrizeLoyalty3 = prizeLoyalty3,
                PrizeLoyaltyParticipant = prizeLoyaltyPartisipasi,
                Play = Play,
                Register = Register
            };

            loading.SetActive(true);
            SceneManager.LoadSceneAsync("NewDetailFormFree");
        }
    }
}
