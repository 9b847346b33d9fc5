/*
 * Holds a finished game's targets and recomputes score, coins and loyalty from the Caught ones on
 * every read.
 */
using System.Collections.Generic;
using System.Linq;
using Backend.Models;
using UnityEngine;

namespace Core.Models
{
    public class GameResultData
    {
        public BaseGameSession Session;
        public GameMode Mode;
        public List<TargetFish> Result;
        public string RoomName;

        public int Score
        {
            get
            {
                return Mathf.CeilToInt(Result
                    .Where(a => a.isCaught == TargetFish.Status.Caught)
                    .Select(a => a.Score)
                    .Aggregate(0, (a, b) => a + b));
            }
        }

        public int Coins
        {
            // One tenth of Score, rounded up: a score of 25 gives 2.5, so 3 coins.
            get { return Mathf.CeilToInt(Score * 0.1f); }
        }

        public int Loyalty
        {
            get
            {
                // FishId is used as a position in JackpotFishing.FishData, so that list must be
                // loaded and must cover every caught FishId, or this throws.
                return Mathf.CeilToInt(Result
                    .Where(a => a.isCaught == TargetFish.Status.Caught)
                    .Select(a => JackpotFishing.FishData[a.FishId].Reward.Loyalty)
                    .Aggregate(0, (a, b) => a + b));
            }
        }
    }
}
