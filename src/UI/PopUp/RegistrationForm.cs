using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    /// <summary>
    /// The registration form; LoginController reads its Email, Password, Name and Phone
    /// children by name.
    /// </summary>
    public class RegistrationForm : MonoBehaviour
    {
        public Button Ok;
        public Button Cancel;
    }
}
