/*
 * Groups the result screen's fish image, navigation buttons and score texts as Inspector-assigned
 * references for the result controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.GameResult
{
    public class GUI : MonoBehaviour
    {
        public Image FishImage;
        public Buttons buttons;
        public Texts texts;

        /// <summary>
        /// Serializable so that Unity saves these nested button and text groups and shows them in
        /// the Inspector.
        /// </summary>
        [System.Serializable]
        public class Buttons
        {
            public Button prevFish;
            public Button nextFish;
            public Button retry;
            public Button next;           
        }

        [System.Serializable]
        public class Texts
        {
            public Text fishCaught;
            public Text score;
            
            public Text gem;
            public Text loyalty;
                        
            public Text fishName;

        }
    }
}
