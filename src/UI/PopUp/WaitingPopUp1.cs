/*
 * An empty waiting popup component with no fields or logic.
 */
using UnityEngine;

namespace UI.PopUp
{
    public class WaitingPopUp1 : MonoBehaviour
    {
    }
}
