/*
 * A waiting popup with only a message text; PointController opens it before requests and pops it
 * after.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    public class WaitingPopUp : MonoBehaviour
    {
        public Text Message;
    }
}
