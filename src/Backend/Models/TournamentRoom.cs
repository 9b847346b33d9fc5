/*
 * Builds a tournament room from one parsed JSON object: its id, owning tournament, name, a weekly
 * schedule slot and four prize tiers.
 */
using System;
using System.Collections.Generic;
using Utils;

namespace Backend.Models
{
  public class TournamentRoom
  {
    public int Id;
    public int TournamentId;
    public string Name;
    public RoomSchedule Schedule;
    public List<Prize> Prizes;

    public TournamentRoom(Dictionary<string, object> json)
    {
      Id = json.Field<int>("id");
      TournamentId = json.Field<int>("tournament_id");
      Name = json.Field<string>("name");
      // Day casts the integer to DayOfWeek, so 0 is Sunday and 6 is Saturday; start and end are
      // read from "hh:mm:ss" strings.
      Schedule = new RoomSchedule
      {
        Day = (DayOfWeek)json.Field<int>("schedule_day"),
        Start = ToTimeSpan(json.Field<string>("schedule_time_start")),
        End = ToTimeSpan(json.Field<string>("schedule_time_end"))
      };
      // Tiers are read in the order 1, 2, 3, participant, so Prizes[0] comes from prize_gem_1 and
      // prize_loyalty_1, and Prizes[3] holds the participant values.
      Prizes = new List<string> { "1", "2", "3", "participant" }.ConvertAll(type => new Prize {
        Gem = json.Field<int>("prize_gem_{0}".With(type)),
        Loyalty = json.Field<int>("prize_loyalty_{0}".With(type))
      });
    }

    // split time string format "00:00:00" to TimeSpan
    private TimeSpan ToTimeSpan(string time)
    {
      // Only hours and minutes are kept, so "13:45:30" becomes 13:45:00.
      string[] split = time.Split(new string[] { ":" }, 3, StringSplitOptions.None);
      int hour = Convert.ToInt32(split[0]);
      int minute = Convert.ToInt32(split[1]);

      return new TimeSpan(hour, minute, 0);
    }

    public class RoomSchedule
    {
      public DayOfWeek Day;
      public TimeSpan Start;
      public TimeSpan End;

      public override string ToString()
      {
        return "{0} {1:00}:{2:00} - {3:00}:{4:00}".With(Day, Start.Hours, Start.Minutes, End.Hours, End.Minutes);
      }
    }

    public class Prize
    {
      public int Gem;
      public int Loyalty;
    }
  }
}
