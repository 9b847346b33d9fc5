/*
 * A tournament read from server JSON; the keys differ from the fields, with gem_required filling
 * GemReq and timer filling TimeLimit.
 */
using System.Collections.Generic;
using Utils;

namespace Backend.Models
{
  public class Tournament
  {
    public int Id;
    public string Name;
    public int GemReq;
    public int TimeLimit;

    public Tournament()
    {
    }

    public Tournament(Dictionary<string, object> json)
    {
      Id = json.Field<int>("id");
      Name = json.Field<string>("name");
      GemReq = json.Field<int>("gem_required");
      TimeLimit = json.Field<int>("timer");
    }
  }
}
