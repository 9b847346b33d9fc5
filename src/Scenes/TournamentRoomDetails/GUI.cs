/*
 * Holds inspector-assigned references: header panel, enter button, gem text, prize texts,
 * leaderboard view and current-player entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace Scenes.TournamentRoomDetails
{
	public class GUI : MonoBehaviour
	{
		public HeaderPanel HeaderPanel;
		public Button EnterButton;
		public Text GemRequirement;
		public Text[] Prizes;
		public RectTransform LeaderboardView;
		public LeaderboardEntry CurrentPlayer;
	}
}
