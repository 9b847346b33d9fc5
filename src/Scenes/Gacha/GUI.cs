/*
 * Holds inspector references for the gacha screen: the header, wheel pieces, three spin buttons,
 * the spin board and the cost labels.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Gacha
{
    public class GUI : MonoBehaviour
    {
        public HeaderPanel HeaderPanel;
        public GachaPiece[] Pieces;

        public Button FreeSpin;
        public Button CoinSpin;
        public Button GemsSpin;
        public Image SpinBoard;
        public Text CoinSpinCost;
        public Text GemSpinCost;
    }
}
