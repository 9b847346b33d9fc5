/*
 * One kind of fish read from a flat server JSON object; the nested reward and weight range are
 * filled from prefixed top-level keys such as reward_gem and weight_max.
 */
using System.Collections.Generic;
using Utils;

namespace Backend.Models
{
  public class FishData
  {
    public int Id;
    public string Name;
    public string Description;
    public string FishImage;
    public CatchReward Reward;
    public WeightRange Weight;
    /// <summary>
    /// The JSON constructor never sets WeightFish, so it stays 0 until something assigns it.
    /// </summary>
    public float WeightFish;

    /// <summary>
    /// The empty constructor leaves Reward and Weight null.
    /// </summary>
    public FishData()
    {
    }

    public FishData(Dictionary<string, object> json)
    {
      Id = json.Field<int>("id");
      Name = json.Field<string>("name");
      Description = json.Field<string>("description");
      FishImage = json.Field<string>("image");
      Reward = new CatchReward
      {
        Score = json.Field<int>("reward_score"),
        Loyalty = json.Field<int>("reward_loyalty"),
        Gem = json.Field<int>("reward_gem")
      };
      Weight = new WeightRange
      {
        Min = json.Field<float>("weight_min"),
        Max = json.Field<float>("weight_max")
      };
    }

    public class CatchReward
    {
      public int Score;
      public int Loyalty;
      public int Gem;
    }

    public class WeightRange
    {
      public float Min;
      public float Max;
    }
  }
}
