/*
 * A game session that also carries the tournament room id, read from "troom_id".
 */
using System.Collections.Generic;
using Utils;

namespace Backend.Models
{
  public class TournamentSession : BaseGameSession
  {
    public int RoomId;

    public TournamentSession(Dictionary<string, object> data) : base(data)
    {
      RoomId = data.Field<int>("troom_id");
    }
  }
}
