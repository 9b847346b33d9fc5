/*
 * Shows one tournament in the list. Setting TournamentInfo fills the name and gem texts, and once
 * wired, the Enter button forwards the tournament to the scene's controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Backend.Models;

namespace Scenes.TournamentList
{
	public class TournamentListEntry : MonoBehaviour
	{
		public Text TournameName;
		public Text GemRequirement;
		public Button Enter;
		private Tournament info;

		public Tournament TournamentInfo
		{
			get { return info; }
			set
			{
				info = value;
				name = info.Name;
				TournameName.text = info.Name;
				GemRequirement.text = info.GemReq.ToString();
			}
		}

		public void OnDiKlik()
		{
			Enter.onClick.AddListener(delegate
			{
				ShowRoom(info);
			});
		}

		private void ShowRoom(Tournament t)
		{
			// Requires an object named "World" that has a TournamentController.
			GameObject.Find("World").GetComponent<TournamentController>().OnTournamentClicked(t);
		}
	}
}
