/*
 * Holds inspector references to the free-mode screen's quest panels, header and cast-off button.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.FreeMode
{
    public class GUI : MonoBehaviour
    {
        public DailyQuest[] Quests;
        public HeaderPanel HeaderPanel;
        public Button CastOffButton;
    }
}
