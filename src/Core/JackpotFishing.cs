/*
 * Static, app-wide state for the current player, game details, fish data and last result, plus a
 * cached list of fish collection IDs. LoadFishCollection refreshes that cache from the backend and
 * answers through its callback on every path.
 */
using System.Collections.Generic;
using Core.Models;

namespace Core
{
    using Backend;
    using Backend.Models;
    using UnityEngine;
    using Utils;

    public static class JackpotFishing
    {
        public static User Player;
        public static DetailGame detailGame;
        public static FishData fishData;
        public static ResultGame resultGame;
        public static bool FreeModeStatus = false;
        public static readonly List<FishData> FishData = new List<FishData>();
        public static readonly List<int> FishCollection = new List<int>();

        public static void LoadFishCollection(System.Action<List<int>> onComplete)
        {
            // With no player or token, no request is made and the callback gets a new empty list.
            // FishCollection keeps its old contents, as it also does when the request fails.
            if(Player == null || string.IsNullOrEmpty(Player.Token))
            {
                onComplete.SafeInvoke(new List<int>()); 
                return;
            }
        
            ServiceAPI.GetUserFishCollection(Player.Token,
                collection =>
                {
                    FishCollection.Clear();
                    FishCollection.AddRange(collection);
                    onComplete.SafeInvoke(FishCollection);
                }, error =>
                {
                    onComplete.SafeInvoke(new List<int>());
                    Debug.LogError(error);
                }
            );
        }
    }
}
