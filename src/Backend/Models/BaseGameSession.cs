/*
 * Reads the play token from a session's server data; FreeModeSession builds on it.
 */
using System.Collections.Generic;
using Utils;

namespace Backend.Models
{
  public class BaseGameSession
  {
    public string PlayToken;

    public BaseGameSession(Dictionary<string, object> data)
    {
      PlayToken = data.Field<string>("play_token");
    }
  }
}
