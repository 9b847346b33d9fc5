/*
 * News model; its constructor takes a JSON dictionary and reads no fields.
 */
using System.Collections.Generic;

namespace Backend.Models
{
  public class NewsData
  {
    public NewsData(Dictionary<string, object> json)
    {
    }
  }
}
