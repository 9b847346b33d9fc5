/*
 * Twenty public strings with no parsing or checks, so numbers such as the timer, gem requirement
 * and prizes must be converted by whoever reads them; prizes come for places one to three and for
 * participants, in gems and in loyalty.
 */
namespace Core
{
    /// <summary>
    /// The tournament room the player opened, as its list entry held it.
    /// </summary>
    public class DetailGame
    {
        public string TournamentID;
        public string TournamentName;
        public string TournamentTimer;
        public string TournamentGemReq;
        public string RoomID;
        public string RoomName;
        public string ScheduleDate;
        public string TimeStart;
        public string TimeEnd;
        public string TimeIdle;
        public string PrizeGem1;
        public string PrizeGem2;
        public string PrizeGem3;
        public string PrizeGemParticipant;
        public string PrizeLoyalty1;
        public string PrizeLoyalty2;
        public string PrizeLoyalty3;
        public string PrizeLoyaltyParticipant;
        public string Play;
        public string Register;
    }
}
