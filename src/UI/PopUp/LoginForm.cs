using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    /// <summary>
    /// The email login form; LoginController reads its Email and Password children by name.
    /// </summary>
    public class LoginForm : MonoBehaviour
    {
        public Button Ok;
        public Button Create;
        public Button Cancel;
    }
}
