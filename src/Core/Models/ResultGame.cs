namespace Core.Models
{
    /// <summary>
    /// The tournament leaderboard's last row as the game read it: weight and name.
    /// </summary>
    public class ResultGame
    {
        public string WEIGHT_ONE;
        public string LEADER_ONE;
    }
}
