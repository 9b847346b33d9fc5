/*
 * Runs the gem shop screen. Awake starts the general music, hides the header's shop button and
 * makes the back button return to the main menu, and Escape does the same. The error handlers show
 * a popup and restore input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Core.Models;

using Backend;
using Backend.Models;

using UI;
using UI.PopUp;

using Utils;

using Audio;

namespace Scenes.GemShop
{
    public class GemShopController : MonoBehaviour
    {
        private const string SCREEN_TAG = "GemShopScreen";

        public GUI gui;

        public  GameObject   loading;

        private void Awake()
        {
            Singleton<AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-general");
            gui.HeaderPanel.ShopButton.gameObject.SetActive(false);

            // The loading overlay is switched on before the async scene load, so it covers the
            // screen while MainMenu loads.
            gui.HeaderPanel.BackButton.onClick.AddListener(() => {
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("MainMenu");
            });
        }

        private void OnDestroy()
        {
       
        }
        
        private void ShowErrorMessage(Error error)
        {
            MessagePopUp popUpMessage = PopUpManager.Add<MessagePopUp>();
            // Formats the error as its status in red, followed by its message.
            popUpMessage.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error.Status, error.Message);
        }

        private void OnConsumeError(string msg)
        {
            ShowErrorMessage(new Error(msg));
            // Makes the shop's CanvasGroup interactable again, so listings can be pressed after
            // the error.
            gui.GetComponent<CanvasGroup>().interactable = true;
        }

        private void OnPurchaseError(int id, string msg)
        {
            ShowErrorMessage(new Error(id, msg));
            gui.GetComponent<CanvasGroup>().interactable = true;
        }
        
        void Update()
        {

            if (Time.timeScale == 0)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("MainMenu");
            }
        }

    }
}
