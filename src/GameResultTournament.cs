/*
 * Tournament result screen. Start plays a sound, wires the OK button to NewDetailFormFree and runs
 * getResult, which posts the current room id to leaderboard_reward with the player's bearer token.
 * The reply fills in the top three winners and the player's position, weight and prize, and then
 * replaces JackpotFishing.Player with the returned gem and point totals. A network failure shows
 * an error whose OK goes to MainMenu instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UI.PopUp;
using SimpleJSON;
using Audio;
using Utils;

public class GameResultTournament : MonoBehaviour {
	public AudioClip sfxOpenResult;
	public Text Position, Score, Gem, Loyalty, Date;
	public Button ok;
	public GameObject[] winner;
	public GameObject loading;

	void Start () {
		AudioManager.Instance.PlaySound (sfxOpenResult);
		StartCoroutine (getResult ());
		ok.onClick.AddListener (() => {
			PopUpManager.Pop ();
			loading.SetActive (true);
			    SceneManager.LoadSceneAsync ("NewDetailFormFree");
		});
	}

	IEnumerator getResult()
    {
		// The waiting popup stays up until the reply arrives. Success pops it, and Error pops it
		// before showing its own message.
		PopUpManager.Add<WaitingPopUp>();
        Dictionary<string, string> postHeader = new Dictionary<string, string>();

        postHeader.Add("Accept", "application/json");
        // JackpotFishing.Player and detailGame must be set before Start, or these lines throw.
        postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);
        string url = LinkServer.url+ "leaderboard_reward";

        WWWForm postData = new WWWForm();
        postData.AddField("RoomID", Core.JackpotFishing.detailGame.RoomID);

        	WWW www = new WWW(url, postData.data, postHeader);
        	yield return www;
        	if (www.error == null)
        	{
        		PopUpManager.Pop();
                JSONNode N = JSON.Parse(www.text);
                	PlayerPrefs.SetString("SIMPAN", N["data"]["Hasil"]);
        			// Unless Hasil is FAIL, exactly three winner slots are filled from
        			// Leaderboard, so winner needs at least three elements.
        			if (PlayerPrefs.GetString("SIMPAN") != "FAIL")
        			{
        				for (int winnerOn = 0; winnerOn < 3; winnerOn ++)
        				{
        					winner[winnerOn].SetActive(true);
        					winner[winnerOn].transform.Find("Name").GetComponent<Text>().text = N["data"]["Leaderboard"][winnerOn]["name_user"];
        					winner[winnerOn].transform.Find("Weight").GetComponent<Text>().text = N["data"]["Leaderboard"][winnerOn]["weight"];
        				}
        			}
        		// Position and weight are shown whether or not Hasil is FAIL.
        		Position.text = "Your Position :" + (string)N["data"]["Position"];
        		Score.text = "Score " + (string)N["data"]["Weight"] + " KG";
        		PlayerPrefs.SetString("SIMPAN", N["data"]["Position"]);
        		// The position string picks the prize row. "1" to "3" show PRIZE 1 to 3 with
        		// Prize_1 to Prize_3, and anything else, such as "7", shows PARTICIPATION with
        		// Prize_4.
        		if (PlayerPrefs.GetString("SIMPAN") == "1")
        		{
        			Gem.text = "PRIZE 1";
        			Loyalty.text = N["data"]["DataRoom"]["Prize_1"];
        		}else if (PlayerPrefs.GetString("SIMPAN") == "2")
        		{
        			Gem.text = "PRIZE 2";
        			Loyalty.text = N["data"]["DataRoom"]["Prize_2"];
        		}else if (PlayerPrefs.GetString("SIMPAN") == "3")
        		{
        			Gem.text = "PRIZE 3";
        			Loyalty.text = N["data"]["DataRoom"]["Prize_3"];
        		}else{
        			Gem.text = "PARTICIPATION";
        			Loyalty.text = N["data"]["DataRoom"]["Prize_4"];
        		}

        		// A new User replaces the shared one. The id, gems and points come from the reply
        		// through int.Parse, which throws on non-numeric text, while email, name and token
        		// are copied from the old object.
        		Core.JackpotFishing.Player = new Backend.Models.User {
        		PlayerId = int.Parse(N["data"]["UserData"]["UserID"]),
				Gem = int.Parse(N["data"]["UserData"]["GEM"]),
				Loyalty = int.Parse(N["data"]["UserData"]["POIN"]),
				Email = Core.JackpotFishing.Player.Email,
				Name = Core.JackpotFishing.Player.Name,
				Token = Core.JackpotFishing.Player.Token
				};
						// Leaves SIMPAN holding the reply's STATUS.
						PlayerPrefs.SetString("SIMPAN", N["data"]["STATUS"]);
        	}else{
        		Error();
        	}
    }

    /// <summary>
    /// Posts poin to tp_topup with the bearer token and waits, without reading the reply.
    /// </summary>
    IEnumerator TopUp(string poin)
    {
    	Dictionary<string, string> postHeader = new Dictionary<string, string>();

        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);
        string url = LinkServer.url+ "tp_topup";

        WWWForm postData = new WWWForm();
        postData.AddField("poin", poin);

        WWW www = new WWW(url, postData.data, postHeader);
        yield return www;
    }

    MessagePopUp ShowErrorMessage(string error)
	{
		var pop = PopUpManager.Add<MessagePopUp>();
		pop.Message.text = Utils.StringExtension.With("<color=#ff0000>{0}</color> - {1}", "Error", error);

		return pop;
	}

    void Error()
    {
    	// Pops the waiting popup first so the error message takes its place.
    	PopUpManager.Pop();
    	MessagePopUp popUp = ShowErrorMessage("Can't Connect To Server");
		popUp.Ok.onClick.AddListener(() => {
		    loading.SetActive(true);
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainMenu");
		});
    }
}
