/*
 * Logout switches on the loading overlay before calling ForceLogout.Go; Close destroys the popup
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.PopUp
{
    public class SettingsPopUp : MonoBehaviour
    {
        public Button Logout;
        public Button Close;
        public GameObject loading;

        private void Awake()
        {
            Logout.onClick.AddListener(() =>
            {
                loading.SetActive(true);
                ForceLogout.Go();
            });
            Close.onClick.AddListener(() => Destroy(gameObject));
        }
    }
}
