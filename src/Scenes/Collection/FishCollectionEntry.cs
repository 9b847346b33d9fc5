/*
 * Fills one collection cell. Both setters write straight to the wired Text and Image, so FishName
 * and FishImage must be set before either setter is used.
 */
using Backend.Models;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Scenes.Collection
{
    /// <summary>
    /// One fish of the collection: its name and image, the image darkened while not caught.
    /// </summary>
    public class FishCollectionEntry : MonoBehaviour
    {
        public Text FishName;
        public Image FishImage;

        private bool isCaught;
        private FishData data;

        public bool IsCaught
        {
            get { return isCaught; }
            set
            {
                isCaught = value;
                FishImage.color = isCaught ? Color.white : Color.black;
            }
        }

        public FishData Data
        {
            get { return data; }
            set
            {
                data = value;
                FishName.text = data.Name;
                // The sprite comes through TextureCache's callback, possibly later. A null value
                // fails earlier, on data.Name above.
                TextureCache.GetTexture2D(data.FishImage, sprite => FishImage.sprite = sprite);
            }
        }
    }
}
