/*
 * Runs the free-mode menu screen: it plays its music, sends the back button and the Escape key to
 * the main menu, and wires the cast-off button to start a game. With no player logged in, the game
 * starts from five locally rolled fish and no session. Otherwise GotoGame first asks the server
 * for a play session and five fish. Both paths hand their GameInitData to the Game scene through
 * the ScenePayload singleton under the "Game" key, then show the loading object while the scene
 * loads.
 */
using UnityEngine;
using UI.PopUp;
using Core;
using Backend;
using Utils;
using System.Collections.Generic;
using Audio;
using UnityEngine.SceneManagement;
using Backend.Models;

namespace Scenes.FreeMode
{
    public class FreeModeController : MonoBehaviour
    {
        const string SCREEN_TAG = "FreeModeScreen";

        public GUI gui;
        public GameObject loading;
        /// <summary>
        /// Chains server calls: once the session request succeeds, five fish requests go out at
        /// once with its play token, all adding to one shared list. Each arrival raises the
        /// progress text by 20 percent, so the third fish shows 60. Only the arrival that brings
        /// the count to five stores the payload and loads the scene. Any failed request removes the
        /// waiting pop-up and shows the error.
        /// </summary>
        void GotoGame()
        {
            var waitPopUp = PopUpManager.Add<WaitingPopUp>();

            waitPopUp.Message.text = "Requesting game...";
            ServiceAPI.GetFreeModePlay(JackpotFishing.Player.Token, (session) =>
            {
                List<TargetFish> targets = new List<TargetFish>();
                for (int i= 0; i < 5; i++)
                {

                    ServiceAPI.GetFreeModeFish(JackpotFishing.Player.Token, session.PlayToken, (fish) =>
                    {
                        targets.Add(fish);
                        waitPopUp.Message.text = "Processing... {0}%".With(targets.Count * 20);
                        if (targets.Count >= 5)
                        {
                            Singleton<ScenePayload>.Instance.SetPayload<Core.Models.GameInitData>("Game", new Core.Models.GameInitData {
                                Mode = Core.Models.GameMode.Free,
                                Session = session,
                                Targets = targets,
                                TimeLimit = 0f,
                                RoomName = "FreeMode"
                            });
                            loading.SetActive(true);

                            SceneManager.LoadSceneAsync("Game");
                        }
                    }, (error) =>
                    {
                        PopUpManager.Pop();
                        ShowErrorMessage(error);
                    });
                }
            }, (error) =>
            {
                PopUpManager.Pop();
                ShowErrorMessage(error);
            });
        }

        MessagePopUp ShowErrorMessage(Error error)
        {
            var message = PopUpManager.Add<MessagePopUp>();

            // The status is wrapped in a red rich-text color tag and followed by the error
            // message.
            message.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error.Status, error.Message);

            return message;
        }

        private void Awake()
        {
            Singleton<AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-free-mode");
            gui.HeaderPanel.BackButton.onClick.AddListener(() =>
            {
                loading.SetActive(true);

                SceneManager.LoadSceneAsync("MainMenu");
            });

            
            // With no player there is no token, so the server path cannot run; the offline game
            // gets a null Session and targets rolled on the client.
            if (JackpotFishing.Player == null)
            {
                gui.CastOffButton.onClick.AddListener(() =>
                {
                    Singleton<ScenePayload>.Instance.SetPayload<Core.Models.GameInitData>("Game", new Core.Models.GameInitData
                    {
                        Mode = Core.Models.GameMode.Free,
                        Session = null,
                        Targets = GetRandomTargetFish(),
                        TimeLimit = 0f,
                        RoomName = "FreeMode"
                    });
                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("Game");
                });
            }
            else
            {
                gui.CastOffButton.onClick.AddListener(GotoGame);
            }
            
        }

        /// <summary>
        /// Makes five independent picks from FishData, so the same species can repeat, and FishData
        /// must hold at least one entry. FishId is the list index and FishToken stays null. Score
        /// rounds the weight up, so a weight of 3.2 scores 4.
        /// </summary>
        List<TargetFish> GetRandomTargetFish()
        {
            int count = JackpotFishing.FishData.Count;
            List<TargetFish> targets = new List<TargetFish>();

            for (int i = 0; i < 5; i++)
            {
                var index = UnityEngine.Random.Range(0, count);

                var fishdata = JackpotFishing.FishData[index];

                var fish = new TargetFish();

                fish.FishId = index;
                fish.FishToken = null;
                fish.Weight = UnityEngine.Random.Range(fishdata.Weight.Min, fishdata.Weight.Max);
                fish.Score = Mathf.CeilToInt(fish.Weight);

                targets.Add(fish);
            }

            return targets;
        }

        private void Update()
        {
            // Ignores Escape while the game is paused with a timeScale of 0.
            if (Time.timeScale == 0)
                return;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                loading.SetActive(true);
                SceneManager.LoadSceneAsync("MainMenu");
            }
        }
    }
}
