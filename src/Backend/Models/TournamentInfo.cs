/*
 * A tournament name with its rooms; each entry of the rooms array becomes a TournamentRoom, in
 * order.
 */
using System.Collections.Generic;
using Utils;

namespace Backend.Models
{
  public class TournamentInfo
  {
    public string Name;
    public List<TournamentRoom> Rooms;

    public TournamentInfo(Dictionary<string, object> json)
    {
      Name = json.Field<string>("name");
      Rooms = json.Field<List<object>>("rooms").ConvertAll(entry => new TournamentRoom(entry as Dictionary<string, object>));
    }
  }
}
