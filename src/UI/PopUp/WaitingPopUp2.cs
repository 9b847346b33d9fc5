/*
 * A waiting popup variant that only holds a loading object reference.
 */
using UnityEngine;

namespace UI.PopUp
{
    public class WaitingPopUp2 : MonoBehaviour
    {
        public GameObject loading;
    }
}
