/*
 * Holds a player's profile and balances. It is filled from a server JSON object, or copied from
 * another User so an existing instance can be updated in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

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
    /// <summary>
    /// The JSON constructor and CopyFrom never set profileTexture.
    /// </summary>
    public Texture2D profileTexture;

    public DateTime Registered;
    public DateTime LastLogin;

    public string Token;

    public User()
    {
    }

    public User(Dictionary<string, object> json)
    {
      Name = json.Field<string>("name");
      Email = json.Field<string>("email");
      FbId = json.Field<string>("fb_uid");
      Avatar = json.Field<string>("avatar");
      PlayerId = json.Field<int>("id");
      Gem = json.Field<int>("gem");
      Loyalty = json.Field<int>("loyalty");
      Energy = json.Field<int>("energy");
      Coin = json.Field<int>("coin");
      Registered = json.Field<DateTime>("registered");
      LastLogin = json.Field<DateTime>("last_login");
      // "player_token" is the value the service calls send back as userToken.
      Token = json.Field<string>("player_token");
    }

    /// <summary>
    /// Copies every field except profileTexture, so a texture already loaded stays on this instance
    /// while the profile data and token are replaced.
    /// </summary>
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
