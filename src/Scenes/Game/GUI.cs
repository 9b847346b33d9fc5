/*
 * Holds no logic. It keeps Inspector-assigned references to the fishing scene's meters, signs,
 * texts, images and buttons, so scene scripts can reach them all through one component.
 */
using UnityEngine;
using UnityEngine.UI;

using Utils;
using Audio;

namespace Scenes.Game
{
    public class GUI : MonoBehaviour
    {
        public SwipeMeter swipeMeter;
        public FishingMeter fishingMeter;
        public PowerMeter powerMeter;
        public SwipeDownSign swipeDown;
        public GameObject signSuccess;
        public Image shipImage;
        public LiveRank liveRank;
        /// <summary>
        /// A RectTransform that is separate from texts.bait, which holds the bait's Text.
        /// </summary>
        public RectTransform bait;
        public RectTransform timer;
        public Buttons buttons;
        public Texts texts;
        public Images images;
        public RectTransform clickArea;
        public UI.Dialog quitDialog;

        /// <summary>
        /// Serializable lets Unity save these nested groups and show them in the Inspector; without
        /// it the button, text and image fields below could not be assigned there.
        /// </summary>
        [System.Serializable]
        public class Buttons
        {
            public Button menu;
        }

        [System.Serializable]
        public class Texts
        {
            public Text bait;
            public Text fish;
            public Text title;
            public Text timer;
            public Text fishInfo;
        }

        [System.Serializable]
        public class Images
        {
            public Image fishImage;
            public Image background;
            public Image signFailed;
            public Image signWarning;
            public Image signSteady;
            public Image signGood;
            public Image tapToCast;
            public Image tapToHit;
        }
    }

}
