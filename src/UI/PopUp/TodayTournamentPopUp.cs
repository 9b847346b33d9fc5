using UnityEngine;

namespace UI.PopUp
{
    /// <summary>
    /// The rooms of a calendar day; TournamentController fills its Header text and its
    /// Content/ScrollView/Container by name.
    /// </summary>
    public class TodayTournamentPopUp : MonoBehaviour
    {
        public GameObject loading;
    }
}
