/*
 * Tests the gem shop, gacha wheel, point exchange and transfer, fish collection and loyalty
 * screens, mostly through Game.LoggedIn with canned answers. One test instead runs Play.Host.Play
 * in process on a copied data folder. It captures Engine.Output into a list and turns
 * StandInStore.PayForTests on, and restores both in a finally block. The gacha tests build the
 * prize table themselves so that the draw has only one possible result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>Gem shop and purchases, gacha wheel, point exchange, fish collection and loyalty screen, after the README's login.</summary>
    public class ShopTests
    {
        const string Api = "blog/public/api/";
        /// <summary>
        /// Rows of the point list, picked by appending #0, #1 and so on.
        /// </summary>
        const string Entry = "World/gui/Content/PointListEntry(Clone)";
        /// <summary>
        /// Presses Ok on the pending confirmation; it is appended right after an action that asks
        /// for one.
        /// </summary>
        const string Confirm = "click PopUp/PopUpContainer/ConfirmationPopup(Clone)/Ok\n";

        [Fact]
        public void ShopListsFivePacksAndAnUnpaidPurchaseCreditsNothing()
        {
            // Buys the first pack and then presses Escape. The billing step is expected to report
            // UserCancelled, leave PopUpContainer empty and return to MainMenu, with gems still
            // 50.
            var shop = Game.LoggedIn("click World/gui/buttons/buyGems\nwait 0.3\nshow World\nclick World/Listing[0]/Buy\nwait 0.3\nshow PopUp\nkey Escape\nwait 0.3\nshow World/gui/texts/gems").After("scene: GemShop");

            Assert.Contains("ShopButton (inactive)", shop);
            Assert.Contains("Listing[0] [GemListing]\n    Buy [Button]\n    Icon [Image] sprite=Icon\n    Name [Text] text=\"10 GEMS\"\n    Price [Text] text=\"IDR 15.000\"", shop);
            Assert.Contains("Name [Text] text=\"280 GEMS\"\n    Price [Text] text=\"IDR 300.000\"", shop);
            // Each listing prints one name ending in GEMS, so five matches mean five packs.
            Assert.Equal(5, Game.Count(shop, " GEMS\""));
            Assert.Contains("error: Reason UserCancelled\nPopUp [Canvas]\n  PopUpContainer\nscene: MainMenu", shop);
            Assert.Contains("gems [Text] text=\"50\"", shop.After("scene: MainMenu"));
        }

        [Fact]
        public void ShopLogoutAnswerForcesLogout()
        {
            // A LOGOUT answer to the shop list must send the player back to Preloader from
            // GemShop.
            var output = Game.LoggedIn("click World/gui/buttons/buyGems\nwait 0.3", Game.Answers("gem_shop", "{\"status\": \"LOGOUT\"}"));

            Assert.Contains("scene: Preloader", output.After("scene: GemShop"));
        }

        /// <summary>The suite's one in-process run: the billing stand-in pays; shopID 1 is verified, shopID 2 has no answer (404).</summary>
        [Fact]
        public void PaidPurchaseIsVerifiedAndCreditedAndAFailedVerificationLeadsToMainMenu()
        {
            // A unique temp folder per run, so files are never shared between runs; it is deleted
            // in finally.
            string data = Path.Combine(Path.GetTempPath(), "shop-paid-" + Guid.NewGuid().ToString("N"));
            string bin = Path.Combine(AppContext.BaseDirectory, "data");
            // Copies every file under the data folder next to the test binaries, keeping relative
            // paths by swapping the bin prefix for the temp one.
            foreach (var file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(bin, data)));
                File.Copy(file, file.Replace(bin, data));
            }
            Directory.CreateDirectory(Path.Combine(data, Api, "purchase_gem_verification"));
            // Moving the verification answer to 1.json leaves it answering shopID 1 only; shopID 2
            // has no file.
            File.Move(Path.Combine(data, Api, "purchase_gem_verification.json"), Path.Combine(data, Api, "purchase_gem_verification", "1.json"));
            var lines = new List<string>();
            // Turns on paying for this run; it is turned off again in finally so other tests run
            // with it off.
            StandInStore.PayForTests(true);
            // Lines are added under a lock and joined under the same lock after the run.
            Engine.Output = line => { lock (lines) lines.Add(line); };
            try
            {
                // First buys listing 0 and returns with Escape to read gems; then buys listing 1,
                // whose failed verification shows a message whose Ok must lead to MainMenu.
                Play.Host.Play(data, "Preloader", new StringReader("wait 1\n" + Game.Login +
                    "click World/gui/buttons/buyGems\nwait 0.3\nclick World/Listing[0]/Buy\nwait 0.3\nkey Escape\nwait 0.3\nshow World/gui/texts/gems\n" +
                    "click World/gui/buttons/buyGems\nwait 0.3\nclick World/Listing[1]/Buy\nwait 0.3\nshow PopUp\nclick PopUp/PopUpContainer/MessagePopUp(Clone)/Ok\nwait 0.3\nquit\n"));
            }
            finally
            {
                // Restores console output even when Play throws, so later tests print normally.
                Engine.Output = Console.WriteLine;
                StandInStore.PayForTests(false);
                Directory.Delete(data, true);
            }
            string output;
            lock (lines) output = string.Join("\n", lines);

            var paid = output.After("scene: GemShop");
            Assert.Contains("purchase_gem_verification shopID=2 from=Google token=stand-in-token-id_2-", paid);
            Assert.Contains("Message [Text] text=\"<color=#ff0000>Error</color> - Can't Connect To Server\"", paid);
            Assert.Contains("scene: MainMenu", paid);
            // Cuts the output before the last GemShop marker, leaving the first purchase and its
            // return to MainMenu with gems at 50 + 10 = 60.
            var first = output.Substring(0, output.LastIndexOf("scene: GemShop"));
            Assert.Contains("purchase_gem_verification shopID=1 from=Google token=stand-in-token-id_1-", first);
            Assert.Contains("gems [Text] text=\"60\"", first.After("scene: MainMenu"));
        }

        /// <summary>Only prize k has a share, so the draw picks it; the prize paid is read from the wheel's final angle.</summary>
        [Theory]
        [InlineData(3, "4", "100 Loyalty")]
        [InlineData(6, "7", "50 Gem")]
        public void DailySpinPaysThePrizeUnderTheWheel(int k, string id, string prize)
        {
            // Eight prizes with ids 1 to 8 and types alternating 1 and 2, where only index k gets
            // persen 100. k = 3 gives id 4 with count 100 and type 2, paid as 100 Loyalty; k = 6
            // gives id 7 with count 50 and type 1, paid as 50 Gem.
            var counts = new[] { 5, 50, 10, 100, 20, 200, 50, 500 };
            var items = string.Join(",", counts.Select((c, i) => "{\"id\": \"" + (i + 1) + "\", \"count\": \"" + c + "\", \"type\": \"" + (i % 2 + 1) + "\", \"persen\": \"" + (i == k ? 100 : 0) + "\"}"));
            // BackButton is clicked while the wheel turns and must be refused; after 1.2 s the
            // prize pop-up is read, then closed.
            var gacha = Game.LoggedIn("click World/gui/buttons/gacha\nwait 0.2\nclick World/gui/FreeSpin\nclick World/gui/HeaderPanel/BackButton\nwait 1.2\nshow World/gui/HeaderPanel\nshow PopUp\nclick PopUp/PopUpContainer/CongratPopUp(Clone)/Close\nwait 0.2\nshow World/gui/FreeSpin",
                Game.Answers("gatcha_item", "{\"status\": \"Success\", \"count\": \"8\", \"data\": [" + items + "]}")).After("scene: Gacha");

            Assert.Contains("error: button not active or not interactable: World/gui/HeaderPanel/BackButton", gacha);
            Assert.Contains("server: " + Api + "gatcha_daily_send GatchaItemID=" + id + " ", gacha);
            // A topup with the prize amount is posted only for a Loyalty prize.
            Assert.Equal(prize.EndsWith("Loyalty"), gacha.Contains("server: topup user_id= poin=" + prize.Split(' ')[0] + " "));
            Assert.Contains("Gems [Text] text=\"55\"", gacha);
            Assert.Contains("Message [Text] text=\"Congratulation ! You Got " + prize + "\"", gacha);
            // Closing the congratulation pop-up must fetch the daily status again.
            Assert.Contains("server: " + Api + "gatcha_daily ", gacha.After("CongratPopUp(Clone)"));
        }

        [Fact]
        public void UsedDailySpinLetsTheGemSpinShowItsCostSpinAndPay()
        {
            // gatcha_daily answering true marks the free spin as used, so FreeSpin is disabled and
            // GemsSpin shows its 10 Gem cost. Cancel closes the warning and Quit confirms the
            // spin.
            var gacha = Game.LoggedIn("click World/gui/buttons/gacha\nwait 0.2\nshow World/gui\nshow World/countRewardSpin[1]\nshow World/Gem[1]\nshow World/LoyaltyPoin[1]\nclick World/gui/GemsSpin\nclick World/GatchaWarning/Cancel\nshow World/GatchaWarning\nclick World/gui/GemsSpin\nclick World/GatchaWarning/Quit\nwait 1.2\nshow World/gui/HeaderPanel\nshow PopUp",
                Game.Answers("gatcha_daily", "{\"status\": \"Success\", \"data\": \"true\"}")).After("scene: Gacha");

            Assert.Contains("FreeSpin [Button] (not interactable)", gacha);
            Assert.Contains("GemsSpin [Button, Text] text=\"10 Gem\"\n", gacha);
            Assert.Contains("server: " + Api + "gatcha_item_gem ", gacha);
            Assert.Contains("countRewardSpin[1] [Text] text=\"100\"\nGem[1] (inactive)\nLoyaltyPoin[1]\n", gacha);
            Assert.Contains("GatchaWarning (inactive)", gacha);
            Assert.Contains("server: " + Api + "gatcha_gem_send GatchaItemID=", gacha);
            // Paying 10 of 50 gems leaves 40, while points rise by 100 from 1,000.
            Assert.Contains("Gems [Text] text=\"40\"\n  Points [Text] text=\"1,100\"", gacha);
            Assert.Contains("CongratPopUp(Clone)", gacha);
        }

        [Fact]
        public void GemSpinWithTooFewGemsDoesNothing()
        {
            // A cost of 100 Gem is more than the 50 held, so the button is not interactable and
            // Quit sends nothing.
            var gacha = Game.LoggedIn("click World/gui/buttons/gacha\nwait 0.2\nshow World/gui/GemsSpin\nclick World/GatchaWarning/Quit\nwait 1.2\nshow PopUp",
                Game.Answers("gatcha_daily", "{\"status\": \"Success\", \"data\": \"true\"}", "gatcha_gem", "{\"status\": \"Success\", \"data\": \"100\"}")).After("scene: Gacha");

            Assert.Contains("GemsSpin [Button, Text] text=\"100 Gem\" (not interactable)", gacha);
            Assert.DoesNotContain("gatcha_gem_send", gacha);
            Assert.DoesNotContain("CongratPopUp", gacha);
        }

        [Fact]
        public void AffordableProductIsExchangedAndTheOtherRefused()
        {
            // Entry #0 costs 500 points and is exchanged after confirming. That leaves 500, below
            // entry #1's 5,000, so the second exchange is refused without a request.
            var point = Game.LoggedIn("click World/gui/buttons/loyalty\nwait 0.2\nshow World/gui/Content\nshow World/loading\nclick " + Entry + "#0/Enter\nshow PopUp\n" + Confirm + "wait 0.2\nshow World/info\ncall World CloseInfo\n" +
                "click " + Entry + "#1/Enter\nwait 0.1\nshow World/info\ncall World CloseInfo\nkey Escape\nwait 0.2\nshow World/gui/texts/loyalty").After("scene: Point");

            Assert.Contains("PointTitle [Text] text=\"Pulsa 10.000\"\n    PointCoin [Text] text=\"500\"\n    Banner [Image] sprite=pulsa.png", point);
            Assert.Contains("PointCoin [Text] text=\"5,000\"\n    Banner [Image] sprite=voucher.png", point);
            Assert.Contains("\nloading (inactive)\n", point);
            Assert.Contains("Message [Text] text=\"Yakin untuk menukar poin?\"", point);
            Assert.Contains("tp_transaction product_id=1 cost=10000 poin=500 product_title=Pulsa 10.000 ", point);
            Assert.Contains("Info [Text] text=\"Penukaran poin berhasil\\nhttp://www.pointspartner.example/voucher/1\"", point);
            Assert.Contains("Info [Text] text=\"Poin Tidak Mencukupi\"", point);
            // The voucher link must open once and tp_transaction must be posted once, for the
            // affordable entry only.
            Assert.Single(point.Split('\n'), line => line == "url: http://www.pointspartner.example/voucher/1");
            Assert.Single(point.Split('\n'), line => line.Contains("server: " + Api + "tp_transaction"));
            // 1,000 minus 500 leaves 500 on the main menu.
            Assert.Contains("loyalty [Text] text=\"500\"", point.After("scene: MainMenu"));
        }

        [Fact]
        public void TransferWithinTheBalanceSucceedsAndALargerOneIsRefused()
        {
            // 1001 is one more than the 1,000 points held and is refused at once; 300 asks for
            // confirmation and then posts tp_redeem.
            var point = Game.LoggedIn("click World/gui/buttons/loyalty\nwait 0.2\ntype World/jumlahTF 1001\ncall World Transfer\nshow PopUp\n" +
                "type World/jumlahTF 300\ncall World Transfer\nshow PopUp\n" + Confirm + "wait 0.2\nshow World/TFText").After("scene: Point");

            Assert.Contains("Message [Text] text=\"<color=#ff0000>Error</color> - Poin tidak mencukupi\"", point);
            Assert.Contains("Message [Text] text=\"Yakin untuk mentransfer poin?\"", point);
            Assert.Single(point.Split('\n'), line => line.Contains("server: " + Api + "tp_redeem poin=300 "));
            // A successful redeem must be followed by get_last_data.
            Assert.Contains("get_last_data", point.After("tp_redeem"));
            Assert.Contains("TFText [Text] text=\"Transaksi Sukses\"", point);
        }

        [Fact]
        public void RefusedExchangeAndTransferShowTransaksiGagal()
        {
            // Status 0 for both requests must show Transaksi Gagal in both places, without
            // refreshing the data or opening a link.
            var point = Game.LoggedIn("click World/gui/buttons/loyalty\nwait 0.2\nclick " + Entry + "#0/Enter\n" + Confirm + "wait 0.2\nshow World/info\ncall World CloseInfo\n" +
                "type World/jumlahTF 300\ncall World Transfer\n" + Confirm + "wait 0.2\nshow World/TFText",
                Game.Answers("tp_transaction", "{\"status\": \"0\"}", "tp_redeem", "{\"status\": \"0\"}")).After("scene: Point");

            Assert.Contains("Info [Text] text=\"Transaksi Gagal\"", point);
            Assert.Contains("TFText [Text] text=\"Transaksi Gagal\"", point);
            Assert.DoesNotContain("get_last_data", point);
            Assert.DoesNotContain("url:", point);
        }

        [Fact]
        public void CollectionLoadsThePlayersCatchesBeforeItListsTheFish()
        {
            var collection = Game.LoggedIn("click World/gui/buttons/collections\nwait 0.3\nshow World/gui/Content\nclick World/gui/HeaderPanel/BackButton\nwait 0.1").After("scene: Collection");

            // The player's catches must be requested first: that request's index must be at least
            // 0 and below the index of the fish_collection request.
            int catches = collection.IndexOf("server: jackpot-fishing/apiv2/web/player/get-fish-collection player_token=stand-in-token ");
            Assert.InRange(catches, 0, collection.IndexOf("server: " + Api + "fish_collection ") - 1);
            Assert.Contains("FishName [Text] text=\"Red Snapper\"\n    FishImage [Image] sprite=red-snapper.png\n", collection);
            // Tuna is printed with a black colour while Red Snapper has none, and both must show
            // their own sprite.
            Assert.Contains("FishName [Text] text=\"Tuna\"\n    FishImage [Image] sprite=tuna.png color=RGBA(0.000, 0.000, 0.000, 1.000)\n", collection);
            Assert.Contains("scene: MainMenu", collection);
        }

        [Fact]
        public void CollectionThatCannotReachTheServerSaysSo()
        {
            // A null fish_collection answer must put the connection error in a pop-up.
            var collection = Game.LoggedIn("click World/gui/buttons/collections\nwait 0.3\nshow PopUp", Game.Answers("fish_collection", null)).After("scene: Collection");

            Assert.Contains("Can't Connect To Server", collection);
        }

        [Fact]
        public void LoyaltyListsNothingAndGoesBackByButtonAndEscape()
        {
            // Loyalty is loaded directly twice, left once by BackButton and once by Escape.
            var output = Game.LoggedIn("load Loyalty\nshow World/gui/Content\nclick World/gui/HeaderPanel/BackButton\nwait 0.1\nload Loyalty\nkey Escape\nwait 0.1");
            // Starts at the first Loyalty marker, so the login's earlier MainMenu marker is
            // excluded.
            var loyalty = output.Substring(output.IndexOf("scene: Loyalty"));

            // An empty Content must be followed directly by MainMenu, and a second MainMenu must
            // follow the reload left by Escape.
            Assert.StartsWith("scene: Loyalty\nContent\nscene: MainMenu\n", loyalty);
            Assert.Contains("scene: MainMenu", loyalty.After("scene: Loyalty"));
        }
    }
}
