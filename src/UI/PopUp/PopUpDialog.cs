/*
 * A popup component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace UI.PopUp
{
    public class PopUpDialog : MonoBehaviour
    {
    }
}
