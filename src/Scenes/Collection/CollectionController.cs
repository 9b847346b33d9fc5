/*
 * Builds the fish collection screen. Awake starts the background music, wires the back button to
 * MainMenu and loads the FishCollectionEntry prefab. Start first has JackpotFishing load the
 * player's caught fish, and only in that callback starts getShowFishCollection. That coroutine
 * fetches every fish from the fish_collection endpoint and adds one entry per fish under
 * gui.Content, marked caught when its id is in JackpotFishing.FishCollection. A "LOGOUT" status
 * forces a logout, and a network error shows a message popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Backend;
using System.Collections;
using Backend.Models;
using Core;
using System.Collections.Generic;
using System.Linq;
using Utils;
using Audio;
using UnityEngine.SceneManagement;
using UI;
using UI.PopUp;
using System;
using SimpleJSON;

namespace Scenes.Collection
{
    public class CollectionController : MonoBehaviour
    {
        const string SCREEN_TAG = "CollectionScreen";

        public GUI gui;

        FishCollectionEntry FishCollectionInstance;

        public GameObject loading;

        void Awake()
        {
            Singleton<AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-general");
            gui.HeaderPanel.BackButton.onClick.AddListener(delegate 
            {
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("MainMenu");
            });
            
            FishCollectionInstance = Resources.Load<FishCollectionEntry>("Prefabs/Collection/FishCollectionEntry");
        }

        void Update()
        {
            // While the game is paused with timeScale 0, Escape is ignored.
            if (Time.timeScale == 0)
                return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("MainMenu");
            }
        }

        void Start()
        {
            
            // Chaining the request to the load callback ensures FishCollection is filled before
            // entries check IsCaught.
            JackpotFishing.LoadFishCollection(collection => StartCoroutine(getShowFishCollection()));
            
        }

        private void ShowErrorMessage(string error, string error2)
        {
            MessagePopUp mp = PopUpManager.Add<MessagePopUp>();
            mp.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error, error2);
        }

        IEnumerator getShowFishCollection()
        {
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Accept", "application/json");
            postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

            PopUpManager.Add<WaitingPopUp>();
            string url = LinkServer.url + "fish_collection";

            WWWForm form = new WWWForm();

            form.AddField("THE_KEY", LinkServer.THE_KEY);
            form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));

            WWW www = new WWW(url, form.data, postHeader);
            yield return www;

            if (www.error == null)
            {
                PopUpManager.Pop();
                var dataPar = JSON.Parse(www.text);
                
                PlayerPrefs.SetString("SIMPAN", dataPar["status"]);

                if (PlayerPrefs.GetString("SIMPAN") == "LOGOUT")
                {
                    ForceLogout.Go();
                }
                else
                {
                    // Creates one entry per item up to count; the parses throw on missing or
                    // non-numeric fields.
                    for (var i = 0; i < int.Parse(dataPar["count"]); i++)
                    {
                        FishData data = new FishData();
                        FishData.CatchReward reward = new FishData.CatchReward();
                        // Rewards are zeroed here, so only the name, description, image and weight
                        // range come from the reply.
                        reward.Score = 0;
                        reward.Loyalty = 0;
                        reward.Gem = 0;
                        FishData.WeightRange range = new FishData.WeightRange();
                        range.Min = float.Parse(dataPar["data"][i]["weight_min"]);
                        range.Max = float.Parse(dataPar["data"][i]["weight_max"]);

                        data.Id = int.Parse(dataPar["data"][i]["id"]);
                        data.Name = dataPar["data"][i]["fish_name"];
                        data.Description = dataPar["data"][i]["fish_description"];
                        // The server sends a file name, which is appended to the fish image base
                        // url.
                        data.FishImage = LinkServer.urlFish + dataPar["data"][i]["fish_image"];
                        data.Reward = reward;
                        data.Weight = range;

                        FishCollectionEntry entry;
                        entry = Instantiate(FishCollectionInstance);
                        entry.IsCaught = JackpotFishing.FishCollection.Contains(data.Id);
                        entry.Data = data;
                        // Passing false keeps the prefab's local layout values instead of
                        // preserving its world position under the new parent.
                        entry.transform.SetParent(gui.Content, false);
                    }
                }
            }
            else
            {
                PopUpManager.Pop();
                ShowErrorMessage("Error", "Can't Connect To Server");
            }
            // Runs on both paths once the request has finished.
            www.Dispose();
        }
    }

    /// <summary>
    /// Holds the scene references the controller needs: the header whose back button it wires, and
    /// the content transform that receives the entries.
    /// </summary>
    public class GUI : MonoBehaviour
    {
        public HeaderPanel HeaderPanel;
        public RectTransform Content;
    }
}
