/*
 * A gacha spin model; the constructor ignores the JSON it receives.
 */
using System.Collections.Generic;

namespace Backend.Models
{
  public class GachaSpin
  {
    public GachaSpin(Dictionary<string, object> json)
    {
    }
  }
}
