/*
 * Plain container for a game's mode, session, target fish, time limit and room name, with no logic
 * of its own.
 */
using System.Collections.Generic;
using Backend.Models;

namespace Core.Models
{
    public class GameInitData
    {
        public GameMode Mode;
        public BaseGameSession Session;
        public List<TargetFish> Targets;
        public float TimeLimit;
        public string RoomName;
    }
}
