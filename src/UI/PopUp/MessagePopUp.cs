/*
 * OK destroys the popup's object directly, leaving its PopUpManager stack entry to read as null
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    public class MessagePopUp : MonoBehaviour
    {
        public Text Message;
        public Button Ok;

        private void Awake()
        {
            Ok.onClick.AddListener(() => Destroy(gameObject));
        }
    }
}
