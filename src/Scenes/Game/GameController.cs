/*
 * Runs one fishing session as a state machine that Update drives through Idle, Cast, Hit, Reel,
 * Swipe and WaitSuccess, and the state property calls OnLeaveState and then OnEnterState on every
 * real change. Entering Hit picks the next uncaught target, and the activeFish setter starts a
 * server request that builds the fish, its random weight and its difficulty, then shows the
 * fishing meter. The player taps the meter and swipes to land the fish, and KlikOkSucces then
 * posts the weight to the free-mode or tournament endpoint and returns to Idle. In tournaments a
 * loop polls the server clock and leaderboard every second. When the countdown ends, scaled time
 * is frozen and a result scene loads after five unscaled seconds. Fields such as fish, setting and
 * activeFish, and PlayerPrefs keys such as "ALSO", carry state between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Backend;
using Backend.Models;
using UI.PopUp;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SimpleJSON;
using UI;
using Core;
using Core.Models;
using Audio;
using Utils;
using System;
using UnityEngine.UI;
using UnityEngine.Advertisements;

namespace Scenes.Game
{
	/// <summary>
	/// Unity will not attach this component to an object without an Animator; the animations driven
	/// here come from the separately assigned fisherMan, bobber and tapHand fields.
	/// </summary>
	[RequireComponent(typeof(Animator))]
	public class GameController : MonoBehaviour
	{
		private const string SCREEN_TAG = "GameScreen";
		/// <summary>
		/// Lockout in seconds after a reel tap; Update copies it into reelTapDelay and ignores taps
		/// until that reaches zero.
		/// </summary>
		private const float REEL_DELAY = 0.5f;

		/// <summary>
		/// Starting bait count and the denominator of the bait label; in free mode, entering Idle
		/// with zero baits ends the session.
		/// </summary>
		public int numberOfBait = 3;

		public GUI gui;
		public Animator fisherMan;
		public Animator bobber;
		public Animator tapHand;

		public AudioClip sfxThrowBait;
		public AudioClip sfxBaitBiten;
		public AudioClip sfxCastRod;
		public AudioClip sfxSignGood;
		public AudioClip sfxSignWarning;
		public AudioClip sfxSignFailed;
		public AudioClip sfxSignSuccess;
		protected bool stopTimer = false;

		public Text[] rangking;
		public GameObject Catch;
		public GameObject Timerrr;
		public GameObject ceking;
		/// <summary>
		/// Gate for reel taps: a Red, Yellow or Green result counts only while this is true, and
		/// each counted tap clears it. This class never sets it back to true itself.
		/// </summary>
		public bool ClickAktif = false;

		/// <summary>
		/// None is the initial value of _state and the default from/to argument, so the first
		/// assignment in Start runs OnEnterState(Idle) with no matching leave case.
		/// </summary>
		private enum FishingState
		{
			None = 0,

			Idle,
			Cast,
			Hit,
			Reel,
			Swipe,
			WaitSuccess
		}

		private FishingState _state;

		private int _bait;

		/// <summary>
		/// Same-value assignments return early, so the enter animations never replay. The leave
		/// hook runs before the enter hook and _state is stored last, so inside both hooks the
		/// property still reports the old state.
		/// </summary>
		private FishingState state
		{
			get { return _state; }
			set
			{
				if (_state == value)
				{
					return;
				}
				this.OnLeaveState(_state, value);
				this.OnEnterState(value, _state);
				_state = value;
            }
		}

		/// <summary>
		/// The setter refreshes the label as current/total; for example, 2 of 3 baits shows "2/3".
		/// </summary>
		private int baits
		{
			get { return _bait; }
			set
			{
				_bait = value;
				gui.texts.bait.text = "{0}/{1}".With(_bait, numberOfBait);
			}
		}

		/// <summary>
		/// Grace period in unscaled seconds after the end message; Update counts it with unscaled
		/// time because OnGameEnd sets timeScale to 0.
		/// </summary>
		private float timeLeftToDetailGame = 5f;
		private bool toDetailGame = false;
		/// <summary>
		/// Pushes a message popup with a red "Error" prefix; the caller wires the Ok button.
		/// </summary>
		private UI.PopUp.MessagePopUp ShowErrorMessage(string error)
		{
			var pop = PopUpManager.Add<UI.PopUp.MessagePopUp>();
			pop.Message.text = "<color=#ff0000>{0}</color> - {1}".With("Error", error);
			return pop;
		}

		/// <summary>
		/// Setting toDetailGame starts Update's countdown to the tournament result scene.
		/// </summary>
		private UI.PopUp.MessagePopUp ShowMessageEndGame()
		{
			toDetailGame = true;
			var pop = PopUpManager.Add<UI.PopUp.MessagePopUp>();
			pop.Message.text = "Tournament Already Ended";
			return pop;
		}

		private float _timer;

		/// <summary>
		/// The setter formats seconds as mm:ss; 300 shows "05:00" and 125.7 shows "02:05".
		/// </summary>
		private float timer
		{
			get { return _timer; }
			set
			{
				_timer = value;
				gui.texts.timer.text = "{0:D2}:{1:D2}".With(
					(int)(_timer / 60),
					(int)(_timer % 60)
				);
			}
		}

		/// <summary>
		/// Pops the current popup first so error popups do not stack. Ok restores timeScale to 1,
		/// because OnGameEnd may have set it to 0, and then loads MainMenu.
		/// </summary>
		private void ShowConnectionError()
		{
			PopUpManager.Pop();
			var pop = ShowErrorMessage("Can't Connect To Server");
			pop.Ok.onClick.AddListener(() =>
				{
					loading.SetActive(true);
					Time.timeScale = 1;
					SceneManager.LoadSceneAsync("MainMenu");
				}
			);
		}



		/// <summary>
		/// Chooses the background by mode, weekday and hour. Hours 6 through 17 map Monday to
		/// Sunday onto indexes 0 to 6, and any other hour uses 7 to 13, so both arrays need 14
		/// sprites. For example, Tuesday at 20 in free mode picks allFreeBackgrounds[8]. The hour
		/// string must parse as an int.
		/// </summary>
		private void GameTime(System.DayOfWeek day, string type, string hour)
        {
			int getHour = int.Parse(hour);

			Sprite newSpriteBackground = allFreeBackgrounds[0];
			if (getHour <= 17 && getHour >= 6)
			{
                if (type == "Tour")
				{
					switch (day)
					{
						case System.DayOfWeek.Monday:
							newSpriteBackground = allTourBackgrounds[0];
							break;
						case System.DayOfWeek.Tuesday:
							newSpriteBackground = allTourBackgrounds[1];
							break;
						case System.DayOfWeek.Wednesday:
							newSpriteBackground = allTourBackgrounds[2];
							break;
						case System.DayOfWeek.Thursday:
							newSpriteBackground = allTourBackgrounds[3];
							break;
						case System.DayOfWeek.Friday:
							newSpriteBackground = allTourBackgrounds[4];
							break;
						case System.DayOfWeek.Saturday:
							newSpriteBackground = allTourBackgrounds[5];
							break;
						case System.DayOfWeek.Sunday:
							newSpriteBackground = allTourBackgrounds[6];
							break;
						default:
							newSpriteBackground = allTourBackgrounds[0];
							break;
					}
				}
				else
				{
					switch (day)
					{
						case System.DayOfWeek.Monday:
							newSpriteBackground = allFreeBackgrounds[0];
							break;
						case System.DayOfWeek.Tuesday:
							newSpriteBackground = allFreeBackgrounds[1];
							break;
						case System.DayOfWeek.Wednesday:
							newSpriteBackground = allFreeBackgrounds[2];
							break;
						case System.DayOfWeek.Thursday:
							newSpriteBackground = allFreeBackgrounds[3];
							break;
						case System.DayOfWeek.Friday:
							newSpriteBackground = allFreeBackgrounds[4];
							break;
						case System.DayOfWeek.Saturday:
							newSpriteBackground = allFreeBackgrounds[5];
							break;
						case System.DayOfWeek.Sunday:
							newSpriteBackground = allFreeBackgrounds[6];
							break;
						default:
							newSpriteBackground = allFreeBackgrounds[0];
							break;
					}
				}

				
			}
			else
			{
				if (type == "Tour")
				{
					switch (day)
					{
						case System.DayOfWeek.Monday:
							newSpriteBackground = allTourBackgrounds[7];
							break;
						case System.DayOfWeek.Tuesday:
							newSpriteBackground = allTourBackgrounds[8];
							break;
						case System.DayOfWeek.Wednesday:
							newSpriteBackground = allTourBackgrounds[9];
							break;
						case System.DayOfWeek.Thursday:
							newSpriteBackground = allTourBackgrounds[10];
							break;
						case System.DayOfWeek.Friday:
							newSpriteBackground = allTourBackgrounds[11];
							break;
						case System.DayOfWeek.Saturday:
							newSpriteBackground = allTourBackgrounds[12];
							break;
						case System.DayOfWeek.Sunday:
							newSpriteBackground = allTourBackgrounds[13];
							break;
						default:
							newSpriteBackground = allTourBackgrounds[7];
							break;
					}
				}
				else
				{
					switch (day)
					{
						case System.DayOfWeek.Monday:
							newSpriteBackground = allFreeBackgrounds[7];
							break;
						case System.DayOfWeek.Tuesday:
							newSpriteBackground = allFreeBackgrounds[8];
							break;
						case System.DayOfWeek.Wednesday:
							newSpriteBackground = allFreeBackgrounds[9];
							break;
						case System.DayOfWeek.Thursday:
							newSpriteBackground = allFreeBackgrounds[10];
							break;
						case System.DayOfWeek.Friday:
							newSpriteBackground = allFreeBackgrounds[11];
							break;
						case System.DayOfWeek.Saturday:
							newSpriteBackground = allFreeBackgrounds[12];
							break;
						case System.DayOfWeek.Sunday:
							newSpriteBackground = allFreeBackgrounds[13];
							break;
						default:
							newSpriteBackground = allFreeBackgrounds[7];
							break;
					}
				}
			}
			// The same music track plays whatever background was chosen.
			AudioManager.Instance.PlayMusic("Audio/BGM/bgm-game-day");
			gui.images.background.sprite = newSpriteBackground;
		}

		/// <summary>
		/// Replaces the top popup with the end message and hides its Ok button, so only the
		/// toDetailGame countdown in Update leaves the scene.
		/// </summary>
		private void MessageEnd()
		{
			PopUpManager.Pop();
			var pop = ShowMessageEndGame();
			pop.Ok.gameObject.SetActive(false);
		}

		public Sprite[] allFreeBackgrounds;
		public Sprite[] allTourBackgrounds;

		private TargetFish _activeFish;
		/// <summary>
		/// A non-null value starts showFishData with the target's FishId; null only clears the
		/// field. Writing fields on the current target, as WaitSuccess does, does not run this
		/// setter again.
		/// </summary>
		private TargetFish activeFish
		{
			get { return _activeFish; }
			set
			{
				_activeFish = value;
				if (_activeFish == null)
				{
					return;
				}
				StartCoroutine(showFishData(_activeFish.FishId));
			}
		}

		/// <summary>
		/// Fish built by the last successful showFishData; WaitSuccess copies its id, name and
		/// weight for the later post.
		/// </summary>
		private FishData fish;
		/// <summary>
		/// Posts to the "fish" endpoint and reads the status. "LOGOUT" forces a logout and
		/// "Success" builds the fish, its difficulty and the bite cues. Any other status does
		/// nothing more, so the Hit timer runs out and the target fails.
		/// </summary>
		private IEnumerator showFishData(int idFish)
		{
			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

			string url = LinkServer.url + "fish";

			WWWForm form = new WWWForm();
			form.AddField("THE_KEY", LinkServer.THE_KEY);
			form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));

			WWW www = new WWW(url, form.data, postHeader);
			yield return www;
			if (www.error == null)
			{
				JSONNode dataObject = JSON.Parse(www.text);

				// The status goes through the PlayerPrefs key "SIMPAN", and the code below reuses
				// that key as scratch for the fish type and the gem value.
				PlayerPrefs.SetString("SIMPAN", (string)dataObject["status"]);
				if (PlayerPrefs.GetString("SIMPAN") == "LOGOUT")
				{
					ForceLogout.Go();
				}
				else if (PlayerPrefs.GetString("SIMPAN") == "Success")				
				{
						//Generate Data
						var fishData = new FishData();

						var rewards = new FishData.CatchReward();
						rewards.Score = 0;
						rewards.Loyalty = 0;
						rewards.Gem = 0;

						var weight = new FishData.WeightRange();
						// Both bounds must parse as floats, or the coroutine throws at this point
						// and the meter never appears.
						weight.Min = float.Parse((string)dataObject["data"]["weight_min"]);
						weight.Max = float.Parse((string)dataObject["data"]["weight_max"]);

						fishData.Id = int.Parse((string)dataObject["data"]["id"]); 
						fishData.Name = (string)dataObject["data"]["fish_name"]; 						
						fishData.Description = (string)dataObject["data"]["fish_description"];
						fishData.FishImage = (string)dataObject["data"]["fish_image"];
						
						fishData.Reward = 	rewards; 						
						fishData.Weight = 	weight;

					// Free mode never offers a bonus; clearing "ALSO" keeps bonus text out of the
					// success sign and the posted form.
					if (!IsTournament)
					{
						PlayerPrefs.SetString("ALSO", string.Empty);
						special.SetActive(false);
					}
					else
					{
						PlayerPrefs.SetString("ALSO", string.Empty);
						var found = false;
						special.SetActive(found);

						// A bonus is possible only when the fish type "0" meets tournament ID "1",
						// or a non-"0" type meets any other tournament ID; mismatched pairs get
						// nothing.
						PlayerPrefs.SetString("SIMPAN", (string)dataObject["data"]["type"]);
						if (PlayerPrefs.GetString("SIMPAN") == "0" && JackpotFishing.detailGame.TournamentID == "1")
						{
							found = true;
						}
						else if (PlayerPrefs.GetString("SIMPAN") != "0" && JackpotFishing.detailGame.TournamentID != "1")
						{
							found = true;
						}
						else
						{
							found = false;
						}

						if (found)
						{
							int gem = dataObject["data"]["GEM"].AsInt;
							int jackpot = dataObject["data"]["POIN"].AsInt;

							// The int overload of Random.Range(0, 100) gives 0 to 99, and a bonus
							// survives only if the roll is below PERCENTAGE_BONUS. For example, 30
							// keeps it 30% of the time, 0 never and 100 always.
							if (gem > 0 || jackpot > 0)
							{
								int percentageBonus = dataObject["data"]["PERCENTAGE_BONUS"].AsInt;
								int generatePercentageBonus = UnityEngine.Random.Range(0, 100);

								if (generatePercentageBonus >= percentageBonus)
								{
									gem = 0;
									jackpot = 0;
								}
							}

							// The rolled values pick the message: both nonzero, gem only, points
							// only or none, and "special" is shown only when some bonus is kept.
							PlayerPrefs.SetString("SIMPAN", gem.ToString());
							PlayerPrefs.SetString("SIMPAN2", jackpot.ToString());

							if (PlayerPrefs.GetString("SIMPAN") != "0" && PlayerPrefs.GetString("SIMPAN2") != "0")
							{
								special.SetActive(true);
								PlayerPrefs.SetString("ALSO", "Congratulation !\nYou Got " + (string)dataObject["data"]["POIN"] + " Poin And " + (string)dataObject["data"]["GEM"] + " Gem");
							}
							else if (PlayerPrefs.GetString("SIMPAN") != "0")
							{
								special.SetActive(true);
								PlayerPrefs.SetString("ALSO", "Congratulation ! You Got " + (string)dataObject["data"]["GEM"] + " Gem");
							}
							else if (PlayerPrefs.GetString("SIMPAN2") != "0")
							{
								special.SetActive(true);
								PlayerPrefs.SetString("ALSO", "Congratulation ! You Got " + (string)dataObject["data"]["POIN"] + " Poin");
							}
							else
							{
								special.SetActive(false);
								PlayerPrefs.SetString("ALSO", string.Empty);
							}
						}
					}

					// Uniform random weight between the server's min and max.
					fishData.WeightFish = UnityEngine.Random.Range(weight.Min, weight.Max);

					fish = fishData;
					// Weight picks the difficulty: 10 kg bands up to 120 kg, then 20 kg bands up
					// to 180 kg, then level 16. For example, 7.3 picks level[1], 45 picks
					// level[5], 135 picks level[13] and 200 picks level[16]; level[0] is never
					// chosen.
					if (fish.WeightFish < 10)
					{
						setting = GameDifficulty.level[1];
					}
					else if (fish.WeightFish < 20)
					{
						setting = GameDifficulty.level[2];
					}
					else if (fish.WeightFish < 30)
					{
						setting = GameDifficulty.level[3];
					}
					else if (fish.WeightFish < 40)
					{
						setting = GameDifficulty.level[4];
					}
					else if (fish.WeightFish < 50)
					{
						setting = GameDifficulty.level[5];
					}
					else if (fish.WeightFish < 60)
					{
						setting = GameDifficulty.level[6];
					}
					else if (fish.WeightFish < 70)
					{
						setting = GameDifficulty.level[7];
					}
					else if (fish.WeightFish < 80)
					{
						setting = GameDifficulty.level[8];
					}
					else if (fish.WeightFish < 90)
					{
						setting = GameDifficulty.level[9];
					}
					else if (fish.WeightFish < 100)
					{
						setting = GameDifficulty.level[10];
					}
					else if (fish.WeightFish < 110)
					{
						setting = GameDifficulty.level[11];
					}
					else if (fish.WeightFish < 120)
					{
						setting = GameDifficulty.level[12];
					}
					else if (fish.WeightFish < 140)
					{
						setting = GameDifficulty.level[13];
					}
					else if (fish.WeightFish < 160)
					{
						setting = GameDifficulty.level[14];
					}
					else if (fish.WeightFish < 180)
					{
						setting = GameDifficulty.level[15];
					}
					else
					{
						setting = GameDifficulty.level[16];
					}

					AudioManager.Instance.PlaySound(sfxBaitBiten);

					Handheld.Vibrate();
					tapHand.gameObject.SetActive(true);

					gui.images.tapToHit.enabled = true;
					// The fade's OnStart activates the meter but stops it, so it stays still until
					// entering Reel calls Run.
					gui.fishingMeter
						.GetComponent<CanvasGroup>()
						.DOFade(1, 0.25f)
						.OnStart(() =>
						{
							gui.fishingMeter.gameObject.SetActive(true);

							gui.fishingMeter.Stop();
						})
					;

					// Applies the chosen band sizes and marker speed, and Refresh is called after
					// all three are set.
					gui.fishingMeter.yellowBarSize = setting.YellowBar;
					gui.fishingMeter.greenBarSize = setting.GreenBar;
					gui.fishingMeter.speed = setting.MarkerSpeed;
					gui.fishingMeter.Refresh();
				}
			}
			else
			{
				ShowConnectionError();
			}
		}

		/// <summary>
		/// Only opens the dialog; its Ok handler is wired in Awake.
		/// </summary>
		public void OnMenuButtonClicked()
		{
			gui.quitDialog.gameObject.SetActive(true);
		}

		private GameInitData gameInitData;
		private GameDifficulty.Setting setting;

		/// <summary>
		/// Once no target is left in NotYet, five new targets are appended so that entering Hit
		/// finds one. All returns true on an empty list, so an empty list is filled too. The bobber
		/// is then shown, shrunk and placed by cast power.
		/// </summary>
		public void OnThrowBobber()
		{
			List<TargetFish> newTargets = new List<TargetFish>();
			TargetFish[] TargetFishes = new TargetFish[8];
			for (var i = 0; i < 5; i++)
			{
				TargetFishes[i] = new TargetFish();

				newTargets.Add(TargetFishes[i]);

			}
			if (gameInitData.Targets.All(f => f.isCaught != TargetFish.Status.NotYet))
			{
				gameInitData.Targets.AddRange(newTargets);
			}

			var bobberSr = bobber.GetComponent<SpriteRenderer>();
			bobberSr.enabled = true;
			bobberSr.sprite = null;

			bobber.enabled = true;
			bobber.Play("Splash");

			// Stronger casts land farther and look smaller. Power 0 gives scale 1 at (1, -1),
			// power 0.5 gives 0.75 at (1.75, -0.25) and power 1 gives 0.5 at (2.5, 0.5); Lerp
			// clamps the position but the scale formula is not clamped.
			float scale = 1.0f - 0.5f * gui.powerMeter.Power;

			Vector3 scaleVec = bobber.transform.localScale;
			Vector3 pos = bobber.transform.localPosition;

			scaleVec.x = scale;
			scaleVec.y = scale;
			bobber.transform.localScale = scaleVec;

			Vector3 min = new Vector3(1.0f, -1.0f, 0.0f);
			Vector3 max = new Vector3(2.5f, 0.5f, 0.0f);
			pos = Vector3.Lerp(min, max, gui.powerMeter.Power);

			bobber.transform.localPosition = pos;

			AudioManager.Instance.PlaySound(sfxThrowBait);
		}

		public void OnFinishCasting()
		{
		}


		/// <summary>
		/// Rounds the weight to two decimals, so 12.3456 becomes 1234.56, then 1235 and finally
		/// 12.35. Math.Round rounds exact halves to even, so 1234.5 gives 12.34.
		/// </summary>
		public void KlikOkSucces()
		{
			float returnWeight = (float)System.Math.Round(fishWeight * 100f) / 100f;

			if (!freeModenya)
			{
				StartCoroutine(sendFishWeight(Core.JackpotFishing.Player.PlayerId.ToString(), roomID, idFish.ToString(), fishName, returnWeight.ToString(), Core.JackpotFishing.Player.Name));
			}
			else
			{
				StartCoroutine(sendFishFreeMode(Core.JackpotFishing.Player.PlayerId.ToString(), idFish.ToString(), returnWeight.ToString()));
			}
		}

		/// <summary>
		/// YourWeight must already hold a parseable number; it keeps the heaviest catch. The catch
		/// count is raised before the request, so a failed post still counts, and it is shown in
		/// TimeServer because free mode has no countdown.
		/// </summary>
		private IEnumerator sendFishFreeMode(string userID, string fishID, string weight)
		{
			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

			string url = LinkServer.url + "send_fish_freeMode";
			if (float.Parse(YourWeight.text) < float.Parse(weight))
			{
				YourWeight.text = weight;
			}
			countFishFreeMode = countFishFreeMode + 1;

			TimeServer.text = countFishFreeMode.ToString();

			WWWForm form = new WWWForm();
			form.AddField("FishID", fishID);

			WWW www = new WWW(url, form.data, postHeader);
			yield return www;
			// On success the sign is hidden and Idle is entered, which starts the next cast
			// prompt.
			if (www.error == null)
			{
				gui.signSuccess.SetActive(false);
				state = FishingState.Idle;
				stopTimer = false;
			}
			else
			{
				ShowConnectionError();
			}

		}

		/// <summary>
		/// Tournament post with room, fish, rounded weight and the "ALSO" bonus text from the
		/// fetch; a network error leads through ShowConnectionError to the main menu.
		/// </summary>
		private IEnumerator sendFishWeight(string userID, string roomID, string fishID, string fishName, string weight, string nameUser)
		{
			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

			string url = LinkServer.url + "send_fish_gemMode";
			if (float.Parse(YourWeight.text) < float.Parse(weight))
			{
				YourWeight.text = weight;
			}

			WWWForm form = new WWWForm();
			form.AddField("RoomID", roomID);
			form.AddField("FishID", fishID);
			form.AddField("Weight", weight);
			form.AddField("also", PlayerPrefs.GetString("ALSO"));
			form.AddField("THE_KEY", LinkServer.THE_KEY);

			WWW www = new WWW(url, form.data, postHeader);
			yield return www;
			if (www.error == null)
			{
				gui.signSuccess.SetActive(false);
				state = FishingState.Idle;
				stopTimer = false;
			}
			else
			{
				ShowConnectionError();
			}

		}

		/// <summary>
		/// Seeds YourWeight with the player's current weight for the room, so later posts compare
		/// against the server's value.
		/// </summary>
		private IEnumerator cekYourWeight(string userID, string roomID)
		{

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

			string url = LinkServer.url + "leaderboard_current_weight";

			WWWForm form = new WWWForm();
			form.AddField("RoomID", roomID);

			WWW www = new WWW(url, form.data, postHeader);
			yield return www;
			if (www.error == null)
			{
				JSONNode myObject = JSON.Parse(www.text);
				YourWeight.text = (string)myObject["data"];
			}
			else
			{
				ShowConnectionError();
			}

		}



		/// <summary>
		/// Starts fresh clock and leaderboard requests every second without waiting for earlier
		/// ones, so replies can overlap. WaitForSeconds uses scaled time, so the loop stalls once
		/// OnGameEnd sets timeScale to 0.
		/// </summary>
		private IEnumerator onCoroutine()
		{
			while (true)
			{
				StartCoroutine(getTimeServer());
				StartCoroutine(getShowLeaderBoardIEnumerator());
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Sets counter from the server clock, so 1000 with timeEnd 1600 gives 600 seconds, or
		/// "10:00". timeEnd must be an integer string, and a failed request leaves the local
		/// countdown running.
		/// </summary>
		private IEnumerator getTimeServer()
		{

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

			string url = LinkServer.url + "server_time";

			WWWForm form = new WWWForm();
			form.AddField("THE_KEY", LinkServer.THE_KEY);

			WWW www = new WWW(url, form.data, postHeader);
			yield return www;
			if (www.error == null)
			{
				JSONNode myObject = JSON.Parse(www.text);
				counter = float.Parse((string)myObject["data"]);
				counter = int.Parse(timeEnd) - counter;
			}
			www.Dispose();

		}

		/// <summary>
		/// Each call before the fourth shows tutSprite[tutInt] and advances, so three sprites are
		/// needed. The fourth call hides the tutorial, stores GameTut = 1 and shows the fisherman.
		/// </summary>
		public void NextTut()
		{
			if (tutInt == 3) {
				tut.gameObject.SetActive(false);
				PlayerPrefs.SetInt("GameTut", 1);
				fisherManO.SetActive(true);
			}
			else
			{
				tut.sprite = tutSprite[tutInt];
				tutInt++;
			}

		}

		#region EnSimplifyCore
		/// <summary>
		/// Reads the "Game" payload before Start needs gameInitData. The quit dialog's Ok restores
		/// timeScale before loading MainMenu.
		/// </summary>
		private void Awake()
		{
			gameInitData = ScenePayload.Instance.GetPayload<GameInitData>("Game");
			gui.quitDialog.Ok.onClick.AddListener(() =>
				{
					loading.SetActive(true);
					Time.timeScale = 1;
				SceneManager.LoadSceneAsync("MainMenu");
				}
			);


		}

		private string fishName;
		private float fishWeight;
		private int idFish;

		private bool freeModenya;
		private int countFishFreeMode = 0;
		private string roomID;
		protected string timeStart;
		private string timeEnd;
		/// <summary>
		/// Seconds left in the tournament; 50 is used until the first server time reply replaces
		/// it.
		/// </summary>
		private float counter = 50f;
		public Text TimeServer;
		public Text YourWeight;

		private bool IsTournament = false;
		public GameObject special;
		public InputField diffInput;
		public Image tut;
		public Sprite[] tutSprite;
		int tutInt = 0;
		public GameObject fisherManO;

		protected bool hasShownFailed;

		public Text Position;
		public Text Name;
		public Text Weight;
		public GameObject loading;

		/// <summary>
		/// The tutorial shows until GameTut is 1, and tournament mode needs the stored string to be
		/// exactly "true". The bait label and the first Idle entry follow, and only tournaments
		/// start the weight check and the polling loop.
		/// </summary>
		void Start()
		{
			hasShownFailed = false;
			
            if ( PlayerPrefs.GetInt("GameTut") == 1 )
            {
                tut.gameObject.SetActive(false);
                fisherManO.SetActive(true);
            }
            else
            {
                tut.gameObject.SetActive(true);
                fisherManO.SetActive(false);
            }

			if (PlayerPrefs.GetString("isTournament") == "true")
			{
				IsTournament = true;
			}
			else
			{
				IsTournament = false;
			}

			counter = 50f;


			#region checkIfFreeMode
			if (!IsTournament)
			{
				gui.texts.title.text = "Free Mode";
				freeModenya = true;
				gui.liveRank.gameObject.SetActive(false);
				TimeServer.text = "0";
				
				GameTime(System.DateTime.Now.DayOfWeek, "Free", System.DateTime.Now.Hour.ToString());
			}
			else
			{
				gui.liveRank.gameObject.SetActive(IsTournament);
				gui.texts.title.text = JackpotFishing.detailGame.RoomName;
				roomID = JackpotFishing.detailGame.RoomID;
				timeStart = JackpotFishing.detailGame.TimeStart;
				timeEnd = JackpotFishing.detailGame.TimeEnd;
				GameTime(System.DateTime.Now.DayOfWeek, "Tour", System.DateTime.Now.Hour.ToString());
			}
			#endregion

			baits = numberOfBait;
			// The change from None to Idle runs EnterIdle, which starts the power meter intro.
			state = FishingState.Idle;

			activeFish = null;

			gui.powerMeter.gameObject.SetActive(false);
			gui.fishingMeter.gameObject.SetActive(false);

			gui.bait.gameObject.SetActive(!IsTournament);
			gui.timer.gameObject.SetActive(IsTournament);			

			Catch.SetActive(false);
			Timerrr.SetActive(false);

			timer = 300;

			if ( !freeModenya )
            {
				StartCoroutine(cekYourWeight(Core.JackpotFishing.Player.PlayerId.ToString(), Core.JackpotFishing.detailGame.RoomID));
				StartCoroutine(onCoroutine());


			}



		}

		/// <summary>
		/// A press counts only inside clickArea while the quit dialog is hidden. IsMouseButtonUp
		/// applies the same rules to releases.
		/// </summary>
		private bool IsMouseButtonDown()
		{
			var isClickingInClickArea = RectTransformUtility.RectangleContainsScreenPoint(
				gui.clickArea,
				Input.mousePosition,
				Camera.main);
			var isQuitButtonActive = gui.quitDialog.gameObject.activeInHierarchy;

			return Input.GetMouseButtonDown(0) && isClickingInClickArea && !isQuitButtonActive;
		}

		private bool IsMouseButtonUp()
		{
			var isClickingInClickArea = RectTransformUtility.RectangleContainsScreenPoint(
				gui.clickArea,
				Input.mousePosition,
				Camera.main);
			var isQuitButtonActive = gui.quitDialog.gameObject.activeInHierarchy;

			return Input.GetMouseButtonUp(0) && isClickingInClickArea && !isQuitButtonActive;
		}

		/// <summary>
		/// The sequence uses unscaled time, so it plays even while timeScale is 0. The prompt
		/// bounces from scale 0 over one second while the power meter fades in, and the meter stays
		/// stopped until the sequence completes.
		/// </summary>
		private void EnterIdle()
		{
			DOTween.Sequence()
				.OnStart(() =>
				{
					gui.images.tapToCast.enabled = true;
					gui.images.tapToCast.rectTransform.localScale = new Vector3(0, 0, 1);
					gui.images.tapToCast.color = new Color(1, 1, 1, 1);
					gui.powerMeter.gameObject.SetActive(true);
					gui.powerMeter.Stop();
				})
				.Insert(0, gui.images.tapToCast.transform.DOScale(1, 1).SetUpdate(true).SetEase(Ease.OutBounce))
				.Insert(0, gui.powerMeter.GetComponent<CanvasGroup>().DOFade(1, 0.25f).SetUpdate(true))
				.OnComplete(() =>
				{
					gui.powerMeter.Run();
				})
			.SetUpdate(true);
		}


		private void FetchFish()
		{
			EnterIdle();
		}

		private void OnEnterState(FishingState state, FishingState from = FishingState.None)
		{
			switch (state)
			{
				// In free mode, zero baits on return to Idle saves the targets as the "GameResult"
				// payload and loads the result scene.
				case FishingState.Idle:
					if (freeModenya && baits == 0)
					{
						ScenePayload.Instance.SetPayload("GameResult", new GameResultData
						{
							Session = gameInitData.Session,
							Mode = gameInitData.Mode,
							Result = gameInitData.Targets,
							RoomName = gameInitData.RoomName
						});
						loading.SetActive(true);
						SceneManager.LoadSceneAsync("GameResult");
					}
					if (IsTournament)
					{
						FetchFish();
					}
					else
					{
						EnterIdle();
					}

					// The bobber stays hidden between casts until OnThrowBobber enables it again.
					bobber.enabled = false;
					bobber.GetComponent<SpriteRenderer>().enabled = false;
					break;
				case FishingState.Cast:
					// The bite comes after a uniform 2 to 10 seconds.
					catchTimer = UnityEngine.Random.Range(2f, 10f);
					fisherMan.SetTrigger("Cast");

					AudioManager.Instance.PlaySound(sfxCastRod);

					break;
				// FirstOrDefault yields null when no target is NotYet, and the setter then fetches
				// nothing. Bait is spent here at the bite, so a cast cancelled during Cast costs
				// none.
				case FishingState.Hit:
					activeFish = gameInitData.Targets.FirstOrDefault(delegate (TargetFish f)
					{
						return f.isCaught == TargetFish.Status.NotYet;
					});

					baits--;
					// The player has three seconds to tap after the bite.
					hitTimer = 3f;

					bobber.SetTrigger("Biten");
					break;
				case FishingState.Reel:
					successCount = 0;
					failureCount = 0;

					gui.fishingMeter.Run();
					break;
				case FishingState.Swipe:
					gui.swipeDown.gameObject.SetActive(true);
					gui.swipeMeter.gameObject.SetActive(true);
					gui.swipeMeter
						.GetComponent<CanvasGroup>()
						.DOFade(1, 0.25f)
						.SetUpdate(true)
						.OnStart(() =>
						{

							

						})
					;

					// Clears the swipe start so a release without a press measures from zero.
					firstTouchPos = Vector3.zero;
					firstTouchTime = 0;
					break;
				case FishingState.WaitSuccess:
					stopTimer = true;
					gui.signSuccess.SetActive(true);
					gui.signSuccess.transform.localPosition = new Vector3(0, -400);

					// Copies this catch so KlikOkSucces posts these values.
					idFish = fish.Id;
					fishName = fish.Name;
					fishWeight = fish.WeightFish;

					gui.texts.fishInfo.text = "<color=#ffff00>{0}</color>\n{1:F} Kg\n{2:F}".With(fishName, fishWeight, PlayerPrefs.GetString("ALSO"));
					// Blanks the image until the texture arrives, so the previous fish is not
					// shown meanwhile.
					gui.images.fishImage.sprite = null;
					gui.images.fishImage.color = Color.clear;

					string theurl = fish.FishImage;
					theurl = LinkServer.urlFish + theurl;
					TextureCache.GetTexture2D(theurl, (Sprite sprite) =>
					{
						gui.images.fishImage.sprite = sprite;
						gui.images.fishImage.color = Color.white;
					});

					DOTween.Sequence()
						.SetUpdate(true)
						.Insert(0, gui.signSuccess.transform.DOLocalMoveY(0, 1).SetUpdate(true))
						.SetEase(Ease.OutBounce)
						.OnStart(() =>
						{

							AudioManager.Instance.PlaySound(sfxSignGood);
							AudioManager.Instance.PlaySound(sfxSignSuccess);
						})
						.OnComplete(() =>
						{
							Debug.Log(string.Empty);

						});

					// Overwrites FishId with the fish's index in JackpotFishing.FishData, which is
					// -1 when no id matches. This must run before SetActiveFishState, which nulls
					// activeFish.
					activeFish.FishId = JackpotFishing.FishData.FindIndex(f => f.Id == fish.Id);
					activeFish.Weight = fish.WeightFish;
					// The score is the weight rounded up, so 12.1 kg scores 13.
					activeFish.Score = Mathf.CeilToInt(fish.WeightFish);
					SetActiveFishState(TargetFish.Status.Caught);
					var caughtCount = gameInitData.Targets.Count(f => f.isCaught == TargetFish.Status.Caught);
					gui.texts.fish.text = "{0}".With(caughtCount);

					break;
            }

		}

		/// <summary>
		/// Leaving Hit for Idle, a missed tap, fades the meter out; leaving for Reel keeps it
		/// visible because reeling uses it next.
		/// </summary>
		private void OnLeaveState(FishingState state, FishingState to = FishingState.None)
		{
			switch (state)
			{
				case FishingState.Idle:
					gui.images.tapToCast
						.DOFade(0, 1).SetUpdate(true)
						.OnComplete(() => gui.images.tapToCast.enabled = false);

					gui.powerMeter.GetComponent<CanvasGroup>()
						.DOFade(0, 0.25f).SetUpdate(true)
						.OnComplete(() => gui.powerMeter.gameObject.SetActive(false));
					break;
				case FishingState.Cast:
					break;
				case FishingState.Hit:
					tapHand.gameObject.SetActive(false);

					gui.images.tapToHit.enabled = false;
					if (to == FishingState.Idle)
					{
						gui.fishingMeter
							.GetComponent<CanvasGroup>()
							.DOFade(0, 0.25f)
							.SetUpdate(true)
							.OnComplete(() =>
							{
								gui.fishingMeter.Stop();
								gui.fishingMeter.gameObject.SetActive(false);
							})
						;
					}
					break;
				case FishingState.Reel:
					gui.fishingMeter
						.GetComponent<CanvasGroup>()
						.DOFade(0, 0.25f)
						.SetUpdate(true)
						.OnComplete(() =>
						{
							gui.fishingMeter.Stop();
							gui.fishingMeter.gameObject.SetActive(false);
						})
					;
					break;
				case FishingState.Swipe:
					gui.swipeDown.gameObject.SetActive(false);
					gui.swipeMeter
						.GetComponent<CanvasGroup>()
						.DOFade(0, 0.25f)
						.SetUpdate(true)
						.OnComplete(() => gui.swipeMeter.gameObject.SetActive(false))
					;
					break;
				case FishingState.WaitSuccess:
					break;
			}
		}

		#endregion


		#region EnGameplay
		/// <summary>
		/// activeFish must be an entry of Targets, because its index updates the list item. Only
		/// free mode with a session reports the result through ServiceAPI, and the active target is
		/// always cleared at the end.
		/// </summary>
		private void SetActiveFishState(TargetFish.Status status)
		{
			int index = gameInitData.Targets.IndexOf(activeFish);

			gameInitData.Targets[index].isCaught = status;

			if (gameInitData.Session != null)
			{
				switch (gameInitData.Mode)
				{
					case Core.Models.GameMode.Free:
						ServiceAPI.SetFreeModeFish(
							JackpotFishing.Player.Token,
							gameInitData.Session.PlayToken,
							activeFish.FishToken,
							status == TargetFish.Status.Caught,
							result => { Debug.Log(string.Empty); },
							null
						);
						break;
					case Core.Models.GameMode.Tournament:
						break;
				}
			}

			activeFish = null;
		}

		#region EnFishingProcess
		// Magic Numbers
		private float catchTimer;
		/// <summary>
		/// Seconds left to tap after the bite; it starts at 3.
		/// </summary>
		private float hitTimer;
		/// <summary>
		/// Remaining tap lockout in Reel; zero means taps are accepted.
		/// </summary>
		private float reelTapDelay;

		/// <summary>
		/// Three failures fail the reel and three successes move on to Swipe; both counts reset
		/// when Reel is entered.
		/// </summary>
		private int failureCount;
		private int successCount;

		/// <summary>
		/// Press position and real time, used to measure a swipe when the button is released.
		/// </summary>
		private Vector3 firstTouchPos;
		private float firstTouchTime;

		protected float nextTime = 0;
		protected int interval = 5;
		/// <summary>
		/// One-second pause after the third success before Swipe starts; it resets to 1 for the
		/// next fish.
		/// </summary>
		private float timeRemaining = 1f;


		/// <summary>
		/// Update can call this every frame while the reel or swipe has failed, so the flag lets
		/// only one animation run. On completion the target is failed, Idle starts and the flag
		/// clears.
		/// </summary>
		private void ShowFailedSign()
		{
			if (hasShownFailed)
			{
				return;
			}

			hasShownFailed = true;

			gui.images.signFailed.enabled = true;
			gui.images.signFailed.rectTransform.anchoredPosition = new Vector2(0f, 100f);
			gui.images.signFailed.color = new Color(1, 1, 1, 0);

			gui.fishingMeter.Pause();

			Sequence seq = DOTween.Sequence().SetUpdate(true);
			seq.Insert(0, gui.images.signFailed.DOFade(1, 1).SetUpdate(true));
			seq.Insert(0, gui.images.signFailed.transform.DOLocalMoveY(0, 1).SetUpdate(true));

			seq.OnStart(() =>
			{

				AudioManager.Instance.PlaySound(sfxSignFailed);
				Handheld.Vibrate();
			});

			seq.OnComplete(() =>
			{
				SetActiveFishState(TargetFish.Status.Failed);

				gui.images.signFailed.enabled = false;
				state = FishingState.Idle;
				hasShownFailed = false;
			});
		}

		/// <summary>
		/// Slides the sign in from x = -100 while fading it in over one second. The meter pauses at
		/// the start and runs again at the end, and both callbacks are optional.
		/// </summary>
		private void ShowSign(Image sign, AudioClip sfx = null, Action onStart = null, Action onComplete = null)
		{
			sign.enabled = true;
			sign.rectTransform.anchoredPosition = new Vector2(-100f, 0f);
			sign.color = new Color(1, 1, 1, 0);

			Sequence seq = DOTween.Sequence().SetUpdate(true);
			seq.Insert(0, sign.DOFade(1, 1).SetUpdate(true));
			seq.Insert(0, sign.transform.DOLocalMoveX(0, 1).SetUpdate(true));

			seq.OnStart(() =>
			{
				gui.fishingMeter.Pause();

				if (sfx != null)
				{
					AudioManager.Instance.PlaySound(sfx);
				}
				if (onStart != null)
				{
					onStart();
				}
			});

			seq.OnComplete(() =>
			{
				gui.fishingMeter.Run();
				sign.enabled = false;

				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
		#endregion

		/// <summary>
		/// Counts down with scaled time, so 125.4 seconds shows "02:05".
		/// </summary>
		private void ValidateSchedule()
		{
			counter -= Time.deltaTime;

			int minutes = Mathf.FloorToInt(counter / 60.0f);
			int seconds = Mathf.FloorToInt(counter - minutes * 60);
			TimeServer.text = string.Format("{0:00}:{1:00}", minutes, seconds);
		}

		// Game controller main loop
		private void Update()
		{
			// The PopUp canvas stays hidden until the tutorial is finished.
			GameObject popUp = GameObject.Find("PopUp");

			if (PlayerPrefs.GetInt("GameTut") == 1)
			{
				popUp.GetComponent<Canvas>().enabled = true;
			}
			else
			{
				popUp.GetComponent<Canvas>().enabled = false;
			}

			// After the end message, waits five unscaled seconds and restores timeScale. It then
			// loads the voucher result scene for tournament ID "1" and the other result scene for
			// any other ID, and skips the rest of the frame.
			if (toDetailGame)
			{
				timeLeftToDetailGame -= Time.unscaledDeltaTime;
				if (timeLeftToDetailGame<0)
                {
					Time.timeScale = 1;
					if (JackpotFishing.detailGame.TournamentID == "1")
					{
						SceneManager.LoadSceneAsync("GameResultTournamentVoucher");
					}
					else
					{
						SceneManager.LoadSceneAsync("GameResultTournament");
					}
					return;
				}			
				
            }

			#region back
          
			// Escape opens the quit dialog and skips state handling for that frame.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				gui.quitDialog.gameObject.SetActive(true);
				return;
			}

			#endregion

			// Setting toDetailGame in OnGameEnd stops this branch, so the game ends only once.
			if (!freeModenya && !toDetailGame)
			{
				ValidateSchedule();
				if (counter < 0)
				{
					OnGameEnd();
				}
			}
			switch (state)
			{
				case FishingState.Idle:
					// Pausing the power meter keeps its Power at the value it had on the tap.
					if (IsMouseButtonDown())
					{
						state = FishingState.Cast;
						gui.powerMeter.Pause();
					}
					break;

				// Waiting for the got bait
				case FishingState.Cast:
					// A tap before the bite cancels the cast back to Idle with no bait lost.
					catchTimer -= Time.deltaTime;
					if (catchTimer > 0)
					{
						if (IsMouseButtonDown())
						{
							state = FishingState.Idle;
						}
					}
					else
					{
						catchTimer = 0;
						state = FishingState.Hit;
					}

					break;

				// Waiting for tap the hook
				case FishingState.Hit:
					// Missing the three-second window fails the target; the bait was already spent
					// on entering Hit.
					hitTimer -= Time.deltaTime;
					if (hitTimer > 0)
					{
						if (IsMouseButtonDown())
						{
							state = FishingState.Reel;
						}
					}
					else
					{
						SetActiveFishState(TargetFish.Status.Failed);
						hitTimer = 0;
						state = FishingState.Idle;
					}
					break;

				// Waiting for reeling
				case FishingState.Reel:

					// When the lockout expires, the meter's alpha is set back to 1.
					if (reelTapDelay > 0)
					{
						reelTapDelay -= Time.deltaTime;
						if (reelTapDelay <= 0)
						{
							reelTapDelay = 0;

							gui.fishingMeter.GetComponent<CanvasGroup>().alpha = 1;
						}
					}

					// For example, green, green, red, green gives three successes and one failure,
					// so Swipe starts one second later.
					if (failureCount >= 3)
					{
						Debug.LogFormat("Reeling failed, bait lost!");
						ShowFailedSign();
					}
					else if (successCount >= 3)
					{
						timeRemaining -= Time.deltaTime;
						if (timeRemaining < 0)
						{
							state = FishingState.Swipe;
							timeRemaining = 1f;
						}
					}
					else
					{
						if (IsMouseButtonDown() && reelTapDelay <= 0)
						{
                            if (ClickAktif == true)
                            {
								gui.fishingMeter.Pause();
							}
							

							reelTapDelay = REEL_DELAY;

							// Red counts a failure and shows a warning, Yellow only shows the
							// steady sign, and Green counts a success.
							var type = gui.fishingMeter.chosenType();

							switch (type)
							{
								case FishingMeter.MeterType.Red:
                                    if (ClickAktif == true)
                                    {
										failureCount++;
										ShowSign(gui.images.signWarning, sfxSignWarning);
										ClickAktif = false;
                                    }
                                    
									break;

								case FishingMeter.MeterType.Yellow:
									if (ClickAktif == true)
									{
										ClickAktif = false;
										ShowSign(gui.images.signSteady);
									}
									
									break;

								case FishingMeter.MeterType.Green:
									if (ClickAktif == true)
									{
										ClickAktif = false;
										successCount++;
										if (successCount <= 3)
										{
											ShowSign(gui.images.signGood, sfxSignGood);
										}
									}	
									break;

								default:
									Debug.Log("default fishing reel");
									break;
							}
						}
					}
					break;

				// Waiting for swipe
				case FishingState.Swipe:
					// The swipe meter's reply to Swipe(0) is read every frame, and a reply of 0
					// fails the catch.
					var barSize = gui.swipeMeter.Swipe(0);
					if (barSize == 0)
					{
						ShowFailedSign();
					}
					else
					{
						if (IsMouseButtonDown())
						{
							firstTouchPos = Input.mousePosition;
							firstTouchTime = Time.realtimeSinceStartup;

						}
						else if (IsMouseButtonUp())
						{
							var swipeDuration = Time.realtimeSinceStartup - firstTouchTime;
							var swipeDelta = Input.mousePosition - firstTouchPos;

							// A swipe counts only if released within half a second and moved
							// vertically by at least a fifth of the screen height. For example, a
							// 600 px move on a 1920 px screen is 0.3125 of it and becomes 200
							// units on a 640 scale. A reply of 1 lands the fish.
							if (swipeDuration <= 0.5f && Math.Abs(swipeDelta.y / Screen.height) >= 0.2f)
							{
								Handheld.Vibrate();

								var swipeAmount = Mathf.Abs(swipeDelta.y / Screen.height * 640);

								if (gui.swipeMeter.Swipe(swipeAmount) == 1)
								{
									state = FishingState.WaitSuccess;
								}
							}

							// Clears the start after every release so the next swipe is measured
							// fresh.
							firstTouchPos = Vector3.zero;
							firstTouchTime = 0;
						}
					}

					break;

				// Waiting for tap the successsign
				case FishingState.WaitSuccess:

					// Taps are ignored here; this state ends only when a catch post succeeds.
					if (IsMouseButtonDown())
					{
					}
					break;
			}
		}

		/// <summary>
		/// Freezing scaled time stops deltaTime timers, scaled tweens and the polling loop; the end
		/// message has no Ok button.
		/// </summary>
		private void OnGameEnd()
		{
			TimeServer.text = "00:00";
			Time.timeScale = 0;
			MessageEnd();
		}

		#region NewGemMode
		/// <summary>
		/// "LOGOUT" forces a logout and any other reply goes to getShowLeaderBoard; a failed
		/// request is dropped and the next poll tries again.
		/// </summary>
		private IEnumerator getShowLeaderBoardIEnumerator()
		{

			Dictionary<string, string> postHeader = new Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

			string url = LinkServer.url + "leaderboard";

			WWWForm form = new WWWForm();
			form.AddField("RoomID", roomID);
			form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));

			WWW www = new WWW(url, form.data, postHeader);
			yield return www;
			if (www.error == null)
			{
				JSONNode dataObject = JSON.Parse(www.text);

				PlayerPrefs.SetString("SIMPAN", (string)dataObject["status"]);
				if (PlayerPrefs.GetString("SIMPAN") == "LOGOUT")
				{
					ForceLogout.Go();
				}
				else
				{
					getShowLeaderBoard(www.text);
				}

			}
			www.Dispose();

		}

		/// <summary>
		/// A data_player value of "null" leaves the player row unchanged, and an empty rank, which
		/// gives ". ", is skipped. The top list is capped at 10, so rangking needs ten Text
		/// entries. Every row is reset to "..." before filling, and exceptions from bad data are
		/// only logged.
		/// </summary>
		public void getShowLeaderBoard(string RawData)
		{
			JSONNode dataObject = JSON.Parse(RawData);
			PlayerPrefs.SetString("FOR_C", (string)dataObject["data_player"]);
			if ( PlayerPrefs.GetString("FOR_C") != "null" )
            {
				PlayerPrefs.SetString("FOR_C", (string)dataObject["data_player"][0]["rank"] + ". ");


				if (PlayerPrefs.GetString("FOR_C") != ". ")
				{
					Position.text = (string)dataObject["data_player"][0]["rank"] + ". ";
					Name.text = (string)dataObject["data_player"][0]["name_user"];
					Weight.text = (string)dataObject["data_player"][0]["weight"] + " Kg";

				}
			}
			

			try
			{
				ResultGame temp = new ResultGame();
				if (dataObject["status"].Value == "Success")
				{
					int count = dataObject["data"].Count;
					if (count>10)
					{
						count = 10 ;
                    }
					for (int i = 0; i < 10; i++)
					{
						rangking[i].text = "...";

					}
						for (int i = 0; i < count; i++)
					{
						PlayerPrefs.SetString("FOR_C", (string)dataObject["data"][i]["name_user"] + ", " + (string)dataObject["data"][i]["weight"] + " Kg");
						// ",  Kg" is the string produced when both the name and the weight are
						// empty, and such rows keep "...".
						if (PlayerPrefs.GetString("FOR_C") != ",  Kg")
						{
							rangking[i].text = (string)dataObject["data"][i]["name_user"] + ", " + (string)dataObject["data"][i]["weight"] + " Kg";

							// The same temp object is overwritten on each pass, so resultGame ends
							// up holding the last non-empty row shown.
							temp.WEIGHT_ONE = (string)dataObject["data"][i]["weight"];
							temp.LEADER_ONE = (string)dataObject["data"][i]["name_user"] + ", ";
							JackpotFishing.resultGame = temp;
						}

					}
				}
				else
				{

					for (int i = 0; i < 10; i++)
					{
						rangking[i].text = "...";
					}

				}

			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
		#endregion


	}
	#endregion
}
