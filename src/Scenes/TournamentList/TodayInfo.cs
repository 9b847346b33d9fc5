using Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scenes.TournamentList
{
    /// <summary>
    /// One room of a calendar day; its button opens the room as TournamentRoomListEntry does.
    /// </summary>
    public class TodayInfo : MonoBehaviour
    {
        public string TournamentID;
        public string Id;
        /// <summary>
        /// Hides Object.name; TournamentController sets it to the room's name.
        /// </summary>
        public string name;
        public string ScheduleDay;
        public string timeStart;
        public string timeEnd;

        public GameObject loading;

        public void OpenRoom()
        {
            PlayerPrefs.SetString("TournamentID", TournamentID);

            JackpotFishing.detailGame = new DetailGame
            {
                TournamentID = TournamentID,
                RoomID = Id,
                RoomName = name,
                ScheduleDate = ScheduleDay,
                TimeStart = timeStart,
                TimeEnd = timeEnd
            };

            loading.SetActive(true);
            SceneManager.LoadSceneAsync("NewDetailFormFree");
        }
    }
}
