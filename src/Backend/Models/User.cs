using System;
using UnityEngine;

namespace Backend.Models
{
  public class User
  {
    public string Name;
    public string Email;
    public string FbId;
    public string Avatar;

    public int PlayerId;
    public int Gem;
    public int Loyalty;
    public int Energy;
    public int Coin;
    public Texture2D profileTexture;

    public DateTime Registered;
    public DateTime LastLogin;

    public string Token;

    public void CopyFrom(User user)
    {
      Name = user.Name;
      Email = user.Email;
      FbId = user.FbId;
      PlayerId = user.PlayerId;
      Gem = user.Gem;
      Loyalty = user.Loyalty;
      Energy = user.Energy;
      Coin = user.Coin;
      Registered = user.Registered;
      LastLogin = user.LastLogin;
      Avatar = user.Avatar;
      Token = user.Token;
    }
  }
}
