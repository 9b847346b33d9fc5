/*
 * A free-mode session that adds nothing to the base play token.
 */
using System.Collections.Generic;

namespace Backend.Models
{
  public class FreeModeSession : BaseGameSession
  {
    public FreeModeSession(Dictionary<string, object> data) : base(data)
    {
    }
  }
}
