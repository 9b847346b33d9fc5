/*
 * Loyalty item model whose constructor accepts JSON and keeps nothing from it.
 */
using System.Collections.Generic;

namespace Backend.Models
{
  public class LoyaltyItemData
  {
    public LoyaltyItemData(Dictionary<string, object> json)
    {
    }
  }
}
