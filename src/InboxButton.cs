/*
 * Shows a badge with the number of inbox entries the server holds for the logged-in player. Start
 * hides the badge and starts one coroutine, which posts the shared key and the stored device id
 * with the player's bearer token. When the reply arrives, the coroutine counts the entries and
 * shows or hides the badge; a network error disables the whole button instead.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class InboxButton : MonoBehaviour
{
    public GameObject totalInbox;
    public Text totalInboxTxt;

    // Use this for initialization
    void Start() {
        totalInbox.SetActive(false);

        StartCoroutine(getInboxTotal());
    }
    
    private IEnumerator getInboxTotal()
    {
        var url = LinkServer.url + "user_inbox";

        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Accept", "application/json");
        postHeader.Add("Authorization", "Bearer " + Core.JackpotFishing.Player.Token);

        var form = new WWWForm();
        form.AddField("THE_KEY", LinkServer.THE_KEY);
        form.AddField(LinkServer.DEVICE_ID, PlayerPrefs.GetString(LinkServer.DEVICE_ID));

        var www = new WWW(url, form.data, postHeader);
        yield return www;

        if (www.error == null)
        {
            JSONNode data = JSON.Parse(www.text);

            // A LOGOUT status hands off to ForceLogout and ends the coroutine before the badge is
            // touched.
            if(data["status"] == "LOGOUT"){
                ForceLogout.Go();
                yield break;
            }

            // Only the length of the data array matters: three entries set the text to "3" and
            // show the badge, while zero keeps it hidden.
            int inboxCount = data["data"].AsArray.Count;
            
            if(inboxCount > 0){
                
                totalInboxTxt.text = inboxCount +"";
                totalInbox.SetActive(true);
            }else{
                totalInbox.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
