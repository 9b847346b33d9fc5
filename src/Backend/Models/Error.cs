/*
 * Pairs a status number with a message, using 0 when only a message is given; ToString gives e.g.
 * "0 - timeout".
 */
using Utils;

namespace Backend.Models
{
  public class Error
  {
    public int Status;
    public string Message;

    public Error(string message) : this(0, message)
    {
    }

    public Error(int status, string message)
    {
      Status = status;
      Message = message;
    }

    public override string ToString()
    {
      return "{0} - {1}".With(Status, Message);
    }
  }
}
