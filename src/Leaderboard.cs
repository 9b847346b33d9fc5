/*
 * Holds one leaderboard row's text fields and avatar; InitWith fetches the image URL through the
 * texture cache and logs any thrown exception.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour {
    public Text rank;
    public Text nameText;
    public Image avatar;
    public Text value;

    public void InitWith(string url)
    {
        try
        {
            Utils.TextureCache.GetTexture2D(url, (sprite) => avatar.sprite = sprite);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
}
