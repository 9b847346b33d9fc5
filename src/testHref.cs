/*
 * Logs the name of any link clicked in the TextPic on this object, subscribing on enable and
 * unsubscribing on disable so handlers never pile up.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class testHref : MonoBehaviour 
{
    public TextPic textPic;

    void Awake()
    {
        textPic = GetComponent<TextPic>();
    }

    void OnEnable()
    {
        textPic.onHrefClick.AddListener (OnHrefClick);
    }

    void OnDisable()
    {
        textPic.onHrefClick.RemoveListener (OnHrefClick);
    }

    private void OnHrefClick (string hrefName)
    {
        Debug.Log ("Click on the " + hrefName);
    }
}
