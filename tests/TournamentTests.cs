/*
 * Drives the tournament screens through newline-separated command scripts given to Game.Run, then
 * checks the text it prints: object trees from show commands, "scene: " lines for screen changes
 * and "server: " lines for requests. Every script begins with List, which logs in and opens the
 * tournament list. Room extends List to enter a tournament and open one room's detail.
 * Game.Answers replaces server replies by request name, and a null reply makes that request fail.
 * Detail and Month build those JSON bodies, while Line and Scenes pick exact lines and the scene
 * trail out of the output.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Tournament list and calendar, a day's rooms, room list, room detail and registration, the older details screen, the result screens.</summary>
    public class TournamentTests
    {
        /// <summary>
        /// Shared opening of every script; each wait gives the next screen time to load before the
        /// following command. The tutorial test strips exactly List.Length characters from Room(),
        /// so Room must keep starting with this text.
        /// </summary>
        const string List = "wait 1\n" + Game.Login + "click World/gui/buttons/tournament\nwait 1\n";

        /// <summary>Gem Cup lists room 21 (running) and 22 (fee 100; the player has 50 gems), Pulsa Cup room 11.</summary>
        static string Room(string tournament = "Gem Cup", int room = 0, string inList = "") =>
            List + $"click World/gui/Content/{tournament}/Enter\nwait 1\n{inList}click World/gui/Content/TournamentRoomListEntry(Clone)#{room}/Details\nwait 1\n";

        /// <summary>The first line shown for the object, without its indent.</summary>
        static string Line(string output, string name) => output.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(name + " ") || l == name);

        /// <summary>
        /// Joins the text after every "scene: " prefix with single spaces, giving a trail such as
        /// "TournamentRoomList NewDetailFormFree Game" that tests match with EndsWith; the lines
        /// are not trimmed, so only lines starting at column zero count.
        /// </summary>
        static string Scenes(string output) => string.Join(" ", output.Split('\n').Where(l => l.StartsWith("scene: ")).Select(l => l.Substring(7)));

        /// <summary>
        /// The $$ raw string makes double braces the interpolation holes, so the single JSON braces
        /// stay literal; every value is written as a quoted string, and count_champion is "0" for
        /// every caller.
        /// </summary>
        static string Detail(string note, string register, string gems) =>
            $$"""{"data": {"time_end": "39600", "gem_required": "{{gems}}", "register": "{{register}}", "catatan": "{{note}}", "count_champion": "0"} }""";

        /// <summary>
        /// Builds a tournament_room_month reply: hari is the day count that picks the calendar
        /// picture and defaults to "31", and the nested list holds one entry with tanggal "20".
        /// </summary>
        static string Month(int month, int year, string days = "31") =>
            $$"""{"hari": "{{days}}", "data": {"month": "{{month}}", "year": "{{year}}", "tanggal": "5", "count": "1", "data": [{"tanggal": "20"}]} }""";

        [Fact]
        public void ListShowsTournamentsAndTheMonthsEventsAndNextThenPreviousComesBack()
        {
            // Uses the default replies. Next requests the month-4 page and Previous requests month
            // 3 again, and each block of assertions reads the output after that request's line.
            // Events[9] is active on the month-4 page but inactive after Previous, so markers do
            // not carry over from one page to the next.
            var output = Game.Run(List + "show World\ncall World Next\nwait 1\nshow World\ncall World Previous\nwait 1\nshow World");

            Assert.Contains("Pulsa Cup [TournamentListEntry]\n        TournameName [Text] text=\"Pulsa Cup\"\n        GemRequirement [Text] text=\"20\"", output);
            var april = output.After("Month=4 Year=2024");
            Assert.Equal("TextMonth [Text] text=\"April, 2024\"", Line(april, "TextMonth"));
            Assert.Equal("kalender [Image] sprite=kalender_30", Line(april, "kalender"));
            Assert.Equal("Events[9] [CalenderDate]", Line(april, "Events[9]"));
            var march = output.After("Month=3 Year=2024");
            Assert.Equal("TextMonth [Text] text=\"March, 2024\"", Line(march, "TextMonth"));
            Assert.Equal("Events[9] (inactive) [CalenderDate]", Line(march, "Events[9]"));
        }

        [Fact]
        public void MonthsPageAcrossTheYearAndTheTodayCursorShowsOnlyInTheCurrentMonth()
        {
            // The bare key answers the first month request, and the "/1" and "/12" keys answer the
            // page requests for those months. So Next from month 12 must ask for month 1 of the
            // next year, and Previous must ask for month 12 again.
            var output = Game.Run(List + "call World Next\nwait 1\nshow World/TextMonth\nshow World/CursorParent/Cursor[5]\ncall World Previous\nwait 1\nshow World", answers: Game.Answers(
                "tournament_room_month", Month(12, 2024), "tournament_room_month/1", Month(1, 2025), "tournament_room_month/12", Month(12, 2024)));

            // Cursor[5] is inactive on the page after Next and active again once Previous returns
            // to the first page's month.
            Assert.Contains("TextMonth [Text] text=\"January, 2025\"\nCursor[5] (inactive)\n", output.After("Month=1 Year=2025"));
            var december = output.After("Month=12 Year=2024");
            Assert.Equal("TextMonth [Text] text=\"December, 2024\"", Line(december, "TextMonth"));
            Assert.Equal("Cursor[5]", Line(december, "Cursor[5]"));
        }

        /// <summary>
        /// Day counts outside 28 to 31 fall back to the nearest picture: 27 shows kalender_28 and
        /// 32 shows kalender_31.
        /// </summary>
        [Theory]
        [InlineData("27", "kalender_28")]
        [InlineData("32", "kalender_31")]
        public void DayCountPicksTheCalendarPicture(string days, string picture)
        {
            var output = Game.Run(List + "show World/kalender", answers: Game.Answers("tournament_room_month", Month(3, 2024, days)));

            Assert.Equal("kalender [Image] sprite=" + picture, Line(output, "kalender"));
        }

        [Fact]
        public void BackAndEscapeLeaveEachScreenAndTheTutorialShowsUntilPassed()
        {
            // The first NextTut leaves tut on its first sprite, and the second leaves it inactive
            // for the rest of the run. Room().Substring(List.Length) reuses Room's clicks without
            // logging in again.
            var output = Game.Run(List + "call World NextTut\nshow World/tut\ncall World NextTut\n" + Room().Substring(List.Length)
                + "call World OnBack\nwait 1\nkey Escape\nwait 1\nshow World/tut\nclick World/gui/HeaderPanel/BackButton\nwait 1\nclick World/gui/buttons/tournament\nwait 1\n"
                + "click World/gui/Content/Gem Cup/Enter\nwait 1\nclick World/gui/HeaderPanel/BackButton\nwait 1\nkey Escape\nwait 1");

            Assert.Contains("tut [Image] sprite=tutSprite[0]\n", output);
            Assert.Contains("tut (inactive)", output);
            // OnBack and Escape leave the detail, then the room list; the back button goes to
            // MainMenu. After re-entering, the back button and Escape retrace the same two steps.
            Assert.EndsWith("NewDetailFormFree TournamentRoomList TournamentList MainMenu TournamentList TournamentRoomList TournamentList MainMenu", Scenes(output));
        }

        [Fact]
        public void LogoutStatusForcesLogout()
        {
            // A tournament reply with status LOGOUT sends the list straight to Preloader, and no
            // month request is ever made.
            var output = Game.Run(List, answers: Game.Answers("tournament", """{"status": "LOGOUT"}"""));

            Assert.Contains("TournamentList Preloader", Scenes(output));
            Assert.DoesNotContain("tournament_room_month", output);
        }

        [Fact]
        public void CalendarDayListsItsRoomsAndARowOpensItsRoom()
        {
            const string popUp = "PopUp/PopUpContainer/TodayTournamentPopUp(Clone)";
            // Clicking the day button under Events[5] asks tournament_room_today for that day.
            // OpenRoom on the row suffixed #1 then opens that room's detail, whose namaRoom is
            // checked last.
            var output = Game.Run(List + $"click World/EvenParent/Events[5]/button\nwait 1\nshow {popUp}\ncall {popUp}/Content/ScrollView/Container/prefabTodayInfo(Clone)#1 OpenRoom\nwait 1\nshow World/namaRoom");

            Assert.Contains("tournament_room_today Date=2024-03-5 ", output);
            Assert.Equal("Header [Text] text=\"5 March 2024\"", Line(output, "Header"));
            // The indents show the three texts of one row nested under it.
            Assert.Contains("today [Text] text=\"Gem Cup\"\n          room [Text] text=\"Gem Morning\"\n          sched [Text] text=\"Tuesday\"", output);
            Assert.Equal("namaRoom [Text] text=\"Gem Morning\"", Line(output, "namaRoom"));
        }

        [Fact]
        public void RoomListLeadsToTheDetailAndRegisteringForARunningRoomStartsTheTournamentGame()
        {
            // inList shows World/gui before the room is opened, so both the room list and the
            // detail are printed. OnEnter then shows term2, and OnRegisterOnCondition registers.
            var output = Game.Run(Room(inList: "show World/gui\n") + "show World\ncall World OnEnter\nshow World/term2\ncall World OnRegisterOnCondition\nwait 1");

            Assert.Contains("Gem Cup</color>\\n<color=#ffffff>Gem Required : </color> <color=#ffff00>20 </color>", output);
            Assert.Contains("RoomName [Text] text=\"Gem VIP\"\n      InfoRoom [Text] text=\"Belum Dimulai\"", output);
            Assert.Equal("namaRoom [Text] text=\"Gem Morning\"", Line(output, "namaRoom"));
            Assert.Contains("prize [Text] text=\"Partisipan\"\n      value [Text] text=\"5 Gem + 20 Poin\"", output);
            Assert.Contains("Enter [Button]\n  waktuServer [Text] text=\"Waktu Server : 10:30:00\"", output);
            Assert.Contains("term2\n  Info Tournament [Text] text=\"Syarat dan Ketentuan\\n\\nBiaya Gem adalah 20 Gem.", output);
            // With the default replies, registering goes straight from the detail to Game.
            Assert.EndsWith("TournamentRoomList NewDetailFormFree Game", Scenes(output));
        }

        [Fact]
        public void RoomListThatCannotReachTheServerShowsTheErrorWhoseOkClosesIt()
        {
            // A null reply for tournament_room makes the room list show MessagePopUp. After its Ok
            // is clicked, the final show prints an empty PopUpContainer right before quit.
            var output = Game.Run(List + "click World/gui/Content/Gem Cup/Enter\nwait 1\nshow PopUp\nclick PopUp/PopUpContainer/MessagePopUp(Clone)/Ok\nwait 0.1\nshow PopUp", answers: Game.Answers("tournament_room", null));

            Assert.Contains("MessagePopUp(Clone)", output.After("scene: TournamentRoomList"));
            Assert.EndsWith("PopUp [Canvas]\n  PopUpContainer\nquit\n", output);
        }

        /// <summary>
        /// The player holds 50 gems. A not-yet-started room needing 100 shows "Gem Tidak Mencukupi"
        /// with Enter disabled, while one needing 50 keeps Enter usable, so an equal amount is
        /// enough. Enter stays usable only for three cases: an unregistered room not yet started
        /// with enough gems, a finished room the player registered for, or a running room the
        /// player registered for even when short of gems.
        /// </summary>
        [Theory]
        [InlineData("Belum Dimulai", "0", "100", "Gem Tidak Mencukupi", "Belum Register", false)]
        [InlineData("Belum Dimulai", "0", "50", "Belum Dimulai", "Belum Register", true)]
        [InlineData("Sudah Berakhir", "1", "20", "Sudah Berakhir", "Cek Status", true)]
        [InlineData("Sudah Berakhir", "0", "20", "Sudah Berakhir", "Belum Register", false)]
        [InlineData("Sedang Berlangsung", "1", "100", "Sedang Berlangsung", "Sudah Register", true)]
        [InlineData("Belum Dimulai", "1", "20", "Belum Dimulai", "Sudah Register", false)]
        public void EnterFollowsTheRoomRegistrationAndGems(string note, string register, string gems, string info, string registered, bool enter)
        {
            var output = Game.Run(Room() + "show World", answers: Game.Answers("tournament_room_detail", Detail(note, register, gems)));

            Assert.Equal($"InfoRoom [Text] text=\"{info}\"", Line(output, "InfoRoom"));
            Assert.Equal($"InfoRegister [Text] text=\"{registered}\"", Line(output, "InfoRegister"));
            Assert.Equal(enter ? "Enter [Button]" : "Enter [Button] (not interactable)", Line(output, "Enter"));
        }

        /// <summary>
        /// When register is "1", OnEnter alone registers; otherwise OnRegisterOnCondition follows
        /// it. A success with up "Sudah Berakhir" opens the result screen for the tournament's
        /// kind. A fail whose message is "Register Gagal. Anda Sudah Register" still enters Game.
        /// Any other fail stays on the detail with an error popup.
        /// </summary>
        [Theory]
        [InlineData("Gem Cup", "1", "success", "Sudah Berakhir", "", "GameResultTournament")]
        [InlineData("Pulsa Cup", "0", "success", "Sudah Berakhir", "", "GameResultTournamentVoucher")]
        [InlineData("Gem Cup", "0", "fail", "Berlangsung", "Register Gagal. Anda Sudah Register", "Game")]
        [InlineData("Gem Cup", "0", "fail", "Berlangsung", "Room Penuh", "")]
        public void RegisterAnswerLeadsOn(string tournament, string register, string status, string up, string message, string next)
        {
            var output = Game.Run(Room(tournament) + "call World OnEnter\n" + (register == "0" ? "call World OnRegisterOnCondition\n" : "") + "wait 1\nshow PopUp", answers: Game.Answers(
                "tournament_room_detail", Detail("Sedang Berlangsung", register, "20"),
                "tournament_room_register", $$"""{"data": {"status": "{{status}}", "up": "{{up}}", "message": "{{message}}"}, "data_player": {"UserID": "7", "GEM": "30", "POIN": "1000"} }"""));

            Assert.Contains("tournament_room_register RoomID=", output);
            // Only Pulsa Cup registrations show the rewarded video.
            Assert.Equal(tournament == "Pulsa Cup", output.Contains("ad: rewarded video shown"));
            // Trim drops the trailing space when next is empty, so the trail must then end at
            // NewDetailFormFree.
            Assert.EndsWith(("NewDetailFormFree " + next).Trim(), Scenes(output));
            if (next == "") Assert.EndsWith("PopUpContainer\n    MessagePopUp(Clone) [MessagePopUp]\n      Message [Text] text=\"<color=#ff0000>Error</color> - Room Penuh\"\n      Ok [Button]\nquit", output.Trim());
        }

        [Fact]
        public void LeaderboardTabListsTheRanksAndThePrizeTabComesBack()
        {
            // Prints the prize tab, switches to the leaderboard tab and waits for it to load, then
            // switches back. The final show is the one read by the tab-state checks.
            var output = Game.Run(Room("Pulsa Cup") + "show World/contentPrize\ncall World OnButtonLeaderboardDownClick\nwait 1\nshow World/contentLeaderboard\ncall World OnButtonPrizeDownClick\nshow World");

            Assert.Contains("champion0 [Champion]\n    prize [Text] text=\"Prize 1\"\n    value [Text] text=\"Rp. 100.000\"", output);
            Assert.Contains("leader1 [Leaderboard]\n    rank [Text] text=\"2.\"\n    nameText [Text] text=\"Angler\"\n    avatar [Image] sprite=7.png", output);
            var prize = output.After("World [DetailRoomFree]");
            Assert.Equal("contentPrize", Line(prize, "contentPrize"));
            Assert.Equal("contentLeaderboard (inactive)", Line(prize, "contentLeaderboard"));
        }

        [Fact]
        public void OlderDetailsScreenShowsClockPrizeAndLeaderboardAndGoesBackToTheRoomList()
        {
            // The leaderboard reply is keyed by its full path instead of through Game.Answers, and
            // wait 6 lets the clock run before the screen is shown.
            var output = Game.Run(Room("Pulsa Cup") + "load TournamentRoomDetails\nwait 6\nshow World\nclick World/gui/HeaderPanel/BackButton\nwait 1\nshow World/gui/HeaderPanel/Description",
                answers: new Dictionary<string, string> { { "new/showLeaderBoard.php.json", """{"your": [{"pos": "13", "name_user": "Angler"}], "leaderBoard": [{"name_user": "Budi", "weight": "7.25"}]}""" } });

            var details = output.After("World [TournamentRoomDetailsController]");
            // Matching only "10:30:0" lets the seconds have advanced by up to nine during the
            // waits.
            Assert.StartsWith("TimeServer [Text] text=\"10:30:0", Line(details, "TimeServer"));
            Assert.Contains("PrizeFree\n    Prize [Text] text=\"Rp. 1.000.000\"", details);
            // The single leaderBoard entry must produce exactly one leader_1 row.
            Assert.Single(details.Split('\n'), line => line.Contains("leader_1 [LeaderboardEntry]"));
            Assert.Contains("Name [Text] text=\"Budi\"\n        Score [Text] text=\"7.25\"", details);
            Assert.Contains("Your\n    Rank [Text] text=\"13\"\n    Name [Text] text=\"Angler\"", details);
            Assert.Contains("<color=#ffff00>Pulsa Cup</color>\\n<color=#ffffff>Gem Required : </color> <color=#ffff00>20 </color>", output.After("scene: TournamentRoomList"));
        }

        [Fact]
        public void OlderDetailsScreenOpenedLateAsksOncePerPoll()
        {
            // The screen is loaded only after 20 seconds on the room detail, and only output after
            // its scene line counts. One second later there are two time requests and one
            // leaderboard request, so earlier screen time adds no extra requests.
            var output = Game.Run(Room("Pulsa Cup") + "wait 20\nload TournamentRoomDetails\nwait 1").After("scene: TournamentRoomDetails");

            Assert.Equal(2, output.Count("server: blog/public/api/showTimeServer "));
            Assert.Equal(1, output.Count("server: new/showLeaderBoard.php "));
        }

        [Fact]
        public void PointScreenHidesItsLoadingWhenABannerCannotBeLoaded()
        {
            // A null reply for a banner image makes it fail to load. The loading object must still
            // be inactive half a second after the loyalty button opens Point.
            var output = Game.LoggedIn("click World/gui/buttons/loyalty\nwait 0.5\nshow World/loading", new Dictionary<string, string> { { "blog/image/news/pulsa.png", null } });

            Assert.Contains("\nloading (inactive)\n", output.After("scene: Point"));
        }

        /// <summary>
        /// The time reply moves the clock across the room's schedule. At 30000 Enter reads Ready
        /// Soon and cannot be clicked, and at 37800 it reads Ready and opens Game. At 50000 it
        /// reads Already Ended and opens the result screen for the tournament's kind.
        /// </summary>
        [Theory]
        [InlineData("Gem Cup", "30000", "Tournament Ready Soon\" (not interactable)", "")]
        [InlineData("Gem Cup", "37800", "Tournament Ready\"", "Game")]
        [InlineData("Gem Cup", "50000", "Tournament Already Ended, Check Your Result\"", "GameResultTournament")]
        [InlineData("Pulsa Cup", "50000", "Tournament Already Ended, Check Your Result\"", "GameResultTournamentVoucher")]
        public void OlderDetailsEnterFollowsTheClock(string tournament, string time, string enter, string next)
        {
            var output = Game.Run(Room(tournament) + "load TournamentRoomDetails\nwait 1\nshow World/gui/EnterButton\nclick World/gui/EnterButton\nwait 1\nshow World/gui/texts/title",
                answers: Game.Answers("showTimeServer", $$"""{"time": "{{time}}"}"""));

            // The closing quote in each expected text ends the text attribute, so "Tournament
            // Ready" cannot match "Tournament Ready Soon".
            Assert.Contains("EnterButton [Button, Text, Image] text=\"" + enter, output);
            Assert.EndsWith(("TournamentRoomDetails " + next).Trim(), Scenes(output));
            if (next == "Game") Assert.Contains("title [Text] text=\"Gem Morning\"", output);
        }

        [Fact]
        public void ResultShowsTheWinnersThePlayersPrizeAndGoesBackToTheRoom()
        {
            var output = Game.Run(Room() + "load GameResultTournament\nwait 1\nshow World\nclick World/ok\nwait 1");

            // The default reply puts the player second, so the prize line reads PRIZE 2 next to
            // that prize's reward text.
            Assert.Contains("Position [Text] text=\"Your Position :2\"\n  Score [Text] text=\"Score 4.5 KG\"\n  Gem [Text] text=\"PRIZE 2\"\n  Loyalty [Text] text=\"50 Gem + 250 Poin\"", output);
            Assert.Contains("winner[0]\n    Name [Text] text=\"Budi\"\n    Weight [Text] text=\"7.25\"", output);
            Assert.EndsWith("GameResultTournament NewDetailFormFree", Scenes(output));
        }

        [Fact]
        public void FailedResultShowsNoWinnersGivesParticipationAndUpdatesThePlayersGems()
        {
            // The second Gem Cup room is used. Hasil FAIL shows PARTICIPATION with DataRoom's
            // Prize_4 text and hides the winners. UserData's GEM 150 replaces the player's 50,
            // which is why Enter is interactable when the room detail returns.
            var output = Game.Run(Room("Gem Cup", 1) + "load GameResultTournament\nwait 1\nshow World\nclick World/ok\nwait 1\nshow World/Enter", answers: Game.Answers("leaderboard_reward",
                """{"data": {"Hasil": "FAIL", "Position": "7", "DataRoom": {"Prize_4": "10 Gem + 50 Poin"}, "UserData": {"UserID": "7", "GEM": "150", "POIN": "900"}}}"""));

            Assert.Contains("Gem [Text] text=\"PARTICIPATION\"\n  Loyalty [Text] text=\"10 Gem + 50 Poin\"", output);
            Assert.Equal("winner[0] (inactive)", Line(output, "winner[0]"));
            Assert.Equal("Enter [Button]", Line(output.After("scene: NewDetailFormFree"), "Enter"));
        }

        /// <summary>
        /// Status "1" locks the phone input and shows Terkirim, so a winner with that status sends
        /// nothing. Status "0" with a typed number sends it. A phone of "0" shows an empty input
        /// yet still sends with an empty Phone. A non-winner sees Loss and sends nothing.
        /// </summary>
        [Theory]
        [InlineData("true", "0812", "1", "", "Input [InputField] input=\"0812\" (not interactable)\n    StatusSend [Text] text=\"Status : Terkirim", false)]
        [InlineData("true", "0812", "0", "0899", "Winner [Text] text=\"Pulsa Reward : Rp. 10.000\"", true)]
        [InlineData("true", "0", "1", "", "input=\"\" (not interactable)\n    StatusSend [Text] text=\"Status : Terkirim", true)]
        [InlineData("false", "0", "0", "", "Winner (inactive)\n  Loss [Text]\n", false)]
        public void VoucherResultShowsThePulsaPrizeAndSendsAChangedPhone(string winner, string phone, string status, string typed, string shown, bool sends)
        {
            // The type command is added only when typed is not empty.
            var output = Game.Run(Room("Pulsa Cup") + "load GameResultTournamentVoucher\nwait 1\nshow World\n" + (typed != "" ? "type World/Winner/Input/Input " + typed + "\n" : "") + "click World/ok\nwait 1",
                answers: Game.Answers("leaderboard_reward_pulsa", $$"""{"data": {"yourPosition": "1", "yourScore": "7.25", "winner": "{{winner}}", "pulsaReward": "10000", "phone": "{{phone}}", "status": "{{status}}"} }"""));

            Assert.Contains(shown, output);
            Assert.Contains("position [Text] text=\"Your Position Is 1\"\n  score [Text] text=\"Score 7.25 KG\"", output);
            // Together with the next check, a run either sends exactly this RoomID and Phone or
            // sends nothing at all.
            Assert.Equal(sends, output.Contains($"leaderboard_reward_pulsa RoomID=11 Phone={typed} Sending=true"));
            Assert.Equal(sends, output.Contains("Sending=true"));
            Assert.EndsWith("GameResultTournamentVoucher NewDetailFormFree", Scenes(output));
        }
    }
}
