/*
 * Holds an email input with OK and Cancel buttons, none wired here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    public class EnterEmailForm : MonoBehaviour
    {
        public Button Ok;
        public Button Cancel;
        public InputField Email;
    }
}
