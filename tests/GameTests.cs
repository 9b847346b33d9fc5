/*
 * Plays whole fishing rounds through Game.Run with scripted taps, swipes, clicks, waits and keys.
 * It then checks shown texts, the www: line the stub WWW prints for each request, and scene
 * changes. The constants build the scripts: FreeGame, FreeMode and Tournament log in and reach a
 * round in each mode, Reel plays one cast up to the swipe meter, and Swipe ends the catch. Canned
 * answers replace single server responses by API path, and After narrows a check to one scene's
 * output.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        // From the main menu; the stand-in Random is seeded, so the bites come 4.0, 5.8 and 7.3 s after the casts.
        const string FreeGame = "wait 1\n" + Game.Login + "click World/gui/buttons/freeMode\nwait 1\n";
        /// <summary>
        /// Loads the FreeMode scene and presses CastOffButton instead, so its rounds use the apiv2
        /// free-play endpoints and send no Bite requests.
        /// </summary>
        const string FreeMode = "wait 1\n" + Game.Login + "load FreeMode\nclick World/gui/CastOffButton\nwait 0.1\n";
        /// <summary>
        /// Goes from the tournament list through Gem Cup and its first room's Details to Enter,
        /// then calls OnRegisterOnCondition directly rather than clicking.
        /// </summary>
        const string Tournament = "wait 1\n" + Game.Login + @"
click World/gui/buttons/tournament
wait 1
click World/gui/Content/Gem Cup/Enter
wait 1
click World/gui/Content/TournamentRoomListEntry(Clone)/Details
wait 1
click World/Enter
call World OnRegisterOnCondition
wait 2
";
        // Cast, wait for the bite, hit, three green taps on the fishing meter, then the swipe meter shows.
        static string Reel(float bite) { return "tap\nwait " + bite + "\ntap\ntap\nwait 1\ntap\nwait 1\ntap\nwait 1\n"; }
        /// <summary>
        /// Two swipes of -600 finish the catch; a single swipe of -200 falls short, as the last
        /// test shows.
        /// </summary>
        const string Swipe = "swipe -600\nswipe -600\n";
        /// <summary>
        /// Prefix of the www: line for a POST to the fish API. It stops before the form fields, so
        /// Count finds every bite request whatever was sent.
        /// </summary>
        const string Bite = "www: POST http://dev.gameserver.example/blog/public/api/fish ";


        [Fact]
        public void FreeGameCatchesTwoLosesOneAndListsTheCatchInGameResult()
        {
            // Reel(4) meets the 4.0 s bite. The lone tap casts again and the 9 s wait lets the 5.8
            // s bite pass, losing that fish. Reel(7.5) then meets the 7.3 s bite. That gives three
            // Bite lines, two send_fish_freeMode lines and bait going from 3/3 to 0/3.
            var output = Game.Run(FreeGame + "show World/gui/texts/bait\n" + Reel(4) + Swipe + "call World KlikOkSucces\nshow World/TimeServer\nshow World/YourWeight\n"
                + "tap\nwait 9\n" + Reel(7.5f) + Swipe + "show World/gui/texts\ncall World KlikOkSucces\nwait 0.1\nshow World/gui/texts\n"
                + "click World/gui/buttons/nextFish\nshow World/gui/texts/fishName\nclick World/gui/buttons/nextFish\nshow World/gui/texts/fishName\nkey Escape");

            var game = output.After("scene: Game\n");
            Assert.Contains("bait [Text] text=\"3/3\"", game);
            Assert.Contains("TimeServer [Text] text=\"1\"", game);
            Assert.Contains("YourWeight [Text] text=\"2.66\"", game);
            Assert.Contains("bait [Text] text=\"0/3\"", game);
            Assert.Contains("fish [Text] text=\"2\"", game);
            Assert.Equal(3, Game.Count(game, Bite));
            Assert.Equal(2, Game.Count(game, "send_fish_freeMode FishID=1 -> 200"));
            var result = output.After("scene: GameResult");
            Assert.Contains("fishCaught [Text] text=\"Fish Caught: 2\"", result);
            Assert.Contains("score [Text] text=\"8\"", result);
            Assert.Contains("gem [Text] text=\"1\"", result);
            Assert.Contains("loyalty [Text] text=\"0\"", result);
            // The two nextFish clicks go from the 2.7 Kg catch to the 4.6 Kg one and back again,
            // so the list wraps round.
            Assert.Matches("Red Snapper \\(<color=#ffff00>2.7</color> Kg\\)\"\\s+fishName.*4.6</color> Kg\\)\"\\s+fishName.*2.7</color>", result);
            Assert.Contains("scene: MainMenu", result);
            Assert.DoesNotContain("error:", output);
        }

        [Theory]
        [InlineData(null, "Congratulation ! You Got 5 Gem")]
        [InlineData("{\"status\": \"Success\", \"data\": {\"id\": \"1\", \"fish_name\": \"Red Snapper\", \"fish_image\": \"red-snapper.png\", \"weight_min\": \"2\", \"weight_max\": \"8\", \"type\": \"0\", \"GEM\": \"5\", \"POIN\": \"0\", \"PERCENTAGE_BONUS\": \"100\"}}", "")]
        public void TournamentGameCountsDownShowsTheLeaderboardAndSendsTheCatch(string fish, string bonus)
        {
            // With no canned answer, the bite's fish gives the 5-gem bonus line and an active
            // special object. The canned fish gives an empty bonus and leaves special inactive.
            var answers = fish == null ? null : new Dictionary<string, string> { { "blog/public/api/fish.json", fish } };
            var output = Game.Run(Tournament + "show World\n" + Reel(4) + Swipe + "show World/special\nshow World/gui/texts/fishInfo\ncall World KlikOkSucces\nshow World/YourWeight", answers: answers);

            var game = output.After("scene: Game\n");
            Assert.Contains("title [Text] text=\"Gem Morning\"", game);
            Assert.Contains("liveRank [LiveRank]", game);
            // Only 29:5 is fixed, so any reading from 29:50 to 29:59 passes.
            Assert.Contains("TimeServer [Text] text=\"29:5", game);
            Assert.Contains("YourWeight [Text] text=\"4.5\"", game);
            Assert.Contains("rangking[0] [Text] text=\"Budi, 7.25 Kg\"", game);
            Assert.Contains("rangking[3] [Text] text=\"...\"", game);
            Assert.Contains("Position [Text] text=\"2. \"", game);
            Assert.Contains(" Kg\\n" + bonus + "\"", game);
            // Carriage returns are dropped so that "special\n" matches whatever line ending the
            // output uses.
            Assert.Contains(bonus == "" ? "special (inactive)" : "special\n", game.Replace("\r", ""));
            // The weight is taken from the sent catch, and YourWeight must then show it if it is
            // above the earlier 4.5, else stay at 4.5. For example, Weight=5.1 expects 5.1 and
            // Weight=3.2 expects 4.5. The invariant culture reads the '.' decimal point on any
            // machine.
            var weight = Regex.Match(game, "send_fish_gemMode RoomID=21 FishID=1 Weight=([0-9.]+) also=" + bonus + " THE_KEY=").Groups[1].Value;
            Assert.Contains("YourWeight [Text] text=\"" + (float.Parse(weight, CultureInfo.InvariantCulture) > 4.5f ? weight : "4.5") + "\"", game.After("send_fish_gemMode"));
        }

        [Fact]
        public void TournamentTimeUpLeavesForTheResultSceneAndTimeRunsAgain()
        {
            // With this canned server time the room counts as ended: the message appears and the
            // timer stays at 00:00.
            var answers = new Dictionary<string, string> { { "blog/public/api/server_time.json", "{\"status\": \"Success\", \"data\": \"39600\"}" } };
            var output = Game.Run(Tournament + "show World/TimeServer\nshow PopUp\nwait 2\nshow World/TimeServer\nwait 1.5\nclick World/ok\nwait 5.5", answers: answers);

            var game = output.After("scene: Game\n");
            Assert.Contains("Message [Text] text=\"Tournament Already Ended\"", game);
            // Both TimeServer shows before the result scene, taken 2 s apart, must read 00:00.
            Assert.Equal(2, Game.Count(game.Substring(0, game.IndexOf("scene: GameResultTournament")), "TimeServer [Text] text=\"00:00\""));
            Assert.Contains("scene: GameResultTournament", game);
            Assert.Equal(2, Game.Count(output.After("scene: NewDetailFormFree"), "www: POST http://dev.gameserver.example/blog/public/api/tournament_room_detail"));
        }

        [Fact]
        public void TournamentTimeUpThenQuittingLeavesTimeRunningInTheMainMenu()
        {
            var answers = new Dictionary<string, string> { { "blog/public/api/server_time.json", "{\"status\": \"Success\", \"data\": \"39600\"}" } };
            var output = Game.Run(Tournament + "key Escape\nclick World/gui/quitDialog/Ok\nwait 1\nkey Escape\nshow PopUp", answers: answers);

            // Escape in the main menu must still open QuitPopUp after the ended tournament was
            // quit.
            Assert.Contains("QuitPopUp(Clone)", output.After("scene: MainMenu"));
        }

        [Fact]
        public void AFailedFishRequestAtABiteShowsTheErrorThatLeadsToTheMainMenu()
        {
            // The first bite comes 4.0 s after the tap's cast, so wait 4 reaches the failing fish
            // request before the pop-up is shown.
            var output = Game.Run(FreeGame + "tap\nwait 4\nshow PopUp\nclick PopUp/PopUpContainer/MessagePopUp(Clone)/Ok\nwait 1", answers: Game.Answers("fish", null));

            var game = output.After("scene: Game\n");
            Assert.Contains("Message [Text] text=\"<color=#ff0000>Error</color> - Can't Connect To Server\"", game);
            Assert.Contains("scene: MainMenu", game);
        }

        [Fact]
        public void FreeModeStartsAGameThroughApiv2AndItsQuitDialogLeads()
        {
            var output = Game.Run(FreeMode + "show World/gui/texts/title\nkey Escape\nshow World/gui/quitDialog\ntap\nwait 11\nclick World/gui/quitDialog/Ok");

            Assert.Contains("apiv2/web/player/get-free-play player_token=stand-in-token -> 200", output);
            Assert.Equal(5, Game.Count(output, "apiv2/web/player/get-fish-free-play player_token=stand-in-token&play_token=free-play-1 -> 200"));
            var game = output.After("scene: Game\n");
            Assert.Contains("title [Text] text=\"Free Mode\"", game);
            Assert.Contains("quitDialog [Dialog]", game);
            Assert.DoesNotContain(Bite, game);
            Assert.Contains("scene: MainMenu", game);
        }

        [Theory]
        [InlineData("get-free-play")]
        [InlineData("get-fish-free-play")]
        public void FreeModeShowsTheServersRefusal(string endpoint)
        {
            // A bare JSON string in place of the expected object makes either endpoint fail with
            // code 0, so the Game scene never loads.
            var answers = new Dictionary<string, string> { { "jackpot-fishing/apiv2/web/player/" + endpoint + ".json", "\"closed\"" } };
            var output = Game.Run(FreeMode + "show PopUp", answers: answers);

            Assert.Contains("Message [Text] text=\"<color=#ff0000>0</color> - Invalid response format\"", output);
            Assert.DoesNotContain("scene: Game", output);
        }

        [Fact]
        public void ReelingInEarlyKeepsTheBaitThreeRedTapsLoseTheFishAndTheSessionIsReported()
        {
            // The early reel-in draws the first bite time, so the next bite comes 2.9 s after its cast.
            var output = Game.Run(FreeMode + "tap\nwait 1\ntap\nshow World/gui/texts/bait\ntap\nwait 3\ntap\nwait 0.7\ntap\nwait 1\ntap\nwait 1\ntap\nwait 2\nshow World/gui/texts\n"
                + "tap\nwait 13\ntap\nwait 13\nshow World/gui/texts\ncall World OnRetry");

            var game = output.After("scene: Game\n");
            // The first cast is reeled in after 1 s, before any bite, so no Bite line may come
            // before the 3/3 bait show. The next cast, hit at 3 s, and the two casts left 13 s
            // each bring the three bites.
            Assert.DoesNotContain(Bite, game.Substring(0, game.IndexOf("bait [Text] text=\"3/3\"")));
            Assert.Equal(3, Game.Count(game, Bite));
            // The lost fish is reported with is_caught=0, and with nothing caught no fish text is
            // shown.
            Assert.Contains("process-fish-free-play player_token=stand-in-token&play_token=free-play-1&fish_token=fish-1&is_caught=0 -> 200", game);
            Assert.Contains("bait [Text] text=\"2/3\"", game);
            Assert.DoesNotContain("fish [Text] text=", game);
            var result = output.After("scene: GameResult");
            Assert.Contains("apiv2/web/player/process-free-play player_token=stand-in-token&play_token=free-play-1 -> 200", result);
            Assert.Contains("fishCaught [Text] text=\"Fish Caught: 0\"", result);
            Assert.Contains("scene: FreeMode", result);
        }

        [Fact]
        public void AnEmptiedOrShortSwipeLosesTheFishAndTheLastBaitEndsTheRound()
        {
            const string Meter = "show World/gui/swipeMeter\n";
            // Reel(4) hits the 4.0 s bite but no swipe follows, so the 3 s wait empties the meter.
            // Reel(6) hits the 5.8 s bite, but the -200 swipe falls short. Reel(7.5) hits the 7.3
            // s bite and Swipe lands it. That gives three meters, one send_fish_freeMode line and,
            // with the last bait used, a result of one fish.
            var output = Game.Run(FreeGame + Reel(4) + Meter + "wait 3\n" + Reel(6) + Meter + "swipe -200\nwait 3\n" + Reel(7.5f) + Meter + Swipe + "call World KlikOkSucces\nwait 0.1\nshow World/gui/texts");

            Assert.Equal(3, Game.Count(output, "swipeMeter [SwipeMeter"));
            Assert.Equal(1, Game.Count(output, "send_fish_freeMode FishID=1 -> 200"));
            Assert.Contains("fishCaught [Text] text=\"Fish Caught: 1\"", output.After("scene: GameResult"));
        }
    }
}
