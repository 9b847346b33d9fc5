/*
 * Runs scripted sessions with Game.Run and checks the text it returns: shown objects as name
 * [Type] followed by fields, plus error:, log:, url:, ad: and scene: lines. A script is a
 * newline-separated list of host commands such as add, show, call, click, wait and load. All but
 * the last test pass Login as the second argument; the last one passes canned server answers keyed
 * by API path. Game.Count is used where the number of times a line appears matters.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    /// <summary>Small components, each added to a running scene with the host's `add`.</summary>
    public class ComponentTests
    {
        [Fact]
        public void MoneySystemAddsSavesAndShowsTheSum()
        {
            // The second add makes another MoneySystem, addressed as MoneySystem#1. Finding "$ 5"
            // twice, once per instance, means the new one starts from the saved sum rather than
            // from $ 0.
            var output = Game.Run("add MoneySystem\nshow MoneySystem\ncall MoneySystem AddMoney 5\nshow MoneySystem\nadd MoneySystem\nshow MoneySystem#1", "Login");

            Assert.Contains("MoneyText [Text] text=\"$ 0\"", output);
            Assert.Equal(2, Game.Count(output, "MoneyText [Text] text=\"$ 5\""));
        }

        [Fact]
        public void IconIInfoShowsThePopUpAndItsButtonHidesIt()
        {
            var output = Game.Run("add Icon_I\nclick Icon_I/Icon_I_Button\nshow Icon_I/PopUpIconI\nclick Icon_I/info\nshow Icon_I/PopUpIconI", "Login");

            // Icon_I_Button is clicked first, so the first show finds the pop-up inactive, and
            // clicking info makes the next show list it active. Contains needs the two lines to be
            // adjacent.
            Assert.Contains("PopUpIconI (inactive)\nPopUpIconI\n", output);
        }

        [Fact]
        public void NewBehaviourScriptReadsANumberAndReportsOtherText()
        {
            var output = Game.Run(@"add NewBehaviourScript
call NewBehaviourScript/userInputText set_text 12
click NewBehaviourScript/userButton
call NewBehaviourScript/userInputText set_text abc
click NewBehaviourScript/userButton", "Login");

            // Only abc may fail: 12 parses, and the single error line is the FormatException
            // naming that text.
            Assert.Equal(1, Game.Count(output, "error:"));
            Assert.Contains("error: FormatException: The input string 'abc'", output);
        }

        [Fact]
        public void TestHrefLogsALinkClickUntilDisabled()
        {
            var output = Game.Run("add testHref\ncall testHref ClickHref prize\ncall testHref set_enabled False\ncall testHref ClickHref rules", "Login");

            Assert.Contains("log: Click on the prize", output);
            // The whole output is searched for rules, so it must hold no echo of the script's
            // commands.
            Assert.DoesNotContain("rules", output);
        }

        [Fact]
        public void LinkurlOpensThePartnerAddress()
        {
            Assert.Contains("url: http://www.pointspartner.example", Game.Run("add linkurl\ncall linkurl tpUrl", "Login"));
        }

        [Fact]
        public void CekingAfter15SecondsReportsNoConnectionAndOkGoesToMainMenu()
        {
            var output = Game.Run("add Ceking\nwait 14.9\nshow PopUp\nwait 0.2\nshow\nclick PopUp/PopUpContainer/MessagePopUp(Clone)/Ok\nwait 0.1", "Login");

            Assert.Equal(1, Game.Count(output, "Can't Connect To Server"));
            Assert.DoesNotContain("Ceking", output.Substring(output.IndexOf("MessagePopUp")));
            Assert.Contains("scene: MainMenu", output);
        }

        [Fact]
        public void CekingRemovedEarlierShowsNothing()
        {
            // Loading Login at 5 s removes Ceking, so its 15 s timer must not raise the message by
            // 16 s (5 + 11).
            var output = Game.Run("add Ceking\nwait 5\nload Login\nwait 11\nshow PopUp", "Login");

            Assert.DoesNotContain("MessagePopUp", output);
        }

        [Fact]
        public void IklanTesShowsTheHikeAdOnceAndClicksIt()
        {
            var output = Game.Run("add IklanTes\nwait 0.5\ncall IklanTes onKunjungiButtonClick", "Login");

            Assert.Equal(1, Game.Count(output, "ad: Hike example ad shown"));
            Assert.Contains("ad: Hike ad clicked", output);
        }

        [Fact]
        public void IklanbawahGoogleShowsABottomBannerAndDestroysItWithItself()
        {
            var output = Game.Run("add iklanbawahGoogle\nload Login", "Login");

            // The banner is destroyed before the new Login scene is reported, that is, while its
            // owner goes with the old scene.
            Assert.Contains("ad: banner loaded at Bottom\nad: banner shown at Bottom\nad: banner destroyed\nscene: Login", output);
        }

        [Fact]
        public void LeaderboardInitWithLoadsTheAvatar()
        {
            var output = Game.Run("add Leaderboard\ncall Leaderboard InitWith http://dev.gameserver.example/blog/image/bot/bot1.png\nwait 0.1\nshow Leaderboard", "Login");

            // bot1.png is the part of the URL after its last '/', which is the name the stub WWW
            // gives the downloaded texture.
            Assert.Contains("avatar [Image] sprite=bot1.png", output);
        }

        [Fact]
        public void LogoutFromTheServerSignsOutOfFacebookClearsPrefsAndRestarts()
        {
            var answers = new Dictionary<string, string> { { "blog/public/api/user_inbox.json", "{\"status\": \"LOGOUT\"}" } };
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 3\ncall World KlikInit", answers: answers);

            // Two Preloader scenes and two FB Login lines against a single MainMenu mean the game
            // started over once after the LOGOUT answer.
            Assert.Equal(1, Game.Count(output, "scene: MainMenu"));
            Assert.Equal(2, Game.Count(output, "scene: Preloader"));
            Assert.Equal(2, Game.Count(output, "log: FB Login"));
        }
    }
}
