/*
 * Wraps the game server's web API as static methods that take callbacks. Each public method POSTs
 * form fields through one hidden MonoBehaviour, which runs the request as a coroutine and turns
 * the JSON reply into nested dictionaries, lists, strings, longs, doubles and bools. A lambda for
 * each endpoint checks the shape of that reply, then either builds a model for onComplete or
 * reports "Invalid response format" through onError. Transport failures skip that lambda and go to
 * onError with a code parsed from the error text. Callbacks run on a later frame, never inside the
 * calling method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using Backend.Models;
using UnityEngine;
using Utils;

namespace Backend
{
  public static class ServiceAPI
  {
    private const string API_USERNAME = "YOUR_API_USERNAME";
    private const string API_PASSWORD = "";
    private const string API_BASE_URL = "https://api.game-server.example/jackpot-fishing/apiv2/web/";
    
    #region API-REQ-HELPER
    private static RequestHelper request;
    /// <summary>
    /// The helper is created on first use, so its GameObject exists only after the first request
    /// and is then reused by all later ones.
    /// </summary>
    private static RequestHelper Request { get { return request ?? (request = RequestHelper.Create()); } }

    /// <summary>
    /// Sends a plain GET with no Authorization header, unlike Post and Put.
    /// </summary>
    private static void Get(string url, Action<object> onComplete, Action<Error> onError = null)
    {
      var www = new WWW(url);
      // Every request, this GET included, goes through the same helper, so all replies share one
      // parsing and error path.
      Request.Make(www, onComplete, onError);
    }

    /// <summary>
    /// Posts with no form fields, which takes the empty-args branch below.
    /// </summary>
    private static void Post(string url, Action<object> onComplete, Action<Error> onError = null)
    {
      Post(url, new Dictionary<string, string>(), onComplete, onError);
    }

    /// <summary>
    /// Every public endpoint uses this overload or the one above it, so each call is a form POST
    /// that carries Basic authentication.
    /// </summary>
    private static void Post(string url, Dictionary<string, string> args, Action<object> onComplete, Action<Error> onError = null)
    {
      byte[] data;
      Dictionary<string, string> headers;
      
      // With fields present, the body and the content-type headers come from a WWWForm that holds
      // each key and value pair.
      if (args.Count > 0)
      {
        var form = new WWWForm();
        foreach (var entry in args) { form.AddField(entry.Key, entry.Value); }
        data = form.data;
        headers = form.headers;
      }
      else
      {
        // With no fields, a one-byte body is sent, and an empty form supplies the base headers.
        data = new byte[1];
        var form = new WWWForm();
        headers = form.headers;
      }

      // HTTP Basic authentication: username and password are joined with a colon, encoded by
      // ToBase64 and prefixed with "Basic ". The header is added after the form headers, so it
      // goes out with every Post.
      headers["Authorization"] = "Basic {0}".With("{0}:{1}".With(API_USERNAME, API_PASSWORD).ToBase64());
      var www = new WWW(url, data, headers);
      Request.Make(www, onComplete, onError);
    }

    private static void Put(string url, Action<object> onComplete, Action<Error> onError = null)
    {
      Put(url, new Dictionary<string, string>(), onComplete, onError);
    }

    /// <summary>
    /// Builds its body the same way as Post, and the request still goes out as a POST.
    /// </summary>
    private static void Put(string url, Dictionary<string, string> args, Action<object> onComplete, Action<Error> onError = null)
    {
      byte[] data;
      Dictionary<string, string> headers;

      if (args.Count > 0)
      {
        var form = new WWWForm();
        foreach (var entry in args) { form.AddField(entry.Key, entry.Value); }
        data = form.data;
        headers = form.headers;
      }
      else
      {
        data = new byte[1];
        var form = new WWWForm();
        headers = form.headers;
      }

      // A server that honours X-HTTP-Method-Override handles this POST as a PUT.
      headers["X-HTTP-Method-Override"] = "PUT";

      headers["Authorization"] = "Basic {0}".With("{0}:{1}".With(API_USERNAME, API_PASSWORD).ToBase64());
      var www = new WWW(url, data, headers);
      Request.Make(www, onComplete, onError);
    }

    /// <summary>
    /// Owns the request coroutines, since a static class has no StartCoroutine of its own.
    /// </summary>
    private class RequestHelper : MonoBehaviour
    {
      public static RequestHelper Create()
      {
        var instance = new GameObject().AddComponent<RequestHelper>();
        instance.name = "APIRequestHelper";
        // DontDestroyOnLoad keeps the helper, and any coroutine still waiting on a reply, alive
        // across scene loads.
        DontDestroyOnLoad(instance);
        return instance;
      }

      public void Make(WWW www, Action<object> onComplete, Action<Error> onError = null)
      {
        // Returns at once; the callbacks fire later from the coroutine.
        StartCoroutine(Do(www, onComplete, onError));
      }

      IEnumerator Do(WWW www, Action<object> onComplete, Action<Error> onError = null)
      {
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return www;
        string error = www.error;
        string text = www.text;
        // The error and text are copied before Dispose releases the request.
        www.Dispose();
        
        if (string.IsNullOrEmpty(error))
        {
          // With no onComplete, the reply is dropped without being parsed.
          if (onComplete == null) yield break;
          // An empty body reaches the endpoint lambda as null. GetTodayTournament passes that on,
          // while the lambdas that check the type report an invalid format.
          if (string.IsNullOrEmpty(text)) { onComplete.SafeInvoke(null); yield break; }
          onComplete.SafeInvoke(FromJson(JsonDocument.Parse(text).RootElement));
        }
        else
        {
          // Transport errors are always logged to the Unity console before onError runs.
          Debug.LogError(error);
          // The error text is split at its first space, so "404 Not Found" gives code 404 and
          // message "Not Found". If the first word is not a number, TryParse leaves code at 0, and
          // a one-word error keeps the whole text as its message.
          var err = error.Split(new[] { " " }, 2, StringSplitOptions.None);
          int code;
          int.TryParse(err[0], out code);
          onError.SafeInvoke(new Error(code, err.Length > 1 ? err[1] : error));
        }
      }

      /// <summary>
      /// Converts a JSON element recursively into plain objects: objects become
      /// Dictionary&lt;string, object&gt;, arrays become List&lt;object&gt;, and JSON null becomes
      /// null. A repeated key keeps its last value, because entries are assigned through the
      /// indexer.
      /// </summary>
      static object FromJson(JsonElement json)
      {
        switch (json.ValueKind)
        {
          case JsonValueKind.Object:
            var dict = new Dictionary<string, object>();
            foreach (var entry in json.EnumerateObject()) { dict[entry.Name] = FromJson(entry.Value); }
            return dict;
          case JsonValueKind.Array:
            var list = new List<object>();
            foreach (var entry in json.EnumerateArray()) { list.Add(FromJson(entry)); }
            return list;
          case JsonValueKind.String: return json.GetString();
          case JsonValueKind.Number:
            long number;
            // Whole numbers that fit in 64 bits become long and all others become double, so 7
            // gives 7L while 2.5 and 1e30 give doubles.
            if (json.TryGetInt64(out number)) return number;
            return json.GetDouble();
          case JsonValueKind.True: return true;
          case JsonValueKind.False: return false;
          default: return null;
        }
      }
    }
    #endregion API-REQ-HELPER
    
    /* ======================= GachaSetting =================================================== */
    /* ======================= GachaSetting =================================================== */
    /* ======================= GachaSetting =================================================== */
    public static void GetGachaSetting(Action<GachaSetting> onComplete, Action<Error> onError = null)
    {
      // The reply must be a JSON object.
      Post(API_BASE_URL + "setting/get", data =>
      {
        if (data is Dictionary<string, object>)
        {
          var gachaSetting = new GachaSetting(data as Dictionary<string, object>);
          onComplete.SafeInvoke(gachaSetting);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }
    
    /* ======================= USER =========================================================== */
    /* ======================= USER =========================================================== */
    /* ======================= USER =========================================================== */
    public static void GetUser(string email, string password, Action<User> onComplete, Action<Error> onError = null)
    {
      // The password goes through ToSHA1 before it is sent. This overload and the two below share
      // player/get-data and differ only in the field that identifies the player.
      Post(API_BASE_URL + "player/get-data",
      new Dictionary<string, string> {
        {"email", email},
        {"password", password.ToSHA1()}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          onComplete.SafeInvoke(new User(data as Dictionary<string, object>));
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetUser(string fbId, Action<User> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/get-data",
      new Dictionary<string, string> {
        {"fb_uid", fbId}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          onComplete.SafeInvoke(new User(data as Dictionary<string, object>));
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetUserByToken(string userToken, Action<User> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL +"player/get-data",
      new Dictionary<string, string> {
        {"player_token", userToken}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          onComplete.SafeInvoke(new User(data as Dictionary<string, object>));
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    /// <summary>
    /// Registration also runs the password through ToSHA1, and the new player must come back as a
    /// JSON object.
    /// </summary>
    public static void RegisterUser(string email, string password, string name, string phone, Action<User> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/registration",
      new Dictionary<string, string> {
        {"name", name},
        {"email", email},
        {"password", password.ToSHA1()},
        {"phone", phone}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          onComplete.SafeInvoke(new User(data as Dictionary<string, object>));
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void RegisterUser(string fbId, string name, Action<User> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/registration",
      new Dictionary<string, string> {
        {"fb_uid", fbId},
        {"name", name},
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          onComplete.SafeInvoke(new User(data as Dictionary<string, object>));
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetUserFishCollection(string userToken, Action<List<int>> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/get-fish-collection",
      new Dictionary<string, string> {
        {"player_token", userToken}
      }, data =>
      {
        // The reply must be an array of objects, each of which adds its fish_id to the list; all
        // other fields of a row are ignored.
        if (data is List<object>)
        {
          var list = new List<int>();
          foreach (var json in data as List<object>)
          {
            var row = json as Dictionary<string, object>;
            list.Add(row.Field<int>("fish_id"));
          }
          onComplete.SafeInvoke(list);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    /* ======================= TOURNAMENT ===================================================== */
    /* ======================= TOURNAMENT ===================================================== */
    /* ======================= TOURNAMENT ===================================================== */
    
    public static void GetTournaments(Action<List<Tournament>> onComplete, Action<Error> onError = null)
    {
      // The list endpoints here and below share one pattern: the reply must be a JSON array, and
      // each element goes to the model's dictionary constructor in server order.
      Post(API_BASE_URL + "tournament", data =>
      {
        if (data is List<object>)
        {
          var list = (data as List<object>).ConvertAll(entry => new Tournament(entry as Dictionary<string, object>));
          onComplete.SafeInvoke(list);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetTodayTournament(Action<List<TournamentInfo>> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "tournament/get-schedule", data =>
      {
        if (data is List<object>)
        {
          var list = (data as List<object>).ConvertAll(entry => new TournamentInfo(entry as Dictionary<string, object>));
          onComplete.SafeInvoke(list);
        }
        else if (data == null) onComplete.SafeInvoke(null);
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetTournamentRooms(Action<List<TournamentRoom>> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "tournament-room", data =>
      {
        if (data is List<object>)
        {
          // Each element goes through the TournamentRoom constructor, which reads the schedule and
          // the four prize tiers.
          var list = (data as List<object>).ConvertAll(entry => new TournamentRoom(entry as Dictionary<string, object>));
          onComplete.SafeInvoke(list);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    /* ======================= FISH =========================================================== */
    /* ======================= FISH =========================================================== */
    /* ======================= FISH =========================================================== */
    
    public static void GetFishData(Action<List<FishData>> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "fish", data =>
      {
        if (data is List<object>)
        {
          var list = (data as List<object>).ConvertAll(entry => new FishData(entry as Dictionary<string, object>));
          onComplete.SafeInvoke(list);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetNews(Action<List<NewsData>> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "news", data =>
      {
        if (data is List<object>)
        {
          var list = (data as List<object>).ConvertAll(entry => new NewsData(entry as Dictionary<string, object>));
          onComplete.SafeInvoke(list);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetGachaEntryList(Action<List<Gacha>> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "gacha", data =>
      {
        if (data is List<object>)
        {
          var list = (data as List<object>).ConvertAll(entry => new Gacha(entry as Dictionary<string, object>));
          onComplete.SafeInvoke(list);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetLoyaltyStoreItems(Action<List<LoyaltyItemData>> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "loyalty-store", data =>
      {
        if (data is List<object>)
        {
          var list = (data as List<object>).ConvertAll(entry => new LoyaltyItemData(entry as Dictionary<string, object>));
          onComplete.SafeInvoke(list);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetFreeSpinCount(string userToken, Action<int> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/get-remaining-free-spin",
      new Dictionary<string, string> {
        {"player_token", userToken}
      }, data =>
      {
        var count = 0;
        // The reply is formatted to text and then parsed. A JSON number 3 arrives as long 3,
        // prints as "3" and yields 3, while 2.5 or an object fails to parse and goes to onError.
        if (int.TryParse("{0}".With(data), out count))
          onComplete.SafeInvoke(count);
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void SpinGacha(string userToken, Gacha.SpinCategory category, Action<GachaSpin> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/gacha-spin",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"spin_category", category.ToString().ToLower()}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          var spin = new GachaSpin(data as Dictionary<string, object>);
          onComplete.SafeInvoke(spin);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }
    
    /* ======================= FREE MODE ====================================================== */
    /* ======================= FREE MODE ====================================================== */
    /* ======================= FREE MODE ====================================================== */
    
    public static void GetFreeModePlay(string userToken, Action<FreeModeSession> onComplete, Action<Error> onError = null)
    {
      // GetFreeModePlay returns the session. The three calls after it take a playToken,
      // SetFreeModeFish reports each fish with its fishToken, and SetFreeModePlay returns the
      // updated User.
      Post(API_BASE_URL + "player/get-free-play",
      new Dictionary<string, string> {
        {"player_token", userToken}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          var session = new FreeModeSession(data as Dictionary<string, object>);
          onComplete.SafeInvoke(session);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetFreeModeFish(string userToken, string playToken, Action<TargetFish> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/get-fish-free-play",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"play_token", playToken}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          // Fish in both free and tournament play come back as TargetFish objects.
          var fish = new TargetFish(data as Dictionary<string, object>);
          onComplete.SafeInvoke(fish);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }
    
    public static void SetFreeModeFish(string userToken, string playToken, string fishToken, bool isCaught, Action<bool> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/process-fish-free-play",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"play_token", playToken},
        {"fish_token", fishToken},
        {"is_caught", Convert.ToInt32(isCaught).ToString()}
      }, data =>
      {
        // Only a JSON true or false counts as success data; a numeric 1 or 0 reply is treated as
        // an invalid format.
        if (data is bool)
        {
          var success = (bool)data;
          onComplete.SafeInvoke(success);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void SetFreeModePlay(string userToken, string playToken, Action<User> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/process-free-play",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"play_token", playToken}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          // The result is a new User object, which CopyFrom can apply to an existing instance.
          onComplete.SafeInvoke(new User(data as Dictionary<string, object>));
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    /* ======================= TOURNAMENT ===================================================== */
    /* ======================= TOURNAMENT ===================================================== */
    /* ======================= TOURNAMENT ===================================================== */

    public static void GetTournamentModePlay(string userToken, int roomId, Action<TournamentSession> onComplete, Action<Error> onError = null)
    {
      // Tournament play mirrors free mode with the same fish and finish calls, plus the room id,
      // which is sent as "room_id" text.
      Post(API_BASE_URL + "player/get-tournament-play",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"room_id", roomId.ToString()}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          // The session constructor reads troom_id on top of the base session fields.
          var session = new TournamentSession(data as Dictionary<string, object>);
          onComplete.SafeInvoke(session);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    public static void GetTournamentModeFish(string userToken, string playToken, Action<TargetFish> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/get-fish-tournament-play",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"play_token", playToken}
      }, data =>
      {
        if (data is Dictionary<string, object>)
        {
          var fish = new TargetFish(data as Dictionary<string, object>);
          onComplete.SafeInvoke(fish);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }

    /// <summary>
    /// Reports one tournament fish with the same fields as SetFreeModeFish; only the endpoint
    /// differs.
    /// </summary>
    public static void SetTournamentModeFish(string userToken, string playToken, string fishToken, bool isCaught, Action<bool> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/process-fish-tournament-play",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"play_token", playToken},
        {"fish_token", fishToken},
        {"is_caught", Convert.ToInt32(isCaught).ToString()}
      }, data =>
      {
        // Applies the same strict boolean check as SetFreeModeFish.
        if (data is bool)
        {
          var success = (bool)data;
          onComplete.SafeInvoke(success);
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }
    
    public static void SetTournamentModePlay(string userToken, string playToken, Action<User> onComplete, Action<Error> onError = null)
    {
      Post(API_BASE_URL + "player/process-tournament-play",
      new Dictionary<string, string> {
        {"player_token", userToken},
        {"play_token", playToken}
      }, data =>
      {
        // Closing a tournament play returns the player as a User, as SetFreeModePlay does.
        if (data is Dictionary<string, object>)
        {
          onComplete.SafeInvoke(new User(data as Dictionary<string, object>));
        }
        else onError.SafeInvoke(new Error("Invalid response format"));
      }, onError);
    }
  }
}
