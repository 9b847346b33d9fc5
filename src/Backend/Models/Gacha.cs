/*
 * Gacha model naming the Free and Gem spin categories; its constructor reads no JSON.
 */
using System.Collections.Generic;

namespace Backend.Models
{
  public class Gacha
  {
    public enum SpinCategory
    {
      Free,
      Gem
    }

    public Gacha(Dictionary<string, object> json)
    {
    }
  }
}
