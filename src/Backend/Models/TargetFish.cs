/*
 * A fish target read from server JSON: id, token, weight and score, plus a catch status that is
 * not in the JSON.
 */
using System.Collections.Generic;
using Utils;

namespace Backend.Models
{
  public class TargetFish
  {
    public enum Status
    {
      NotYet,
      Caught,
      Failed
    }

    public int FishId;
    public string FishToken;
    public float Weight;
    public int Score;
    /// <summary>
    /// Both constructors leave this at NotYet.
    /// </summary>
    public Status isCaught = Status.NotYet;

    public TargetFish()
    {
    }

    public TargetFish(Dictionary<string, object> json)
    {
      FishId = json.Field<int>("fish_id");
      FishToken = json.Field<string>("fish_token");
      Weight = json.Field<float>("weight");
      Score = json.Field<int>("score");
    }
  }
}
