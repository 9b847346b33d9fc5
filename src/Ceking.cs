/*
 * Works as a connection timeout: Just is destroyed 15 seconds after Start. Once Update sees it
 * gone, PopUpManager.Pop is called and an error pop-up offers a return to MainMenu.
 */
using UI.PopUp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Utils;

public class Ceking : MonoBehaviour
{
    public GameObject Just;
    public GameObject loading;

    private void Start()
    {
        Destroy(Just,15);
    }

    private void Update()
    {
        if( Just.gameObject == null)
        {
            PopUpManager.Pop();
            ShowErrorMessage("Error", "Can't Connect To Server");
        }
    }

    private void ShowErrorMessage(string error, string error2)
    {
      var popup = PopUpManager.Add<MessagePopUp>();
      popup.Ok.onClick.AddListener(() => SceneManager.LoadSceneAsync("MainMenu"));
      popup.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error, error2);
      
      // Destroying this object stops Update, so the error pop-up is added only once.
      Destroy(this.gameObject);
    }
}
