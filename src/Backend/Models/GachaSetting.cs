/*
 * Gacha settings model whose constructor takes server JSON but reads none of it.
 */
using System.Collections.Generic;

namespace Backend.Models
{
  public class GachaSetting
  {
    public GachaSetting(Dictionary<string, object> json)
    {
    }
  }
}
