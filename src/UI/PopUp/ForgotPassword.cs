using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    /// <summary>
    /// The password reset form; LoginController reads its Email child by name.
    /// </summary>
    public class ForgotPassword : MonoBehaviour
    {
        public Button Ok;
        public Button Cancel;
    }
}
