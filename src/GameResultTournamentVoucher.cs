/*
 * Shows the tournament result screen and lets a winner submit a phone number for a reward. Start
 * plays a sound, then cekRewardVoucher asks the server with Sending "false" whether the player
 * won. It fills the Winner or Loss panel, stores the server's phone number in hp and sets cek. The
 * OK button then runs ceking, which either moves on to the NewDetailFormFree scene or first posts
 * the typed number through sendPhoneNumber with Sending "true". Both requests go to the same
 * leaderboard_reward_pulsa endpoint with the player's bearer token.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Audio;
using SimpleJSON;
using UnityEngine.SceneManagement;



public class GameResultTournamentVoucher : MonoBehaviour
{
    public AudioClip sfxOpenResult;

    public GameObject Winner;
    public GameObject Loss;

    public Text position, score;

    public Button ok;

    private bool cek;

    public GameObject loading;

    // Use this for initialization
    void Start()
    {
        Singleton<AudioManager>.Instance.PlaySound(sfxOpenResult);
        // The request is still running when the listener below is attached. If OK is pressed
        // before the reply arrives, cek is still false and ceking goes straight to the next scene.
        StartCoroutine(cekRewardVoucher());
        ok.onClick.AddListener(delegate {
            ceking();
        });
    }

    /// <summary>
    /// Holds the phone number the server reported. It stays empty when the server returned "0" or
    /// the check failed.
    /// </summary>
    private string hp = string.Empty;
    
    private void ceking()
    {
        if (cek == true)
        {
            try
            {
                // Sends again only when the typed number differs from the stored one. Both sides
                // are parsed as long, so an empty hp or non-numeric input throws and also ends in
                // sendPhoneNumber; for example, hp "" with input "0812" throws and the number is
                // posted.
                if (long.Parse(Winner.transform.Find("Input").Find("Input").GetComponent<InputField>().text) == long.Parse(hp))
                {
                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("NewDetailFormFree");
                }
                else
                {
                    StartCoroutine(sendPhoneNumber());
                }
            }
            catch
            {
                StartCoroutine(sendPhoneNumber());
            }
        }
        else
        {
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("NewDetailFormFree");
        }
    }

    IEnumerator sendPhoneNumber()
    {

        // This waiting popup is removed by Pop on success, or inside Error on failure.
        UI.PopUp.PopUpManager.Add<UI.PopUp.WaitingPopUp>();
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

        var url = LinkServer.url + "leaderboard_reward_pulsa";

        WWWForm form = new WWWForm();

        form.AddField("RoomID", Core.JackpotFishing.detailGame.RoomID);
        form.AddField("Phone", Winner.transform.Find("Input").Find("Input").GetComponent<InputField>().text);
        form.AddField("Sending", "true");
        // Unlike the check request, the submission also carries THE_KEY.
        form.AddField("THE_KEY", LinkServer.THE_KEY);

        WWW www = new WWW(url, form.data, postHeader);

        yield return www;

        if(www.error == null)
        {

            UI.PopUp.PopUpManager.Pop();

            loading.SetActive(true);
            SceneManager.LoadSceneAsync("NewDetailFormFree");
        }
        else
        {
            // Error pops the waiting popup and shows a message whose OK returns to MainMenu.
            Error();
        }
    }

    IEnumerator cekRewardVoucher()
    {
        UI.PopUp.PopUpManager.Add<UI.PopUp.WaitingPopUp>();
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

        var url = LinkServer.url + "leaderboard_reward_pulsa";

        WWWForm form = new WWWForm();

        form.AddField("RoomID", Core.JackpotFishing.detailGame.RoomID);
        form.AddField("Sending", "false");
        form.AddField("Phone", string.Empty);
        
        WWW www = new WWW(url, form.data, postHeader);

        yield return www;

        if(www.error == null)
        {
            UI.PopUp.PopUpManager.Pop();
            var dataPar = JSON.Parse(www.text);

            var pos = 0;
            // pos ends equal to yourPosition, for example 3 after three passes. long.Parse throws
            // when the field is absent or not a number.
            for(var i=0; i<long.Parse(dataPar["data"]["yourPosition"]); i++)
            {
                pos++;
            }

            // The "SIMPAN" preference serves as a scratch slot: each value is written and then
            // read back straight away, so it ends up holding the status field.
            PlayerPrefs.SetString("SIMPAN", dataPar["data"]["winner"]);

            if(PlayerPrefs.GetString("SIMPAN") == "true")
            {
                cek = true;
                // For example, pulsaReward "25000" formats invariantly as "25,000", and the
                // Replace below turns it into "25.000".
                var rewardFinal = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0,0}", double.Parse(dataPar["data"]["pulsaReward"]));
                rewardFinal = rewardFinal.Replace(",", ".");
                Winner.SetActive(true);
                Winner.GetComponent<Text>().text = "Pulsa Reward : Rp. " + rewardFinal;
                PlayerPrefs.SetString("SIMPAN", dataPar["data"]["phone"]);
                // A phone of "0" means none is on record, so the field is cleared and hp stays
                // empty.
                if (PlayerPrefs.GetString("SIMPAN") != "0")
                {
                    Winner.transform.Find("Input").Find("Input").GetComponent<InputField>().text = PlayerPrefs.GetString("SIMPAN");
                    hp = PlayerPrefs.GetString("SIMPAN");
                }
                else
                {
                    Winner.transform.Find("Input").Find("Input").GetComponent<InputField>().text = "";
                }

                PlayerPrefs.SetString("SIMPAN", dataPar["data"]["status"]);
                // Status "1" locks the input so the number already sent cannot be edited; any
                // other status leaves it editable.
                if (PlayerPrefs.GetString("SIMPAN") == "1")
                {
                    Winner.transform.Find("Input").Find("Input").GetComponent<InputField>().interactable = false;
                    Winner.transform.Find("StatusSend").GetComponent<Text>().text = "Status : Terkirim";
                }
                else
                {
                    Winner.transform.Find("Input").Find("Input").GetComponent<InputField>().interactable = true;
                    Winner.transform.Find("StatusSend").GetComponent<Text>().text = "Status : Silahkan masukan data";
                }
            }
            else
            {

                Loss.SetActive(true);
                Loss.GetComponent<Text>().text = "";
            }

            position.text = "Your Position Is " + dataPar["data"]["yourPosition"];
            score.text = "Score " + dataPar["data"]["yourScore"] + " KG";
        }
        else
        {
            // On a failed check only the waiting popup is removed. cek stays false, so OK leads to
            // the next scene without sending anything.
            UI.PopUp.PopUpManager.Pop();
        }
    }

    private UI.PopUp.MessagePopUp ShowErrorMessage(string error)
    {
        UI.PopUp.MessagePopUp mp = UI.PopUp.PopUpManager.Add<UI.PopUp.MessagePopUp>();
        // Returns the popup so the caller can attach its own OK handler.
        mp.Message.text = Utils.StringExtension.With("<color=#ff0000>{0}</color> - {1}", "Error", error);

        return mp;
    }

    private void Error()
    {
        UI.PopUp.PopUpManager.Pop();
        var mp = ShowErrorMessage("Can't Connect To Server");

        mp.Ok.onClick.AddListener(delegate {
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("MainMenu");
        });
    }
}
