/*
 * OK quits the application; Cancel destroys the popup directly rather than through
 * PopUpManager.Pop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    public class QuitPopUp : MonoBehaviour
    {
        public Button Ok;
        public Button Cancel;

        private void Awake()
        {
            Ok.onClick.AddListener(Application.Quit);
            Cancel.onClick.AddListener(() => Destroy(gameObject));
        }
    }
}
