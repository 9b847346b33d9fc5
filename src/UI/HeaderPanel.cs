using Core;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI
{
    /// <summary>
    /// The screens' header: back and shop buttons, a description, and the player's gems and
    /// points.
    /// </summary>
    public class HeaderPanel : MonoBehaviour
    {
        public Button BackButton;
        public Button ShopButton;
        public Text Description;
        public Text Gems;
        public Text Points;

        private void Start()
        {
            Refresh();
        }

        public void Refresh()
        {
            if (JackpotFishing.Player == null) return;

            Gems.text = "{0:N0}".With(JackpotFishing.Player.Gem);
            Points.text = "{0:N0}".With(JackpotFishing.Player.Loyalty);
        }
    }
}
