using UnityEngine;
using UnityEngine.UI;

using UI;


namespace Scenes.GemShop 
{
    /// <summary>
    /// Holds the gem pack listings and header for the shop.
    /// </summary>
    public class GUI : MonoBehaviour
    {
        public GemListing[] Listings;

        public HeaderPanel HeaderPanel;
    }
}
