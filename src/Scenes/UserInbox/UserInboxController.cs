/*
 * Runs the user inbox screen. Start fetches the inbox and builds one InboxMessage row per entry
 * under ContentView, and each row's click reaches DoClaimInbox through the static Instance. A
 * claim posts the entry id, rebuilds the list from the response and replaces
 * JackpotFishing.Player. The new User holds the returned id, gem and point totals and keeps the
 * old email, name and token. A LOGOUT status in either response forces a logout, and a network
 * error shows a message popup.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using Backend.Models;
using Core;
using UI.PopUp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Utils;
using UnityEngine.UI;

namespace Scenes.UserInbox
{
	public class UserInboxController : MonoBehaviour
	{

		private static UserInboxController instance = null;

		public static UserInboxController Instance
		{
			get { return instance; }
		}

		public GameObject prefabMessage;
		public GameObject ContentView;
		/// <summary>
		/// Holds the row GameObjects built by the fetches. CleanMessages destroys them before each
		/// rebuild.
		/// </summary>
		public List<GameObject> messages;

		private const string SCREEN_TAG = "UserInboxScreen";
		public GUI gui;

		public GameObject loading;

		void Awake()
		{
			// A second controller destroys its own GameObject and returns before wiring anything,
			// so Instance keeps pointing to the first one.
			if (instance != null && instance != this)
			{
				Destroy(this.gameObject);
				return;
			}
			else
			{
				instance = this;
			}

			AudioManager.Instance.PlayMusic("Audio/BGM/bgm-general");


			gui.HeaderPanel.BackButton.onClick.AddListener(() =>
			{
				loading.SetActive(true);
				SceneManager.LoadSceneAsync("MainMenu");
			});
		}

		void Start()
		{
			// Created here in Start, so the first CleanMessages call in getInbox finds an empty
			// list.
			messages = new List<GameObject>();
			StartCoroutine(getInbox());
		}

		void ShowErrorMessage(Backend.Models.Error error)
		{
			MessagePopUp popUp = PopUpManager.Add<MessagePopUp>();

			popUp.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error.Status, error.Message);
		}

		void Update()
		{
			if (Time.timeScale == 0.0f)
			{
				return; // No need to check it all
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				loading.SetActive(true);
				SceneManager.LoadSceneAsync("MainMenu");
			}
		}

		IEnumerator getInbox()
		{
			string url = LinkServer.url + "user_inbox";

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

			WWWForm form = new WWWForm();
			// Sends the fixed key and the stored device id with the player's bearer token.
			form.AddField("THE_KEY", LinkServer.THE_KEY);
			form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));
			WWW www = new WWW(url, form.data, postHeader);
			yield return www;

			if (www.error == null)
			{
				SimpleJSON.JSONNode info = SimpleJSON.JSON.Parse(www.text);

				if (info["status"] == "LOGOUT")
				{
					ForceLogout.Go();
				}
				else
				{
					CleanMessages();
					// The loop runs over the length of the "data" array, so an empty array builds
					// no rows. POIN and GEM are read with AsInt.
					for (int i = 0; i < info["data"].AsArray.Count; i++)
					{
						// Add Each Message to listviews
						GameObject obj = Instantiate(prefabMessage, ContentView.transform);
						InboxMessage im = obj.GetComponent<InboxMessage>();
						im.SetData(info["data"][i]["id"].AsInt, info["data"][i]["Message"], info["data"][i]["POIN"].AsInt, info["data"][i]["GEM"].AsInt);
						messages.Add(obj);
					}
				}
			}
			else
			{
				ShowErrorMessage(new Backend.Models.Error("Can't Connect To Server"));
			}
			www.Dispose();
		}

		public void DoClaimInbox(int inbox_id)
		{
			loading.SetActive(true);
			// The overlay stays on while the claim request runs. ClaimInbox turns it off when the
			// response arrives.
			StartCoroutine(ClaimInbox(inbox_id));
		}

		IEnumerator ClaimInbox(int inbox_id)
		{
			string url = LinkServer.url + "claim_inbox";

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + JackpotFishing.Player.Token);

			WWWForm form = new WWWForm();
			form.AddField("THE_KEY", LinkServer.THE_KEY);
			form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));
			form.AddField("id", inbox_id);
			WWW www = new WWW(url, form.data, postHeader);
			yield return www;
			// The overlay is hidden as soon as the response arrives, whether the request succeeded
			// or failed.
			loading.SetActive(false);
			if (www.error == null)
			{
				SimpleJSON.JSONNode info = SimpleJSON.JSON.Parse(www.text);

				if (info["status"] == "LOGOUT")
				{
					ForceLogout.Go();
				}
				else
				{
					// The claim response carries the whole updated inbox, so the list is rebuilt
					// from it the same way getInbox does.
					CleanMessages();

					for (int i = 0; i < info["data"].AsArray.Count; i++)
					{
						// Add Each Message to listviews
						GameObject obj = Instantiate(prefabMessage, ContentView.transform);
						InboxMessage im = obj.GetComponent<InboxMessage>();
						im.SetData(info["data"][i]["id"].AsInt, info["data"][i]["Message"], info["data"][i]["POIN"].AsInt, info["data"][i]["GEM"].AsInt);
						messages.Add(obj);
					}

					// The totals come from the response's "user" object, and int.Parse throws if
					// any of them is not numeric. Email, name and token are copied from the
					// current player.
					User user = new User
					{
						PlayerId = int.Parse(info["user"]["UserID"]),
						Gem = int.Parse(info["user"]["GEM"]),
						Loyalty = int.Parse(info["user"]["POIN"]),
						Email = JackpotFishing.Player.Email,
						Name = JackpotFishing.Player.Name,
						Token = JackpotFishing.Player.Token
					};
					JackpotFishing.Player = user;
				}
			}
			else
			{
				ShowErrorMessage(new Backend.Models.Error("Can't Connect To Server"));
			}
			www.Dispose();
		}

		void CleanMessages()
		{
			// Destroys every GameObject held in messages.
			for (int i = 0; i < messages.Count; i++)
			{
				Destroy(messages[i]);
			}
		}
	}
}
