// The host's scene table: for each scene that the code loads, the components of World, the popup layer and the few wirings a scene file would hold.
using System;
using System.Collections.Generic;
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
            { "Login", Scene(typeof(LoginController), typeof(FBholder)) },
            { "MainMenu", Scene(new[] { typeof(Scenes.MainMenu.MainMenuController), typeof(InboxButton), typeof(LogoutApps), typeof(CekingMainMenu) }, world =>
                {
                    Engine.NewSceneObject("Slider");
                    Engine.NewSceneObject("WarningPopUp30min").AddComponent<UI.PopUp.PopUp30min>();
                }) },
            { "Game", Scene(typeof(Scenes.Game.GameController)) },
            { "GameResult", Scene(typeof(Scenes.GameResult.GameResultController)) },
            { "FreeMode", Scene(typeof(Scenes.FreeMode.FreeModeController)) },
            { "Gacha", Scene(typeof(Scenes.Gacha.GachaController)) },
            { "GemShop", Scene(typeof(Scenes.GemShop.GemShopController), typeof(GemShop), typeof(Purchaser)) },
            { "Point", Scene(typeof(Scenes.TournamentList.PointController)) },
            { "Collection", Scene(typeof(Scenes.Collection.CollectionController)) },
            { "Loyalty", Scene(typeof(Scenes.Loyalty.LoyaltyController)) },
            { "TournamentList", Scene(typeof(Scenes.TournamentList.TournamentController)) },
            { "TournamentRoomList", Scene(typeof(Scenes.TournamentRoomList.TournamentRoomListController)) },
            { "NewDetailFormFree", Scene(typeof(DetailRoomFree)) },
            { "TournamentRoomDetails", Scene(typeof(Scenes.TournamentRoomDetails.TournamentRoomDetailsController)) },
            { "GameResultTournament", Scene(typeof(GameResultTournament)) },
            { "GameResultTournamentVoucher", Scene(typeof(GameResultTournamentVoucher)) },
            { "UserInbox", Scene(typeof(Scenes.UserInbox.UserInboxController)) },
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
