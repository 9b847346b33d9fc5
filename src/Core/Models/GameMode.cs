/*
 * Tells apart the two ways a game can be played: free or in a tournament.
 */
namespace Core.Models
{
    public enum GameMode
    {
        Free,
        Tournament
    }
}
