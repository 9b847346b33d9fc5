/*
 * Drives the tournament list screen. Start posts to the "tournament" endpoint and builds one list
 * entry per returned tournament. Unless the reply status is "LOGOUT", it then opens the month
 * calendar. Calendar navigation posts the tracked month and year to "tournament_room_month" and
 * redraws the sprite, label, cursor and event markers from the reply; an event date's click loads
 * that day's rooms into a popup. The month and year fields are shared by every calendar call, and
 * a failed request shows an error message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Core;
using Backend.Models;
using Audio;
using Utils;
using UI;
using UI.PopUp;
using System.Collections;

namespace Scenes.TournamentList
{
	public class TournamentController : MonoBehaviour
	{
		private const string SCREEN_TAG = "TournamentScreen";

		public Button TournamentRoomTodayButton;
		public GUI gui;
		public GameObject prefabTodayInfo;
		/// <summary>
		/// Reassigned each time a day popup is built, by walking the popup's object path by name.
		/// </summary>
		private RectTransform Container;
		/// <summary>
		/// Indexed directly by the parsed "tanggal" day value, so it needs an element at every
		/// index the server can return.
		/// </summary>
		public GameObject[] Cursor;
		/// <summary>
		/// Indexed by day value like Cursor; each element needs a CalenderDate component.
		/// </summary>
		public GameObject[] Events;
		public Text TextMonth;
		/// <summary>
		/// Stays 0 until the first successful month reply, which sets month and year from the
		/// server.
		/// </summary>
		private int month;
		private int year;
		/// <summary>
		/// Captured from the first successful month reply; the cursor is only shown while the
		/// viewed month and year equal these.
		/// </summary>
		private int defaultMonth;
		private int defaultYear;
		public Transform EvenParent;
		public Transform CursorParent;
		public GameObject Calender;
		public GameObject CalenderButton;
		[SerializeField] public Image kalender;
		public Sprite kalender_31;
		public Sprite kalender_30;
		public Sprite kalender_29;
		public Sprite kalender_28;
		[SerializeField] public Image tut;
		public Sprite[] tutSprite;
		/// <summary>
		/// Walks tutSprite; OpenTut resets it to 0.
		/// </summary>
		private int tutInt;
		public GameObject loading;

		private void Awake()
		{
			Singleton<AudioManager>.Instance.PlayMusic("Audio/BGM/bgm-tournament");

			// Handle back button click.
			gui.HeaderPanel.BackButton.onClick.AddListener(delegate {
				Back();
			});

			// Screen height scaled to an 800-wide reference, minus half the calendar and a 40
			// margin. For example, a 1920x1080 screen gives 1080/1920*800 = 450; with a 400-high
			// calendar that leaves 450-200-40 = 210.
			float heightTemp = ((float)Screen.height * 1f) / ((float)Screen.width * 1f) * 800f;
			float height = Calender.GetComponent<RectTransform>().rect.height ;
			float heightScale = heightTemp-(height/2)-40;
			// When the space is smaller than the calendar, it scales down uniformly and moves up
			// by half the height it lost. In the example, the scale is 210/400 = 0.525 and the 190
			// units lost raise it by 95.
			if (heightScale < height)			{				float scaleHeight = heightScale / height;				Calender.transform.localScale = new Vector3(scaleHeight, scaleHeight, 1);				float reducedRectHeight = (1 - scaleHeight) * height;				Vector2 newAnchorPoint = Calender.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, reducedRectHeight / 2);				Calender.GetComponent<RectTransform>().anchoredPosition = newAnchorPoint;			}
		}

		public void Back()
		{
			// Shows the loading overlay before the async scene load starts.
			loading.SetActive (true);
			SceneManager.LoadSceneAsync("MainMenu");
		}

		void ShowErrorMessage(string error, string error2)
		{
			var m = PopUpManager.Add<MessagePopUp>();
			// The first text is shown in red, followed by a dash and the second text.
			m.Message.text = "<color=#ff0000>{0}</color> - {1}".With(error,error2);	
		}

		void Start()
		{
			StartCoroutine(getShowTournamentsIEnumerator());

			// The tutorial shows on every visit until NextTut stores the flag as 1.
			if (PlayerPrefs.GetInt ("TournamentTut") == 1) {
				tut.gameObject.SetActive (false);
			} else {
				tut.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Starting from 0, the first call shows tutSprite[0] and moves to 1. The second call hides
		/// the tutorial and stores the flag, so this method only ever shows index 0.
		/// </summary>
		public void NextTut(){
			if (tutInt == 1) {
				tut.gameObject.SetActive (false);
				PlayerPrefs.SetInt ("TournamentTut", 1);
			} else {
				tut.sprite = tutSprite [tutInt];
				tutInt++;
			}
		}

		public void OpenTut(){
			tutInt = 0;
			tut.gameObject.SetActive (true);
		}

		/*** Events Calender ***/
		public void CloseCalender()
		{
			// Hides the calendar panel and shows the button that reopens it.
			CalenderButton.SetActive(true);
			Calender.SetActive(false);
		}

		/// <summary>
		/// Offset 0 reloads the tracked month; before any reply, month is 0 and the server chooses
		/// the month.
		/// </summary>
		public void OpenCalender()
		{
			HideAll();
			PopUpManager.Add<WaitingPopUp>();
			StartCoroutine(cekTournamentMonth(0));
		}

		/// <summary>
		/// Each month reply only switches markers on, so earlier markers are cleared here first.
		/// </summary>
		private void HideAll()
		{
			foreach (Transform ev in EvenParent)
			{
				ev.gameObject.SetActive(false);
			}
			foreach (Transform cur in CursorParent)
			{
				cur.gameObject.SetActive(false);
			}

		}

		public void Previous()
		{
			HideAll();
			PopUpManager.Add<WaitingPopUp>();
			StartCoroutine(cekTournamentMonth(-1));
		}

		public void Next()
		{
			HideAll();
			PopUpManager.Add<WaitingPopUp>();
			StartCoroutine(cekTournamentMonth(1));
		}

		/// <summary>
		/// Applies the offset to the tracked month with year wrap-around, posts it, and rebuilds
		/// the calendar from the reply. For example, month 12 with pick 1 becomes 0, the year goes
		/// up by one, and then it becomes 1. Month 1 with pick -1 becomes 13, the year goes down by
		/// one, and then it becomes 12.
		/// </summary>
		private IEnumerator cekTournamentMonth(int pick)
		{
			var postHeader = new System.Collections.Generic.Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);
			TextMonth.text = string.Empty;
			string monthString = string.Empty;
			string url = LinkServer.url + "tournament_room_month";
			WWWForm form = new WWWForm();

			// With no month received yet, the offset is ignored and 0 is sent.
			if (month == 0)
			{

			}
			else
			{
				if (month == 12)
				{
					if (pick == 1)
					{
						month = 0;
						year += 1;
					}
				}
				else if (month == 1)
				{
					if (pick == -1)
					{
						month = 13;
						year -= 1;
					}
				}
				month += pick;
			}
			form.AddField("THE_KEY", LinkServer.THE_KEY);
			form.AddField("Month", month.ToString());
			form.AddField("Year", year.ToString());
			WWW hs_post = new WWW(url, form.data, postHeader);
			yield return hs_post;

			if (hs_post.error == null)
			{
				PopUpManager.Pop();
				Calender.SetActive(true);
				CalenderButton.SetActive(false);
				var n = SimpleJSON.JSON.Parse(hs_post.text);
				// The "hari" value picks the sprite: "31", "30", "29" and "28" get their own
				// sprites, "27" also uses the 28 sprite, and anything else falls back to the 31
				// sprite.
				PlayerPrefs.SetString("SIMPAN", n["hari"]);

				if (PlayerPrefs.GetString("SIMPAN") == "31") {
					kalender.sprite = kalender_31;
				} else if (PlayerPrefs.GetString("SIMPAN") == "30") {
					kalender.sprite = kalender_30;
				} else if (PlayerPrefs.GetString("SIMPAN") == "29") {
					kalender.sprite = kalender_29;
				} else if (PlayerPrefs.GetString("SIMPAN") == "28") {
					kalender.sprite = kalender_28;
				} else if (PlayerPrefs.GetString("SIMPAN") == "27") {
					kalender.sprite = kalender_28;
				} else {
					kalender.sprite = kalender_31;
				}

				// The reply's month and year replace the local values, so the next offset starts
				// from what the server returned.
				month = int.Parse(n["data"]["month"]);
				year = int.Parse(n["data"]["year"]);

				if (defaultMonth == 0 && defaultYear == 0)
				{
					defaultMonth = month;
					defaultYear = year;
				}

				// The cursor is shown only when the viewed month and year equal the defaults from
				// the first reply.
				if (defaultMonth == month && year == defaultYear)
				{
					Cursor[int.Parse(n["data"]["tanggal"])].SetActive(true);
				}

				// Sets the month name and two-digit month text; a month outside 1–12 leaves both
				// empty.
				switch (month)
				{
					case 1:
						TextMonth.text = "January, ";
						monthString = "01";
						break;
					case 2:
						TextMonth.text = "February, ";
						monthString = "02";
						break;
					case 3:
						TextMonth.text = "March, ";
						monthString = "03";
						break;
					case 4:
						TextMonth.text = "April, ";
						monthString = "04";
						break;
					case 5:
						TextMonth.text = "May, ";
						monthString = "05";
						break;
					case 6:
						TextMonth.text = "June, ";
						monthString = "06";
						break;
					case 7:
						TextMonth.text = "July, ";
						monthString = "07";
						break;
					case 8:
						TextMonth.text = "August, ";
						monthString = "08";
						break;
					case 9:
						TextMonth.text = "September, ";
						monthString = "09";
						break;
					case 10:
						TextMonth.text = "October, ";
						monthString = "10";
						break;
					case 11:
						TextMonth.text = "November, ";
						monthString = "11";
						break;
					case 12:
						TextMonth.text = "December, ";
						monthString = "12";
						break;
				}

				// The label becomes the month name, a comma and space, then the year.
				TextMonth.text = TextMonth.text + year.ToString();

				// Activates one marker per returned event. The date is stored as year-MM-day with
				// an unpadded day, and date2 is the day plus the label without its comma. For
				// example, day 5 of month 3 gives "<year>-03-5" and "5 March <year>".
				for (int count = 0; count < int.Parse(n["data"]["count"]); count++)
				{
					int date = int.Parse(n["data"]["data"][count]["tanggal"]);
					Events[date].SetActive(true);
					Events[date].GetComponent<CalenderDate>().date = year.ToString() + "-" + monthString + "-" + date.ToString();
					Events[date].GetComponent<CalenderDate>().date2 = date.ToString() + " " + TextMonth.text.ToString().Replace(",", string.Empty);
				}
			}
			else
			{
				PopUpManager.Pop();
				ShowErrorMessage("Error", "Can't Connect To Server");
			}

		}

		/// <summary>
		/// Escape does the same as Back: it shows the loading overlay and loads MainMenu.
		/// </summary>
		void Update (){			if (Input.GetKeyDown(KeyCode.Escape)) {				loading.SetActive (true);				SceneManager.LoadSceneAsync ("MainMenu");
			}
		}

		public void onClickFromCalenderDate(string date,string date2)
		{
			// The date value is posted to the server, and date2 becomes the popup header.
			StartCoroutine(getShowTodayTournamentsIEnumerator(date, date2));
		}

		private IEnumerator getShowTodayTournamentsIEnumerator(string date, string date2)
		{
			var postHeader = new System.Collections.Generic.Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);
			PopUpManager.Add<WaitingPopUp>();
			string url = LinkServer.url + "tournament_room_today";
			WWWForm form = new WWWForm();
			form.AddField("Date", date);
			WWW hs_post = new WWW(url, form.data, postHeader);
			yield return hs_post;
			if (hs_post.error == null)
			{
				PopUpManager.Pop();
				var n = SimpleJSON.JSON.Parse(hs_post.text);
				
				var popup = PopUpManager.Add<TodayTournamentPopUp>();
				popup.loading = loading;
				// Depends on the popup's clone being named "TodayTournamentPopUp(Clone)" under
				// "PopUpContainer", with a Content/ScrollView/Container path.
				Container = GameObject.Find("PopUpContainer").transform.Find("TodayTournamentPopUp(Clone)").transform.Find("Content").transform.Find("ScrollView").transform.Find("Container").GetComponent<RectTransform>();
				var prefabArray = new RectTransform[int.Parse(n["count"])];

				GameObject.Find("PopUpContainer").transform.Find("TodayTournamentPopUp(Clone)").transform.Find("Header").GetComponent<Text>().text = date2;
				for (int i = 0; i < int.Parse(n["count"]); i++)
				{
					
					// Each row copies the room fields into its TodayInfo, fills its "today",
					// "room" and "sched" texts, and is added under Container.
					prefabArray[i] = Instantiate(prefabTodayInfo).GetComponent<RectTransform>();
					prefabArray[i].GetComponent<TodayInfo>().TournamentID = n["data"][i]["tournament_id"];
					prefabArray[i].GetComponent<TodayInfo>().Id = n["data"][i]["id"];
					prefabArray[i].GetComponent<TodayInfo>().name = n["data"][i]["name"];
					prefabArray[i].GetComponent<TodayInfo>().ScheduleDay = n["data"][i]["schedule_day"];
					prefabArray[i].GetComponent<TodayInfo>().timeStart = n["data"][i]["schedule_time_start"];
					prefabArray[i].GetComponent<TodayInfo>().timeEnd = n["data"][i]["schedule_time_end"];
					prefabArray[i].GetComponent<TodayInfo>().loading = loading;
					prefabArray[i].transform.Find("today").GetComponent<Text>().text = n["data"][i]["tournament_name"];
					prefabArray[i].transform.Find("room").GetComponent<Text>().text = n["data"][i]["name"];
					prefabArray[i].transform.Find("sched").GetComponent<Text>().text = n["data"][i]["schedule_day"];
					Container.AddChild(prefabArray[i]);
				}
			}
			else
			{
				PopUpManager.Pop();
				ShowErrorMessage("Error", "Can't Connect To Server");
			}
		}

		private IEnumerator getShowTournamentsIEnumerator()
		{
			var postHeader = new System.Collections.Generic.Dictionary<string, string>();
			postHeader.Add("Accept", "application/json");
			postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);
			PopUpManager.Add<WaitingPopUp>();
			string url = LinkServer.url + "tournament";
			WWWForm form = new WWWForm();
			form.AddField("THE_KEY", LinkServer.THE_KEY);
			form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));
			WWW hs_post = new WWW(url, form.data, postHeader);
			yield return hs_post;
			if (hs_post.error == null)
			{
				var n = SimpleJSON.JSON.Parse(hs_post.text);
				// A "LOGOUT" status forces a logout instead of building the list.
				PlayerPrefs.SetString("SIMPAN", n["status"]);

				if (PlayerPrefs.GetString("SIMPAN") == "LOGOUT") {
					ForceLogout.Go();
				} else {
					// The calendar request starts here, and the waiting popup is popped right
					// after it.
					OpenCalender();
					PopUpManager.Pop();

					RectTransform m_Content = gui.Content;
					GameObject prefab = Resources.Load("Prefabs/Tournament/TournamentListEntry") as GameObject;
					GameObject[] prefabArray = new GameObject[int.Parse(n["count"])];
					for (int i = 0; i < int.Parse(n["count"]); i++)
					{
						

						// The id, gem and timer fields go through int.Parse, so a non-numeric
						// value throws here.
						var info = new Tournament
						{
							Id = int.Parse(n["data"][i]["id"]),
							Name = n["data"][i]["name"],
							GemReq = int.Parse(n["data"][i]["gem_required"]),
							TimeLimit = int.Parse(n["data"][i]["timer"])
						};

						prefabArray[i] = Instantiate(prefab);
						prefabArray[i].transform.SetParent(m_Content, false);
						prefabArray[i].GetComponent<TournamentListEntry>().TournamentInfo = info;
						prefabArray[i].GetComponent<TournamentListEntry>().TournameName.text = n["data"][i]["name"];
						prefabArray[i].GetComponent<TournamentListEntry>().GemRequirement.text = n["data"][i]["gem_required"];
						// Wires the entry's Enter button to call back into OnTournamentClicked.
						prefabArray[i].GetComponent<TournamentListEntry>().OnDiKlik();

					}
				}

			}
			else
			{
				PopUpManager.Pop();
				ShowErrorMessage("Error", "Can't Connect To Server");
			}
		}

		public void OnTournamentClicked(Tournament info)
		{
			// Resets the "TournamentList" flag and passes the tournament as the
			// "TournamentRoomList" payload before the scene loads.
			PlayerPrefs.SetInt("TournamentList", 0);

			// Set payload to pass data to the next scene.
			Singleton<ScenePayload>.Instance.SetPayload("TournamentRoomList", info);

			// Load next scene
			loading.SetActive (true);
			SceneManager.LoadSceneAsync("TournamentRoomList");

		}
	}
}
