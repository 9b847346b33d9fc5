/*
 * Cancel destroys the popup itself; Ok gets no listener here, so whoever opens it adds one, as
 * PointController does by popping it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    public class ConfirmationPopup : MonoBehaviour
    {
        public Text Message;
        public Button Ok;
        public Button Cancel;

        private void Awake()
        {
            Cancel.onClick.AddListener(() => Destroy(gameObject));
        }

        public void SetMessage(string message)
        {
            Message.text = message;
        }
    }
}
