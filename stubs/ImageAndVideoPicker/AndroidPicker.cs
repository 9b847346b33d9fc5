// Stand-in for the device picker (ImageAndVideoPicker): reports the call as "picker: BrowseImage" and picks nothing.
using UnityEngine;

namespace ImageAndVideoPicker
{
    public static class AndroidPicker
    {
        public static void BrowseImage(bool source, int s_type, int d_type)
        {
            Engine.Print("picker: BrowseImage");
        }
    }
}
