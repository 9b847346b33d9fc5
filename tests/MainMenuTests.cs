/*
 * Tests the main menu and the screens reached from it, mostly starting from Game.LoggedIn, which
 * takes a command script and optional canned answers. Assertions read the printed scene tree and
 * server lines. Count matches regex patterns line by line, and AssertLoggedOut holds the expected
 * outcome of any chosen or forced logout. Timed behaviour is driven by wait commands, so the waits
 * in those tests follow the menu's polling and hiding intervals.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Main menu, settings, inbox and forced logout, after the README's login.</summary>
    public class MainMenuTests
    {
        /// <summary>
        /// Answer that the polled endpoints, the inbox and the claim all treat as a forced logout.
        /// </summary>
        const string LogoutAnswer = "{\"status\": \"LOGOUT\"}";
        /// <summary>
        /// Path of the inbox message rows; a row is picked by appending #0, #1 and so on.
        /// </summary>
        const string Row = "World/ContentView/prefabMessage(Clone)";

        static int Count(string text, string pattern)
        {
            // Multiline makes ^ and $ match at each line, so a pattern such as ^quit$ counts whole
            // lines only.
            return Regex.Matches(text, pattern, RegexOptions.Multiline).Count;
        }

        /// <summary>Logged out: back to Preloader, then Login with prefs cleared, so no automatic login2 with the saved email.</summary>
        static void AssertLoggedOut(string output)
        {
            // Both checks look only past the Preloader marker, so a login2 sent during the initial
            // login does not count.
            Assert.DoesNotContain("login2", output.After("scene: Preloader"));
            Assert.Contains("scene: Login", output.After("scene: Preloader"));
        }

        [Fact]
        public void StartShowsThePlayerAndPostsGenerateSeason()
        {
            // Everything is checked after the MainMenu marker: the season post for the logged-in
            // email, the version, the name and both balances.
            var menu = Game.LoggedIn("show World").After("scene: MainMenu");

            Assert.Contains("generateSeason email=player@example.com", menu);
            Assert.Contains("versionTxt [Text] text=\"Version 1.52\"", menu);
            Assert.Contains("userName [Text] text=\"Angler\"", menu);
            // Loyalty is printed with a thousands separator, so 1000 appears as 1,000.
            Assert.Contains("loyalty [Text] text=\"1,000\"", menu);
            Assert.Contains("gems [Text] text=\"50\"", menu);
        }

        [Fact]
        public void AGuestSeesGuestAndZeroAndOnlyFreeModeAndSettings()
        {
            // Starting in MainMenu without a login leaves a guest. Gacha is clicked while not
            // interactable, so only the freeMode click may change the scene.
            var output = Game.Run("wait 0.1\nshow World/gui\nclick World/gui/buttons/gacha\nclick World/gui/buttons/freeMode\nwait 0.1", "MainMenu");

            Assert.Contains("userName [Text] text=\"Guest\"", output);
            Assert.Contains("gems [Text] text=\"0\"", output);
            // The five account buttons must all be disabled for a guest, while settings stays
            // enabled.
            foreach (var button in new[] { "buyGems", "tournament", "loyalty", "collections", "gacha" })
                Assert.Contains(button + " [Button] (not interactable)", output);
            Assert.Contains("settings [Button]\n", output);
            Assert.DoesNotContain("scene: Gacha", output);
            Assert.Contains("scene: Game", output);
        }

        [Fact]
        public void AGuestMenuStartsWithoutAnError()
        {
            var output = Game.Run("wait 0.1", "MainMenu");

            // The test expects any error from the menu to name MainMenuController, so none may
            // appear for a guest start.
            Assert.DoesNotContain("MainMenuController", output);
        }

        [Fact]
        public void EachButtonReachesItsScene()
        {
            var commands = "";
            // Each button is clicked and MainMenu is then reloaded, so every button is tried from
            // a fresh menu; the inbox is opened last through a call.
            foreach (var button in new[] { "gacha", "loyalty", "collections", "tournament", "buyGems", "freeMode" })
                commands += "click World/gui/buttons/" + button + "\nwait 0.1\nload MainMenu\nwait 0.1\n";
            var output = Game.LoggedIn(commands + "call World OpenInbox\nwait 0.1");

            // [^$]* matches any text, newlines included, so the pattern only fixes the order of
            // the six scenes and UserInbox.
            Assert.Matches("scene: Gacha[^$]*scene: Point[^$]*scene: Collection[^$]*scene: TournamentList[^$]*scene: GemShop[^$]*scene: Game\n[^$]*scene: UserInbox", output);
        }

        [Fact]
        public void SettingsLogoutClearsPrefsAndGoesToPreloader()
        {
            // Waits two seconds after the Logout button so that the trip back through Preloader to
            // Login is printed.
            var output = Game.LoggedIn("click World/gui/buttons/settings\nclick PopUp/PopUpContainer/SettingsPopUp(Clone)/Logout\nwait 2");

            AssertLoggedOut(output);
        }

        [Fact]
        public void ButtonPotoOpensThePickerAndInfoPanelOpensAndCloses()
        {
            // ButtonPoto must open the image picker, and info goes from shown to inactive across
            // the open and close calls.
            var menu = Game.LoggedIn("call World ButtonPoto\ncall World onOpenInfo\nshow World/info\ncall World onCloseInfo\nshow World/info").After("scene: MainMenu");

            Assert.Contains("picker: BrowseImage", menu);
            Assert.Matches("(?m)^info\ninfo \\(inactive\\)\n", menu);
        }

        [Fact]
        public void TutupTutHidesTheTutorialForTheNextVisitToo()
        {
            // TutupTut must persist: after MainMenu is reloaded, the tutorial is still inactive.
            var output = Game.LoggedIn("show World/tut\ncall World TutupTut\nload MainMenu\nwait 0.1\nshow World/tut");

            Assert.Matches("(?m)^tut\n", output);
            Assert.Matches("(?m)^tut \\(inactive\\)", output.After("scene: MainMenu"));
        }

        [Fact]
        public void EscapeOpensQuitPopUpWhoseOkQuits()
        {
            // Escape opens QuitPopUp, and its Ok must lead to two quit lines after MainMenu.
            var menu = Game.LoggedIn("key Escape\nwait 0.1\nclick PopUp/PopUpContainer/QuitPopUp(Clone)/Ok").After("scene: MainMenu");

            Assert.Equal(2, Count(menu, "^quit$"));
        }

        [Theory]
        [InlineData(null, "totalInbox\n")]
        [InlineData("{\"status\": \"Success\", \"data\": []}", "totalInbox (inactive)")]
        public void InboxButtonShowsTheBadgeOnlyWithMessages(string inbox, string badge)
        {
            // With no override, the default inbox answer is expected to show the badge with 2; an
            // empty data list hides the badge.
            var menu = Game.LoggedIn("show InboxButton", inbox == null ? null : Game.Answers("user_inbox", inbox)).After("scene: MainMenu");

            Assert.Contains(badge, menu);
            if (inbox == null) Assert.Contains("totalInboxTxt [Text] text=\"2\"", menu);
        }

        [Fact]
        public void InboxButtonHidesItselfWhenItsRequestFails()
        {
            // A null user_inbox answer hides the whole inbox button, not just the badge.
            var menu = Game.LoggedIn("show InboxButton", Game.Answers("user_inbox", null)).After("scene: MainMenu");

            Assert.Contains("InboxButton (inactive)", menu);
        }

        [Fact]
        public void LogoutAppsChecksEveryFiveSeconds()
        {
            // Ten seconds are expected to give three is_this_you checks: one at the start, then
            // one at 5 s and one at 10 s.
            var menu = Game.LoggedIn("wait 10").After("scene: MainMenu");

            Assert.Equal(3, Count(menu, "^server: blog/public/api/is_this_you"));
        }

        [Theory]
        [InlineData("is_this_you")]
        [InlineData("user_inbox")]
        public void ALogoutAnswerForcesLogout(string endpoint)
        {
            // Either polled endpoint answering LOGOUT within the first second must force the
            // logout.
            AssertLoggedOut(Game.LoggedIn("wait 1", Game.Answers(endpoint, LogoutAnswer)));
        }

        [Fact]
        public void ForcedLogoutSignsOutOfFacebook()
        {
            // Signed in by Facebook; after the forced logout a new Facebook sign-in must ask to log in again.
            var output = Game.Run("wait 1\ncall World KlikInit\nwait 1\ncall World KlikInit\nwait 0.1", "Preloader", Game.Answers("is_this_you", LogoutAnswer));

            // Two Facebook login log lines mean the second KlikInit had to sign in again after the
            // forced logout rather than reuse the session.
            Assert.Equal(2, Count(output, "^log: FB Login"));
        }

        [Fact]
        public void CekingMainMenuHidesSliderAndWarningAfter15Seconds()
        {
            // Waits 13 and then 2 seconds so that the slider is checked on either side of the
            // 15-second mark; the gacha click afterwards shows the menu still responds.
            var menu = Game.LoggedIn("wait 13\nshow Slider\nwait 2\nshow Slider\nshow WarningPopUp30min\nclick World/gui/buttons/gacha\nwait 0.1").After("scene: MainMenu");

            Assert.Matches("(?m)^Slider\n[^$]*^Slider \\(inactive\\)", menu);
            Assert.Contains("WarningPopUp30min (inactive)", menu);
            Assert.Contains("scene: Gacha", menu);
        }

        [Fact]
        public void InboxListsTheMessagesAndAClaimRebuildsTheListAndTheBalance()
        {
            // Claims row #0 and returns to the menu; gems must go from 50 to 60 with the row's 10.
            var output = Game.LoggedIn("call World OpenInbox\nwait 0.2\nshow World/ContentView\ncall " + Row + "#0 OnClick\nwait 0.2\nshow World/ContentView\nload MainMenu\nwait 0.1\nshow World/gui/texts");
            var inbox = output.After("scene: UserInbox");

            // The list must hold Welcome bonus with 10 and Weekly reward with 100, in that order.
            Assert.Matches("ListingMessage \\[Text\\] text=\"Welcome bonus\"\n *ListingBonus \\[Text\\] text=\"10\"[^$]*Weekly reward\"\n *ListingBonus \\[Text\\] text=\"100\"", inbox);
            Assert.Contains("claim_inbox THE_KEY=YOUR_THE_KEY device_id=standin-device-0001 id=1", inbox);
            // Cutting at the claim leaves only the rebuilt list, which must hold one message and
            // no Welcome bonus.
            var after = inbox.Substring(inbox.IndexOf("claim_inbox"));
            Assert.Equal(1, Count(after, "InboxMessage"));
            Assert.DoesNotContain("Welcome bonus", after);
            Assert.Contains("gems [Text] text=\"60\"", output.After("scene: MainMenu"));
        }

        [Fact]
        public void InboxRowShowsGemBeforePointsAndNoPanelWithoutBonus()
        {
            // Row 3 has both GEM and POIN, so it must show the gem icon, hide the points icon and
            // print 5. Row 4 has both at zero and must get no bonus panel.
            var inbox = Game.Answers("user_inbox", "{\"status\": \"Success\", \"data\": [{\"id\": \"3\", \"Message\": \"Both\", \"GEM\": \"5\", \"POIN\": \"9\"}, {\"id\": \"4\", \"Message\": \"None\", \"GEM\": \"0\", \"POIN\": \"0\"}]}");
            var output = Game.LoggedIn("call World OpenInbox\nwait 0.2\nshow World/ContentView", inbox).After("scene: UserInbox");

            Assert.Matches("Gem\n *Poin \\(inactive\\)\n *BonusPanel\n *ListingMessage \\[Text\\] text=\"Both\"\n *ListingBonus \\[Text\\] text=\"5\"", output);
            Assert.Matches("BonusPanel \\(inactive\\)\n *ListingMessage \\[Text\\] text=\"None\"", output);
        }

        [Theory]
        [InlineData("click World/gui/HeaderPanel/BackButton")]
        [InlineData("key Escape")]
        public void BackAndEscapeReturnToTheMainMenuAndTheInboxWorksAgain(string back)
        {
            // After leaving and reopening, row #1 must claim id 2, which shows the list was built
            // again.
            var inbox = Game.LoggedIn("call World OpenInbox\nwait 0.2\n" + back + "\nwait 0.1\ncall World OpenInbox\nwait 0.2\ncall " + Row + "#1 OnClick\nwait 0.2").After("scene: MainMenu");

            Assert.Contains("scene: UserInbox", inbox);
            Assert.Contains("id=2 -> blog/public/api/claim_inbox/2.json", inbox);
        }

        [Theory]
        [InlineData("user_inbox", "load UserInbox\n")] // the main menu's own user_inbox logs out first; the player is still in memory
        [InlineData("claim_inbox", "call World OpenInbox\nwait 0.2\ncall " + Row + "#0 OnClick\n")]
        public void ALogoutAnswerInTheInboxForcesLogout(string endpoint, string commands)
        {
            // For user_inbox the scene is loaded directly; for claim_inbox the logout comes from
            // claiming the first row.
            var output = Game.LoggedIn(commands + "wait 0.2", Game.Answers(endpoint, LogoutAnswer));

            // Preloader must follow UserInbox, which is where both forced logouts start.
            Assert.Contains("scene: Preloader", output.After("scene: UserInbox"));
        }
    }
}
