/*
 * Exposes the login screen's content CanvasGroup and its three login buttons as Inspector-assigned
 * references.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Login
{
    public class GUI : MonoBehaviour 
    {
        public CanvasGroup Content;

        public Buttons buttons;

        [System.Serializable]
        public class Buttons
        {
            public Button facebook;
            public Button normal;
            public Button guest; 
        }
    }
}
