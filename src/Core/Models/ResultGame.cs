namespace Core.Models
{
    /// <summary>
    /// The tournament leaderboard's last row as the game read it: weight and name.
    /// </summary>
    public class ResultGame
    {
        public string ID_ONE;
        public string LEADER_ONE;
    }
}
