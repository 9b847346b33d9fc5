// The Game scene's reel animation, as far as the game reads it: while the fishing meter runs, GameController.ClickAktif is held true.
using UnityEngine;

namespace Play
{
    public class ReelAnimation : MonoBehaviour
    {
        Scenes.Game.GameController game;

        void Awake() { game = GetComponent<Scenes.Game.GameController>(); }

        void Update() { if (game.gui.fishingMeter.IsRunning) game.ClickAktif = true; }
    }
}
