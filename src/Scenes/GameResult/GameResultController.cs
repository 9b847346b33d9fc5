/*
 * Builds the end-of-game result screen from the payload stored under "GameResult". Awake reads it,
 * keeps only the caught fish, reports the finished session to the backend by mode and wires the
 * fish buttons. Start runs after Awake, fills the texts and shows the first fish. The FishIndex
 * setter is the one place that redraws the fish name and image, and the navigation methods show
 * the loading overlay before loading the next scene.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Backend;
using Backend.Models;

using Core;
using Core.Models;

using UI;

using Utils;
using Audio;

namespace Scenes.GameResult
{
    public class GameResultController : MonoBehaviour
    {
        public GUI gui;
        public AudioClip sfxOpenResult;
        List<TargetFish> Caught;

        GameResultData gameResult;

        private const string SCREEN_TAG = "GameResultScreen";

        private int _fishIndex = 0;

        public  GameObject   loading;

        /// <summary>
        /// Wraps around in both directions. With 3 fish, index 2 plus one gives 3 % 3 = 0, and
        /// index 0 minus one gives -1, which maps to 2. With no caught fish the setter does nothing
        /// and the index stays 0.
        /// </summary>
        private int FishIndex
        {
            get { return _fishIndex; }
            set
            {
                if (Caught == null || Caught.Count == 0)
                {
                    return;
                }

                if(value < 0)
                {
                    _fishIndex = Caught.Count - 1;
                }
                else
                {
                     _fishIndex = value % Caught.Count;
                }


                var fishName = JackpotFishing.FishData[Caught[_fishIndex].FishId].Name;
                var weight   = Caught[_fishIndex].Weight;
                
                gui.texts.fishName.text= "{0} (<color=#ffff00>{1:F1}</color> Kg)".With(fishName, weight);
                

                // The image is hidden before the asynchronous load, so the previous fish's picture
                // is not shown next to the new name. The callback makes it visible again.
                gui.FishImage.sprite = null;
                gui.FishImage.color  = Color.clear;

                string fishImage = JackpotFishing.FishData[Caught[_fishIndex].FishId].FishImage;
                TextureCache.GetTexture2D(fishImage, (sprite) =>
                {
                    gui.FishImage.sprite = sprite;
                    gui.FishImage.color  = Color.white;
                });
            }

        }

        private void Awake()
        {
            Singleton<AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-general");

            gameResult = Singleton<ScenePayload>.Instance.GetPayload<GameResultData>("GameResult");
            // Without the payload, Awake stops early and leaves the buttons unwired. Start checks
            // the same field and skips filling the screen.
            if (gameResult == null)
            {
                Debug.LogErrorFormat("Invalid Game Result Data");
                return;
            }

            Caught = gameResult.Result.FindAll(f => { return f.isCaught == TargetFish.Status.Caught; });

            switch(gameResult.Mode)
            {
                case GameMode.Free:
                    // The session is reported only when one exists. Player.CopyFrom and Debug.Log
                    // are passed as the call's two callbacks.
                    if(gameResult.Session != null)
                    {
                        ServiceAPI.SetFreeModePlay(
                            JackpotFishing.Player.Token,
                            gameResult.Session.PlayToken,
                            JackpotFishing.Player.CopyFrom,
                            Debug.Log
                        );
                    }
                break;
                case GameMode.Tournament:
                    if (gameResult.Session != null)
                    {
                        ServiceAPI.SetTournamentModePlay(
                            JackpotFishing.Player.Token,
                            gameResult.Session.PlayToken, 
                            JackpotFishing.Player.CopyFrom, 
                            Debug.Log
                        );
                    }
                break;
            }
            

            gui.buttons.prevFish.onClick.AddListener(OnPreviousFish);
            gui.buttons.nextFish.onClick.AddListener(OnNextFish);
        }

        private void Start()
        {
            if (gameResult == null)
            {
                return;
            }

            Singleton<AudioManager>.Instance.PlaySound(sfxOpenResult);
            gui.texts.fishCaught.text = "Fish Caught: {0}".With(Caught.Count);
            gui.texts.score.text      = "{0:N0}".With(gameResult.Score);

            gui.texts.fishName.text   = string.Empty;

            // Gems are shown in both modes, but loyalty points only in tournament mode; other
            // modes display 0.
            if (gameResult.Mode == GameMode.Tournament)
            {
                gui.texts.gem.text      = "{0:N0}".With(gameResult.Coins);
                gui.texts.loyalty.text  = "{0:N0}".With(gameResult.Loyalty);
            }
            else
            {
                gui.texts.gem.text = "{0:N0}".With(gameResult.Coins);
                gui.texts.loyalty.text = "{0:N0}".With(0);
            } 


            // Assigning through the property rather than the field draws the first caught fish.
            FishIndex = 0;
        }

        public void OnPreviousFish()
        {
            FishIndex--;
        }

        public void OnNextFish()
        {
            FishIndex++;
        }

        public void OnRetry()
        {
            // Free mode replays the free game and tournament mode returns to the tournament list.
            // Any other mode does nothing.
            switch(gameResult.Mode)
            {
                case GameMode.Free:
                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("FreeMode");

                break;
                case GameMode.Tournament:
                    loading.SetActive(true);
                    SceneManager.LoadSceneAsync("TournamentList");
                break;
            }
        }

        void Update()
        {

            // Escape is ignored while Time.timeScale is 0, so the back key cannot leave this
            // screen then.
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
        
        public void OnNext()
        {
            loading.SetActive(true);
            SceneManager.LoadSceneAsync("MainMenu");
        }
    }
}
