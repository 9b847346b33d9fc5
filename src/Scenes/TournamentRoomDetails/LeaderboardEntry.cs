/*
 * Fills the row's rank, name and weight texts at once, while TextureCache sets the avatar sprite
 * when the image arrives, at once if cached; an empty URL leaves the avatar unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Scenes.TournamentRoomDetails
{
    /// <summary>
    /// One leaderboard row: rank, player name, weight and avatar.
    /// </summary>
    public class LeaderboardEntry : MonoBehaviour
    {
        public Text Rank;
        public Text Name;
        public Text Score;
        public Image Avatar;

        public void InitWith(string name, string weight, int rank, string imageUrl)
        {
            Rank.text = rank.ToString();
            Name.text = name;
            Score.text = weight;
            TextureCache.GetTexture2D(imageUrl, sprite => Avatar.sprite = sprite);
        }
    }
}
