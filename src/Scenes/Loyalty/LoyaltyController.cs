/*
 * Runs the loyalty screen. Awake starts the shared background music, wires the header's back
 * button to show the loading overlay and load the main menu, and loads the LoyaltyItem prefab from
 * Resources. Escape in Update takes the same route back unless time is paused. Helper methods show
 * a server error popup or open a web page for a redeemed item.
 */
using Facebook.Unity;
using SimpleJSON;
using UI;
using UnityEngine;

using Audio;
using Utils;
using UnityEngine.SceneManagement;
using UI.PopUp;
namespace Scenes.Loyalty
{
    /// <summary>
    /// Inspector-assigned header and content container; it is kept apart from the main menu's GUI
    /// by its namespace.
    /// </summary>
    public class GUI: MonoBehaviour
	{
		public HeaderPanel HeaderPanel;
		public RectTransform Content;
	}

    public class LoyaltyController : MonoBehaviour
    {
        const string SCREEN_TAG = "LoyaltyScreen";
        

        public GUI gui;

        protected LoyaltyItem LoyaltyItemInstance;

        public GameObject loading;
        
        private void Awake()
        {
            Singleton<AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-general");

            gui.HeaderPanel.BackButton.onClick.AddListener(() => {
				loading.SetActive(true);

                SceneManager.LoadSceneAsync("MainMenu");
			});
            
            // Resources.Load returns null when no prefab exists at this path.
            LoyaltyItemInstance = Resources.Load<LoyaltyItem>("Prefabs/LoyaltyStore/LoyaltyItem");
            
        }

        private void Start()
        {
            

        }

        
        private UI.PopUp.MessagePopUp ShowErrorMessage(Backend.Models.Error error)
        {
            var message = PopUpManager.Add<MessagePopUp>();
            // The template puts the error status in red rich text before the message.
            message.Message.text = "<color=#ff0000>{0}</color> - {1}"
                .With(error.Status, error.Message);

            return message;
		}


        private void Update(){
            if(Time.timeScale == 0)
            {
                return;
            }

            if(Input.GetKeyDown(KeyCode.Escape)){
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("MainMenu");
			}

        }

        private void OnRedeem(Backend.Models.LoyaltyItemData item)
        {
            // The item is not used; every redeem opens the same page.
            Application.OpenURL("https://fenmenia.example/");
        }

    }
}
