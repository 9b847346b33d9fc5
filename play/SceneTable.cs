// The host's scene table: for each scene that the code loads, the components of World, the popup layer and the few wirings a scene file would hold.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Play
{
    public static class SceneTable
    {
        sealed class Entry
        {
            public Type[] World;
            public Action<GameObject> Wire;
        }

        static readonly Dictionary<string, Entry> scenes = new Dictionary<string, Entry>
        {
            { "Preloader", Scene(typeof(PreloaderController)) },
            { "Login", Scene(new[] { typeof(LoginController), typeof(FBholder) }, world =>
                {
                    // The panels that the code opens start hidden, as in the scene file.
                    var login = world.GetComponent<LoginController>();
                    foreach (var panel in new[] { login.Info, login.ReVerifikasi, login.alreadyLogin, login.openStoreBtn.gameObject, world.GetComponent<FBholder>().UpdateUsername })
                        panel.SetActive(false);
                }) },
            { "MainMenu", Scene(new[] { typeof(Scenes.MainMenu.MainMenuController), typeof(LogoutApps) }, world =>
                {
                    // The loading overlay and the info panel start hidden, as in the scene file.
                    var menu = world.GetComponent<Scenes.MainMenu.MainMenuController>();
                    menu.loading.SetActive(false);
                    menu.info.SetActive(false);
                    // Objects of their own: on an error InboxButton hides its object, and CekingMainMenu destroys its own after 15 s.
                    Engine.NewSceneObject("InboxButton").AddComponent<InboxButton>();
                    Engine.NewSceneObject("CekingMainMenu").AddComponent<CekingMainMenu>();
                    Engine.NewSceneObject("Slider");
                    Engine.NewSceneObject("WarningPopUp30min").AddComponent<UI.PopUp.PopUp30min>();
                }) },
            { "Game", Scene(new[] { typeof(Scenes.Game.GameController), typeof(ReelAnimation) }, world =>
                {
                    var game = world.GetComponent<Scenes.Game.GameController>();
                    var fisherMan = game.fisherMan.gameObject.AddComponent<Scenes.Game.FisherMan>();
                    fisherMan.OnThrowBobber = new UnityEngine.Events.UnityEvent();
                    fisherMan.OnThrowBobber.AddListener(game.OnThrowBobber);
                    fisherMan.OnFinishCasting = new UnityEngine.Events.UnityEvent();
                    fisherMan.OnFinishCasting.AddListener(game.OnFinishCasting);
                    game.fisherMan.OnPlay = name => { if (name == "Cast") { fisherMan.ThrowBobber(); fisherMan.FinishCasting(); } };
                    game.gui.quitDialog.gameObject.SetActive(false);
                    game.gui.swipeMeter.gameObject.SetActive(false);
                    game.gui.swipeDown.gameObject.SetActive(false);
                    game.gui.signSuccess.SetActive(false);
                    game.special.SetActive(false);
                    game.YourWeight.text = "0";
                }) },
            { "GameResult", Scene(typeof(Scenes.GameResult.GameResultController)) },
            { "FreeMode", Scene(typeof(Scenes.FreeMode.FreeModeController)) },
            { "Gacha", Scene(new[] { typeof(Scenes.Gacha.GachaController) }, world =>
                {
                    var gacha = world.GetComponent<Scenes.Gacha.GachaController>();
                    gacha.FrontSide = gacha.gui.SpinBoard.rectTransform;
                    // The header that the code refreshes is the screen's own; the panels that the code opens start hidden.
                    UnityEngine.Object.Destroy(gacha.Header);
                    gacha.Header = gacha.gui.HeaderPanel.gameObject;
                    gacha.loading.SetActive(false);
                    gacha.GatchaWarning.SetActive(false);
                }) },
            { "GemShop", Scene(new[] { typeof(Scenes.GemShop.GemShopController), typeof(GemShop), typeof(Purchaser) }, world =>
                {
                    // The screen holds the five listings that GemShop fills, and they are the GUI's listings; the loading overlay starts hidden.
                    var shop = world.GetComponent<GemShop>();
                    var controller = world.GetComponent<Scenes.GemShop.GemShopController>();
                    foreach (var listing in shop.Listing.Skip(5)) UnityEngine.Object.Destroy(listing);
                    foreach (var listing in controller.gui.Listings) UnityEngine.Object.Destroy(listing.gameObject);
                    shop.Listing = shop.Listing.Take(5).ToArray();
                    controller.gui.Listings = shop.Listing.Select(listing => listing.AddComponent<GemListing>()).ToArray();
                    foreach (var listing in controller.gui.Listings) listing.purchaser = world.GetComponent<Purchaser>();
                    controller.loading.SetActive(false);
                }) },
            { "Point", Scene(new[] { typeof(Scenes.TournamentList.PointController) }, world =>
                {
                    // The notice and the exchange form start hidden; the loading overlay stays until the banners are in.
                    var point = world.GetComponent<Scenes.TournamentList.PointController>();
                    point.info.SetActive(false);
                    point.TF.SetActive(false);
                }) },
            { "Collection", Scene(new[] { typeof(Scenes.Collection.CollectionController) }, world =>
                {
                    world.GetComponent<Scenes.Collection.CollectionController>().loading.SetActive(false);
                }) },
            { "Loyalty", Scene(new[] { typeof(Scenes.Loyalty.LoyaltyController) }, world =>
                {
                    world.GetComponent<Scenes.Loyalty.LoyaltyController>().loading.SetActive(false);
                }) },
            { "TournamentList", Scene(new[] { typeof(Scenes.TournamentList.TournamentController) }, world =>
                {
                    // The calendar's day marks are children of EvenParent and CursorParent, which HideAll walks.
                    var tournament = world.GetComponent<Scenes.TournamentList.TournamentController>();
                    foreach (var day in tournament.Events) day.transform.SetParent(tournament.EvenParent, false);
                    foreach (var day in tournament.Cursor) day.transform.SetParent(tournament.CursorParent, false);
                    tournament.loading.SetActive(false);
                }) },
            { "TournamentRoomList", Scene(new[] { typeof(Scenes.TournamentRoomList.TournamentRoomListController) }, world =>
                {
                    world.GetComponent<Scenes.TournamentRoomList.TournamentRoomListController>().loading.SetActive(false);
                }) },
            { "NewDetailFormFree", Scene(new[] { typeof(DetailRoomFree) }, world =>
                {
                    // The panels that the code opens start hidden, as in the scene file.
                    var detail = world.GetComponent<DetailRoomFree>();
                    detail.term2.SetActive(false);
                    detail.termCondition.SetActive(false);
                    detail.loading.SetActive(false);
                }) },
            { "TournamentRoomDetails", Scene(new[] { typeof(Scenes.TournamentRoomDetails.TournamentRoomDetailsController) }, world =>
                {
                    var details = world.GetComponent<Scenes.TournamentRoomDetails.TournamentRoomDetailsController>();
                    // The leaderboard rows' parent is the one the code looks in for them, the header the code refreshes is the screen's own; the panels that the code opens start hidden.
                    details.CONTENT_LEADERBOARD = details.gui.LeaderboardView.gameObject;
                    UnityEngine.Object.Destroy(details.Header);
                    details.Header = details.gui.HeaderPanel.gameObject;
                    details.loading.SetActive(false);
                    details.TermAndCondt.SetActive(false);
                    details.Your.SetActive(false);
                    details.panel.SetActive(false);
                }) },
            { "GameResultTournament", Scene(new[] { typeof(GameResultTournament) }, world =>
                {
                    // The panels that the code opens start hidden, as in the scene file.
                    foreach (var winner in world.GetComponent<GameResultTournament>().winner) winner.SetActive(false);
                    world.GetComponent<GameResultTournament>().loading.SetActive(false);
                }) },
            { "GameResultTournamentVoucher", Scene(new[] { typeof(GameResultTournamentVoucher) }, world =>
                {
                    // The panels that the code opens start hidden, as in the scene file.
                    var voucher = world.GetComponent<GameResultTournamentVoucher>();
                    voucher.Winner.SetActive(false);
                    voucher.Loss.SetActive(false);
                    voucher.loading.SetActive(false);
                }) },
            { "UserInbox", Scene(new[] { typeof(Scenes.UserInbox.UserInboxController) }, world =>
                {
                    world.GetComponent<Scenes.UserInbox.UserInboxController>().loading.SetActive(false);
                }) },
        };

        static Entry Scene(params Type[] world) { return new Entry { World = world }; }

        static Entry Scene(Type[] world, Action<GameObject> wire) { return new Entry { World = world, Wire = wire }; }

        public static void Build(string name)
        {
            if (!scenes.TryGetValue(name, out var entry))
            {
                Engine.Print("error: no scene " + name);
                return;
            }
            GameObject world = null;
            Engine.Build(() =>
            {
                world = Engine.NewSceneObject("World");
                foreach (var type in entry.World) world.AddComponent(type);
                var popUp = Engine.NewSceneObject("PopUp");
                popUp.AddComponent<Canvas>();
                Engine.NewSceneObject("PopUpContainer", popUp.transform);
            }, () => entry.Wire?.Invoke(world));
        }
    }
}
